/*
 * Keeps the instances made from one prefab as children of this object and hands out an inactive
 * one when asked, creating a new instance only when none is free.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour
{
	public RecycleGameObject prefab;
	private List<RecycleGameObject> poolInstances;
	
	public ObjectPool()
	{
	}
	

	void Awake()
	{
		poolInstances = new List<RecycleGameObject>();
	}
	
	RecycleGameObject CreateInstance(Vector3 pos)
	{
		RecycleGameObject recycle = GameObject.Instantiate(prefab);
		recycle.transform.position = pos;
		recycle.transform.parent = this.transform;
		
		poolInstances.Add(recycle);
		return recycle;
	}
	
	public RecycleGameObject NextObject(Vector3 pos)
	{
		RecycleGameObject instance = null;
		// The loop does not stop at the first match, so the last inactive instance in the list is
		// the one reused.
		foreach(RecycleGameObject tmp in poolInstances)
		{
			if(!tmp.gameObject.activeSelf)
			{
				instance = tmp;
				instance.transform.position = pos;
			}
		}
		
		if(instance == null)
		{
			instance = CreateInstance(pos);
		}
		
		instance.Restart();
		
		return instance;
	}
	

	
	void OnDisable()
	{
		// This forgets the instances but leaves them in the scene as children, so they are never
		// reused again.
		poolInstances.Clear();
	}
}
