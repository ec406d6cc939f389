// A small working replacement for the image effects' base class, written from Fisheye3's calls.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : MonoBehaviour
	{
		protected bool isSupported = true;

		public virtual bool CheckResources () => isSupported;

		// The stand-in renderer runs every effect, so each check starts as supported.
		protected void CheckSupport (bool needDepth) => isSupported = true;

		protected Material CheckShaderAndCreateMaterial (Shader shader, Material material)
		{
			if (shader == null) {
				isSupported = false;
				return null;
			}
			return material ?? new Material (shader);
		}

		protected void ReportAutoDisable ()
		{
			Console.Error.WriteLine ($"{GetType ().Name} disabled: unsupported");
			enabled = false;
		}
	}
}
