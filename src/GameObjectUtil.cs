/*
 * Spawns and removes objects. Any prefab that carries a RecycleGameObject goes through a
 * per-prefab ObjectPool, and every other prefab falls back to plain Instantiate and Destroy. A
 * pool is built the first time its prefab is spawned and is then kept in a static dictionary keyed
 * by the prefab's RecycleGameObject, so every caller shares the same pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectUtil 
{
	public GameObjectUtil ()
	{

	}
	
	private static Dictionary<RecycleGameObject, ObjectPool> pools = new Dictionary<RecycleGameObject, ObjectPool>();

	public static GameObject Instantiate( GameObject prefab , Vector3 pos)
	{
		GameObject gameObject = null;
		
		RecycleGameObject recycleReference = prefab.GetComponent<RecycleGameObject>();
		
		if(recycleReference != null)
		{
			ObjectPool objectPool = GetObjectPool(recycleReference);
			gameObject = objectPool.NextObject(pos).gameObject;
		}
		else
		{
			gameObject = GameObject.Instantiate(prefab);
			gameObject.transform.position = pos;
		}
		
		return gameObject;
	}

	public static void Destroy(GameObject gameObject)
	{
		// A pooled object is only deactivated through Shutdown, which leaves it in its pool for
		// NextObject to hand out again.
		RecycleGameObject recycleGameObject = gameObject.GetComponent<RecycleGameObject>();
		if(recycleGameObject != null)
		{
			recycleGameObject.Shutdown();
		}
		else
		{
			GameObject.Destroy(gameObject);
		}
	}

	static ObjectPool GetObjectPool(RecycleGameObject reference)
	{
		ObjectPool pool = null;
		if(pools.ContainsKey(reference))
		{
			pool = pools[reference];
		}
		else
		{
			// The pool is a new, empty scene object named after the prefab plus ObjectPool. Its
			// Awake runs inside AddComponent, so its list exists before NextObject is first
			// called.
			GameObject gameObj = new GameObject(reference.gameObject.name + "ObjectPool");
			pool = gameObj.AddComponent<ObjectPool>();
		        
			//set
			pool.prefab = reference;
			
			pools.Add(reference,pool);
		}
		return pool;
	}

	public static void clearAll()
	{
		// This only forgets the dictionary entries. Pool objects already in the scene stay, and
		// the next spawn of that prefab builds a fresh pool.
		pools.Clear();
	}
}
