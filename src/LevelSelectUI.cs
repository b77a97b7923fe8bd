/*
 * Reads how many children this object's transform has when the component starts.
 */
using UnityEngine;

public class LevelSelectUI : MonoBehaviour 
{
	void Start()
	{
		int numChildren = transform.childCount;
		for (int i = 0; i <= numChildren; i++)
		{
		}
	}

	void Update () 
	{
		
	}
}
