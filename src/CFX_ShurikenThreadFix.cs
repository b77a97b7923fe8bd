/*
 * On enable, stops and clears every particle system on this object and its children, then plays
 * them all again one frame later. Systems added after enabling are not included.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	ParticleSystem[] systems;

	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();

		foreach (ParticleSystem ps in systems)
		{
			ps.Stop(true);
			ps.Clear(true);
		}
		
		StartCoroutine("WaitFrame");
	}

	IEnumerator WaitFrame()
	{
		yield return null;
		foreach (ParticleSystem ps in systems)
		{
			ps.Play(true);
		}
	}
}
