/*
 * Runs Program.Main with string arguments and searches its captured standard output for projection
 * entries, the enabled flag and material properties. Only Console.Out is captured, so the stub's
 * disable notice on Console.Error never appears in the asserted text. The last test adds the
 * effect directly and inspects the static cull callback.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class Fisheye3Tests
{
	static string Run (params string[] args)
	{
		StringWriter output = new StringWriter ();
		Console.SetOut (output);
		Program.Main (args);
		return output.ToString ();
	}

	[Fact]
	public void EdgeMidpointsScaleTheProjectionThenFeedTheMaterial ()
	{
		string output = Run ("-0.5", "0", "1800", "900");
		Assert.Contains ("culls with 3 1.7320509, sub camera 3 1.7320509, depth Depth", output);
		// A 1 means [0,0] is back at its identity value after the frame.
		Assert.Contains ("after the frame 1, enabled True", output);
		Assert.Contains ("_AfterFish (0.75, 0.86602545, 0.5, 0.5)", output);
	}

	[Fact]
	public void CornerScalesBothAxesAlike ()
	{
		Assert.Contains ("culls with 0.44721365 0.44721365", Run ("0.25", "0", "900", "900"));
		Assert.DoesNotContain ("NaN", Run ("0.5", "0", "1800", "900"));
	}

	[Fact]
	public void NoShaderDisablesTheEffectAndCopiesTheFrame ()
	{
		string output = Run ("-0.5", "0", "900", "900", "noshader");
		Assert.Contains ("enabled False", output);
		Assert.DoesNotContain ("_", output);
	}

	[Fact]
	public void DisablingRemovesTheCullHandler ()
	{
		Fisheye3 effect = new GameObject ().AddComponent<Fisheye3> ();
		effect.enabled = false;
		// When no handler is registered, the empty array stands in for the null delegate.
		Assert.DoesNotContain (Camera.onPreCull?.GetInvocationList () ?? [], handler => handler.Target == effect);
	}
}
