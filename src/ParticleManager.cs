/*
 * Listens for "OnParticle" messages and spawns the prefab, pooled if it can be, at the position
 * each message carries. On disable it stops listening and drops every pool record.
 */
#define	Unity
#define Iphone
#define SAVE_CLOUD
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using com.ootii.Messages;

public class ParticleManager : MonoBehaviour {

	public GameObject prefabs;
	IEnumerator coroutine;

	void OnEnable()
	{

		MessageDispatcher.AddListener("OnParticle", OnParticle ,true);

	}

	void OnParticle(IMessage rMessage)
	{

		// The message data must be a boxed Vector3, or this cast throws.
		Vector3 tempPos = (Vector3)rMessage.Data;
		GameObjectUtil.Instantiate(prefabs,tempPos);

	}



	void OnDisable()
	{
		
		MessageDispatcher.RemoveListener("OnParticle", OnParticle ,true);
		GameObjectUtil.clearAll();

	
	}


}
