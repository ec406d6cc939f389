/*
 * Warps a camera's image into a fisheye-style view. Before culling, it scales the camera's
 * projection matrix (and an optional second camera's) by factors from Fish and stores them in
 * param. After rendering, it restores the matrix. It then blits the image through the shader using
 * those same factors. OnPreCull must run before OnRenderImage each frame, since param is filled
 * there.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Camera))]
	[AddComponentMenu("Image Effects/Displacement/Fisheye")]
	public class Fisheye3 : PostEffectsBase
	{
		[Range(-1.0f, 1.0f)]
		public float	strength;
		[Range(0.0f, 1.0f)]
		public float	motionBlur = 0.0f;

		public Texture2D dither;
		
		public Shader fishEyeShader = null;
		private Material fisheyeMaterial = null;

		public Camera subCamera = null;				// Optional sub camera that we need to update in OnPreCull

		private Vector4 param = Vector4.zero;

		private void OnEnable () {
    		Camera.onPreCull += PreCull;
		}
 
		private void OnDisable () {
    		Camera.onPreCull -= PreCull;
		}
 
		/// <summary>
		/// Requests a depth texture on every camera that culls while this component is enabled, not
		/// only this one.
		/// </summary>
		private void PreCull (Camera cam) {
		    cam.depthTextureMode = DepthTextureMode.Depth;
		}

		public override bool CheckResources ()
		{
			CheckSupport (false);

			fisheyeMaterial = CheckShaderAndCreateMaterial (fishEyeShader,fisheyeMaterial);

			if (!isSupported)
				ReportAutoDisable ();
			return isSupported;			
		}

		private Vector2 Fish (Vector2 uv, Vector2 res, float intensity)
		{
			// Divides by sqrt(1 - intensity*(x²+y²)), clamped to at least 0.01 so the root stays
			// real and nonzero, then returns reciprocals used as projection scales.
			uv /= Mathf.Sqrt (Mathf.Max (1.0f - uv.x*uv.x*intensity-uv.y*uv.y*intensity, 0.01f));
			return new Vector2 (res.x / (uv.x * res.y), 1.0f / uv.y);
		}

		void OnPreCull ()
		{
			Camera c = GetComponent<Camera>();
			Vector2 resolution = new Vector2 (c.pixelWidth, c.pixelHeight);
			Matrix4x4 p = c.projectionMatrix;

			// Examples: strength 0 gives 0, strength 1 gives 1, strength -0.5 gives -2.
			param.x = 2.0f - 2.0f / (strength + 1.0f);
			param.y = motionBlur;

			float zoom = Mathf.Pow(2, motionBlur* 0.5f);
			// With negative intensity each axis is measured at its own edge. Otherwise the corner
			// point sets both scales.
			if (param.x < 0) {
				param.z = Fish(new Vector2(resolution.x / resolution.y * zoom, 0.0f), resolution, param.x).x;
				param.w = Fish(new Vector2(0.0f, zoom), resolution, param.x).y;
			}
			else {
				param.z = Fish(new Vector2(resolution.x / resolution.y * zoom, zoom), resolution, param.x).x;
				param.w = Fish(new Vector2(resolution.x / resolution.y * zoom, zoom), resolution, param.x).y;
			}

			p[0,0] *= param.z;
			p[1,1] *= param.w;

			c.projectionMatrix = p;

			if (subCamera)
			{
				// Resetting first makes the scale apply to the default projection instead of
				// compounding each frame.
				subCamera.ResetProjectionMatrix();
				Matrix4x4 proj = subCamera.projectionMatrix;
				
				proj[0,0] *= param.z;
				proj[1,1] *= param.w;
				
				subCamera.projectionMatrix = proj;
			}
		}

		void OnPostRender ()
		{
			// Without this reset, the next OnPreCull would multiply an already scaled matrix.
			GetComponent<Camera>().ResetProjectionMatrix();
		}

		void OnRenderImage (RenderTexture source, RenderTexture destination)
		{
			Camera camera = GetComponent<Camera>();

			if (!CheckResources()){
				Graphics.Blit (source, destination);
				return;
			}

			float x = camera.pixelWidth;
			float y = camera.pixelHeight;
			// Maps pixel position p to (2p - size)/height, so y spans -1..1 and x spans plus or
			// minus the aspect ratio.
			fisheyeMaterial.SetVector("_BeforeFish",new Vector4(2.0f, 2.0f, -x, -y) / y);
			fisheyeMaterial.SetVector ("_AfterFish", new Vector4 (param.z * y / x, param.w, (x / x), 1) * 0.5f);
			fisheyeMaterial.SetVector ("_Params", new Vector4 ( param.y / 16.0f, -param.y/2, Mathf.Pow (2, param.y/16.0f), param.x));
			fisheyeMaterial.SetTexture ("_Dither", dither); 
			Graphics.Blit (source, destination, fisheyeMaterial);
		}
	}
}
