/*
 * Shows tracked RadarObjects as blips on a radar. Each registered object is mapped to its own
 * instantiated blip. Every frame the display turns to follow the center transform's heading, if
 * enabled, and each blip is placed on the horizontal plane. The distance from the center is scaled
 * from boundaryDistance down to radarRadius. RadarObject calls registerObject and unregisterObject
 * as it is enabled and disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
[System.Serializable]
[AddComponentMenu("Radar/Radar Display")]
public class RadarDisplay : MonoBehaviour
{
private Transform myTransform;
/// <summary>
/// Maps each RadarObject key to its blip GameObject value.
/// </summary>
private Hashtable trackedObjects;
public float boundaryDistance=100;
public float radarRadius=0.5f;
public bool followRotation=true;
public Transform centerTransform;
public GameObject blipPrefab;
public float blipHeight=0.1f;
private Quaternion currentRotation=Quaternion.identity;

public void Awake ()
{
	trackedObjects = new Hashtable();
	myTransform = transform;
}

public void  Update ()
{
	if (centerTransform != null)
	{
		if (followRotation)
		{
			currentRotation = calculateRadarRotation();
		}
		else
		{
			currentRotation = Quaternion.identity;
		}
		myTransform.rotation = currentRotation;
		foreach (RadarObject trackedObject  in trackedObjects.Keys)
		{
			GameObject blip = (GameObject)trackedObjects[trackedObject];
			// The material is reassigned every frame, so a change to an object's blipMaterial
			// shows on the next Update.
			blip.renderer.material = trackedObject.blipMaterial;
			blip.transform.position = getBlipPosition(trackedObject);
		}
	}
}

public Vector3 getBlipPosition (RadarObject radarObj)
{
	if (centerTransform != null)
	{
		Vector3 relativeObjectPosition = radarObj.getTransform().position - centerTransform.position; // object's position relative to centerTransform's position
		relativeObjectPosition.y = 0;
		// For example, an object 50 units away with boundaryDistance 100 and radarRadius 0.5 sits
		// 0.25 from the center, while anything beyond 100 is clamped to the rim.
		float objDistance = Mathf.Clamp01(relativeObjectPosition.magnitude / boundaryDistance) * radarRadius; // the object's distance from the center as a percentage of the radar's radius
		Quaternion objRotation = Quaternion.FromToRotation(Vector3.forward, relativeObjectPosition); // the object's rotation relative to forward
		// The blip rotation is composed with the display rotation, raised by blipHeight, and
		// offset to the display's world position.
		return currentRotation * objRotation * new Vector3(0, blipHeight, objDistance) + myTransform.position;
	}
	else
	{
		return Vector3.zero;
	}
}

public Quaternion calculateRadarRotation ()
{
	Vector3 cameraRotation = centerTransform.forward;
	cameraRotation.y = 0;
	// Returns the rotation that turns the center's flattened heading onto world forward, so the
	// center's facing direction always points the same way on the radar.
	return Quaternion.FromToRotation(cameraRotation, Vector3.forward);
}

public void  registerObject (RadarObject radarObj)
{
	// Registering an object that is already tracked does nothing, so it never gets a second blip.
	if (!trackedObjects.Contains(radarObj))
		{
		GameObject blip = (GameObject)Object.Instantiate(blipPrefab, getBlipPosition(radarObj), Quaternion.identity);
		trackedObjects.Add(radarObj, blip);
		blip.renderer.material = radarObj.blipMaterial;
	}
}

public void  unregisterObject (RadarObject radarObj)
{
	// The object's blip is destroyed before its entry is removed.
	Object.Destroy((Object)trackedObjects[radarObj]);
	trackedObjects.Remove(radarObj);
}
}
