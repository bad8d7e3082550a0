/*
 * Runs once at start and lowers terrain quality on graphics hardware judged slow. A card counts as
 * slow if it cannot run the detection shader, or if it is an Intel or NVIDIA card whose lowercased
 * device name contains one of the listed substrings. Any single check is enough to apply the
 * reduction.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainPerformanceStatic : MonoBehaviour
{
	private string[] slowNvidiaCards = new string[] {"asus v9520", "asus v9560", "geforce fx 51", "geforce fx 52", "geforce fx 55", "geforce fx 56", "geforce fx 57", "geforce fx go", "geforce pcx 53", "geforce pcx 57", "nv34map"};
	/// <summary>
	/// Several entries include leading or trailing spaces or a slash, so a match needs those
	/// characters next to the model text in the device name.
	/// </summary>
	private string[] slowIntelCards = new string[] {" 915", " 945", " 965", " broadwater", " gma 900", " gma 950", " gma x3100", " 82915", " 82945", " 946g", " g33/", " g965", " q35 ", " q965/"};
	public Shader shaderDetectFragmentPrograms;
	public GlowEffect glowEffect;

	public void Start ()
	{
		Terrain terrain = (Terrain)FindObjectOfType(typeof(Terrain));
		if (!terrain || !shaderDetectFragmentPrograms)
		{
			Debug.Log("Missing References in Terrain Performance!");
			enabled = false;
		}
		else
		{
			// Each check can set slowCard on its own and logs its reason; later checks still run.
			bool slowCard = false;
			if (!shaderDetectFragmentPrograms.isSupported)
			{
				Debug.Log("Old graphics card detected");
				slowCard = true;
			}
			// Both strings are lowercased so that the lowercase lists and the vendor checks match
			// whatever the reported casing.
			string deviceName = SystemInfo.graphicsDeviceName.ToLower();
			string vendor = SystemInfo.graphicsDeviceVendor.ToLower();
			if (vendor.Contains("intel") && StringContainsAny(deviceName, slowIntelCards))
			{
				Debug.Log("Slow Intel card detected");
				slowCard = true;
			}
			if (vendor.Contains("nvidia") && StringContainsAny(deviceName, slowNvidiaCards))
			{
				Debug.Log("Slow NVIDIA card detected");
				slowCard = true;
			}
			if (slowCard)
			{
				// Pixel error rises by 10, tree distance is halved, billboards start at 60% of
				// their distance, and detail objects stop drawing entirely.
				terrain.heightmapPixelError += 10f;
				terrain.treeDistance *= 0.5f;
				terrain.treeBillboardDistance *= 0.6f;
				terrain.detailObjectDistance *= 0f;
				glowEffect.enabled = false;
			}
		}
	}

	/// <summary>
	/// Plain substring search that returns true on the first match; an empty array gives false.
	/// </summary>
	private static bool StringContainsAny(string str, string[] arr)
	{
		foreach (string value in arr)
		{
			if (str.Contains(value))
			{
				return true;
			}
		}
		return false;
	}
}
