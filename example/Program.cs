// Plays the engine's part: a camera with the effect renders one frame.
// Arguments: strength motionBlur width height [noshader]
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static class Program
{
	public static void Main (string[] args)
	{
		Camera camera = new GameObject ().AddComponent<Camera> ();
		camera.pixelWidth = int.Parse (args[2]);
		camera.pixelHeight = int.Parse (args[3]);
		Fisheye3 effect = camera.gameObject.AddComponent<Fisheye3> ();
		effect.strength = float.Parse (args[0]);
		effect.motionBlur = float.Parse (args[1]);
		effect.dither = new Texture2D ();
		// Only an exact fifth argument of noshader leaves the shader null.
		if (args.Length < 5 || args[4] != "noshader")
			effect.fishEyeShader = new Shader ();
		effect.subCamera = new GameObject ().AddComponent<Camera> ();

		Camera.onPreCull (camera);
		// SendMessage finds the method by reflection and silently does nothing if Fisheye3 has no
		// such method.
		effect.SendMessage ("OnPreCull");
		Matrix4x4 culled = camera.projectionMatrix, sub = effect.subCamera.projectionMatrix;
		// Entries [0,0] and [1,1] hold the horizontal and vertical scale; both matrices start as
		// identity, so any value other than 1 was set by the calls above.
		Console.WriteLine ($"culls with {culled[0, 0]} {culled[1, 1]}, sub camera {sub[0, 0]} {sub[1, 1]}, depth {camera.depthTextureMode}");
		RenderTexture screen = new RenderTexture ();
		// The stub Blit stores its material on the destination; if nothing is blitted through a
		// material, screen.material stays null and the loop below prints no properties.
		effect.SendMessage ("OnRenderImage", new RenderTexture (), screen);
		effect.SendMessage ("OnPostRender");
		Console.WriteLine ($"after the frame {camera.projectionMatrix[0, 0]}, enabled {effect.enabled}");
		foreach (var property in screen.material?.properties ?? new ())
			Console.WriteLine ($"{property.Key} {property.Value}");
	}
}
