/*
 * Turns this object about its vertical axis toward GameManager's current car, and scales it with
 * the distance to that car.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour 
{
	public Transform target;
    
	void Start()
    {
		target = GameManager.GM.CurrentCar.transform;
	}

	void Update()
    {
		
		Vector3 relativePos=target.position-this.transform.position;
		float distance = relativePos.magnitude;

		Vector3 newLookPos= new Vector3(target.position.x,transform.position.y,target.position.z);
		transform.LookAt(newLookPos);  

		// Uniform scale is distance / 150, so a car 300 units away gives scale 2 and one 75 away
		// gives 0.5.
		this.transform.localScale= new Vector3(distance/150,distance/150,distance/150);
	}
}
