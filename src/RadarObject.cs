/*
 * Makes its GameObject appear on radars. In Awake it registers with each radar in defaultRadars
 * and remembers them. When disabled, it removes its blip from every remembered radar, and when
 * enabled again, it restores them.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
[AddComponentMenu("Radar/Radar Object")]
public class RadarObject : MonoBehaviour
{
private ArrayList radarDisplays = new ArrayList();
private Transform myTransform;
public Material blipMaterial;
public RadarDisplay[] defaultRadars;

public void Awake ()
{
	myTransform = transform;
	foreach (RadarDisplay radar  in defaultRadars)
	{
		registerRadar(radar);
	}
}

public void  registerRadar (RadarDisplay radar)
{
	radarDisplays.Add(radar);
	radar.registerObject(this);
}

public void  unregisterRadar (RadarDisplay radar)
{
	radarDisplays.Remove(radar);
	radar.unregisterObject(this);
}

public Transform getTransform ()
{
	return myTransform;
}

/// <summary>
/// The radar list is kept, so only the blips go away, and OnEnable can bring them back.
/// </summary>
public void  OnDisable ()
{
	foreach (RadarDisplay radar  in radarDisplays)
	{
		radar.unregisterObject(this);
	}
}

/// <summary>
/// The first OnEnable after Awake repeats the registration, which RadarDisplay ignores because the
/// object is already tracked.
/// </summary>
public void  OnEnable ()
{
	foreach (RadarDisplay radar  in radarDisplays)
	{
		radar.registerObject(this);
	}
}
}
