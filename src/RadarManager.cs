/*
 * Subscribes its GameObject to the "car", "enemy" and "catcher" channels of OldMessage, so spawn
 * messages sent there reach these handlers. Each handler registers the spawned object's
 * RadarObject with the RadarDisplay found at Start, and a car spawn also sets that display's
 * centerTransform to the car.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Radar/Radar Manager")]
public class RadarManager : MonoBehaviour
{
	public RadarDisplay mainRadar;
	
	public void Start ()
	{
		mainRadar = (RadarDisplay) FindObjectOfType(typeof(RadarDisplay));
		// OldMessage.instance is assigned in OldMessage.Awake, which must run before this Start.
		OldMessage.instance.Listen("car", gameObject);
		OldMessage.instance.Listen("enemy", gameObject);
		OldMessage.instance.Listen("catcher", gameObject);
	}
	
	public void CarSpawned(YCar newCar)
	{
		mainRadar.centerTransform = newCar.transform;
		RadarObject newRadarObject = (RadarObject) newCar.GetComponent(typeof(RadarObject));
		newRadarObject.registerRadar(mainRadar);
	}
	
	public void EnemySpawned(GameObject newEnemy)
	{
		RadarObject newRadarObject = (RadarObject) newEnemy.GetComponent(typeof(RadarObject));
		newRadarObject.registerRadar(mainRadar);
	}
	
	public void PteranodonSpawned(GameObject newEnemy)
	{
		RadarObject newRadarObject = (RadarObject) newEnemy.GetComponent(typeof(RadarObject));
		newRadarObject.registerRadar(mainRadar);
	}
	
	public void RagdollSpawned(GameObject ragdoll)
	{
		RadarObject newRadarObject = (RadarObject) ragdoll.GetComponent(typeof(RadarObject));
		newRadarObject.registerRadar(mainRadar);
	}
	
	public void CatcherActivated(GameObject raptorHole)
	{
		RadarObject newRadarObject = (RadarObject) raptorHole.GetComponent(typeof(RadarObject));
		newRadarObject.registerRadar(mainRadar);
	}
}
