/*
 * Picks a random unit direction at start, scales it per axis and adds baseDir. It then moves along
 * that direction in local space at speed units per second.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
	public bool gravity;
	private Vector3 dir;
	public float speed = 30.0f;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;
	
	void Start()
	{
		dir = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized;
		// The direction is not normalized again after scaling; the default axis keeps only its z
		// part.
		dir.Scale(axis);
		dir += baseDir;
	}
	
	void Update()
	{
		transform.Translate(dir * speed * Time.deltaTime);
		if(gravity)
		{
			// Gravity is applied as a fixed displacement each frame, not as a growing velocity.
			transform.Translate(Physics.gravity * Time.deltaTime);
		}
	}
}
