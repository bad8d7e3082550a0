using UnityEngine;

[System.Serializable]
public class Speedometer : MonoBehaviour
{
	public Transform speedometerHand;
	
	public float minRotation;										//minimum rotation needed to show the lowest level
	public float maxRotation;										//maximum rotation needed to show the highest level
	public float maxSpeed;											//the max speed to mark on the speedometer
	
	Rigidbody playerCarRB;											//the car's rigidbody
	private float desiredRotation;								//speedometer angle to be lerped towards
	private float actualRotation;									//actual speedometer angle
	
	public void Start()
	{
		OldMessage.instance.Listen("car", gameObject);
	}
	
	public void CarSpawned(YCar newCar)
	{
		playerCarRB = newCar.rigidbody;
	}
	
	public void FixedUpdate()
	{
		if (!playerCarRB)//if there's no car assigned yet, then do nothing
			return;
			
		// Converts metres per second to miles per hour: 1 m/s is about 2.237 mph.
		float currentSpeed = playerCarRB.velocity.magnitude*2.2369363f;	//get the speed in mph by multiplying by 2.2369
		
		float speedFactor;															//create the speed factor;
		
		if(currentSpeed>maxSpeed)													//if the current speed goes above a predetermined maximum
			speedFactor = (maxSpeed+Mathf.Abs(Mathf.Sin(Time.time*10)*3)) /maxSpeed;//then let the speedometer bounce up and down.
		else
			speedFactor = currentSpeed /maxSpeed;									//if not, the set the speed factor as a percentage over the maximum speed
																					
		float range = maxRotation - minRotation;									//find the angle from start to finish														
		
		// Maps the factor linearly, e.g. factor 0.5 with angles -30 to 210 gives 90.
		desiredRotation = (speedFactor * range) + minRotation;									//calculate the desired speedometer angle
		// Moves a tenth of the remaining gap each physics step, so the needle settles smoothly
		// rather than jumping.
		actualRotation = Mathf.Lerp(actualRotation, desiredRotation, 0.1f);						//lerp the actual angle towards the desired rotation
		Vector3 angles = speedometerHand.localEulerAngles;
		angles.x = actualRotation;
		speedometerHand.localEulerAngles = angles;	//set the actual rotation
		// Each axis is read back after the write because Unity may normalise the euler angles it
		// returns.
		angles = speedometerHand.localEulerAngles;
		angles.y = 270;
		speedometerHand.localEulerAngles = angles;			//make sure the speedometer wobbles only on its Z axis
		angles = speedometerHand.localEulerAngles;
		angles.z = 90;
		speedometerHand.localEulerAngles = angles;				//make sure the speedometer is always fromt and in the center
	}
}
