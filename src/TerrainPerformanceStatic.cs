using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class TerrainPerformanceStatic : MonoBehaviour
{
	/// <summary>
	/// Entries are matched as substrings of the lowercased device name, so they must stay
	/// lowercase.
	/// </summary>
	private string[] slowNvidiaCards = new string[] {"asus v9520", "asus v9560", "geforce fx 51", "geforce fx 52", "geforce fx 55", "geforce fx 56", "geforce fx 57", "geforce fx go", "geforce pcx 53", "geforce pcx 57", "nv34map"};
	/// <summary>
	/// The leading spaces make a match need a space before the model text, so " 945" skips names
	/// where those digits follow other characters.
	/// </summary>
	private string[] slowIntelCards = new string[] {" 915", " 945", " 965", " broadwater", " gma 900", " gma 950", " gma x3100", " 82915", " 82945", " 946g", " g33/", " g965", " q35 ", " q965/"};
	public  Shader shaderDetectFragmentPrograms;
	public  GlowEffect glowEffect;

	public void Start ()
	{
		Terrain val = (Terrain)UnityEngine.Object.FindObjectOfType(typeof(Terrain));
		// Without a terrain or the test shader, the component disables itself and changes nothing.
		if (!val || !(bool)shaderDetectFragmentPrograms)
		{
			Debug.Log((object)"Missing References in Terrain Performance!");
			enabled = false;
		}
		else
		{
			// Each check can set the flag on its own and logs its reason; later checks still run.
			bool flag = false;
			if (!shaderDetectFragmentPrograms.isSupported)
			{
				Debug.Log((object)"Old graphics card detected");
				flag = true;
			}
			// Both strings are lowercased so the vendor and card matching ignores case.
			string lower = SystemInfo.graphicsDeviceName.ToLower();
			string lower2 = SystemInfo.graphicsDeviceVendor.ToLower();
			// A card list applies only when the vendor string names that vendor.
			if (lower2.Contains("intel") && StringContainsAny(lower, slowIntelCards))
			{
				Debug.Log((object)"Slow Intel card detected");
				flag = true;
			}
			if (lower2.Contains("nvidia") && StringContainsAny(lower, slowNvidiaCards))
			{
				Debug.Log((object)"Slow NVIDIA card detected");
				flag = true;
			}
			if (flag)
			{
				// Pixel error rises by 10, tree distance halves (e.g. 2000 becomes 1000), and
				// detail object distance becomes zero.
				val.heightmapPixelError += 10f;
				val.treeDistance *= 0.5f;
				val.treeBillboardDistance *= 0.6f;
				val.detailObjectDistance *= 0f;
				glowEffect.enabled = false;
			}
		}
	}

	/// <summary>
	/// Returns true on the first entry found in str, and false for an empty array.
	/// </summary>
	private static bool StringContainsAny(string str, string[] arr)
	{
		string[] array = arr;
		foreach (string value in array)
		{
			if (str.Contains(value))
			{
				return true;
			}
		}
		return false;
	}
}
