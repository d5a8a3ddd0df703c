/*
 * Marks a prefab as poolable. It activates or deactivates its own object and forwards Restart and
 * Shutdown to each IRecyle component on it. In Update it returns itself through
 * GameObjectUtil.Destroy once its ParticleSystem or its TmproAnimBonus reports stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecycleGameObject : MonoBehaviour
{
	private List<IRecyle> recycleComponents;
	
	void Awake()
	{
		// The IRecyle list is built only once, here, so a component added later is never called.
		MonoBehaviour[] components = GetComponents<MonoBehaviour>();
		recycleComponents = new List<IRecyle>();
		foreach (MonoBehaviour m in components) {
		    if (m is IRecyle) 
				{
					recycleComponents.Add(m as IRecyle);
				}
		}
	}
	
	public void Restart()
	{
		gameObject.SetActive(true);
	
		foreach(IRecyle recycle in recycleComponents)
		{
			recycle.Restart();
		}
	}
	
	public void Shutdown()
	{
		gameObject.SetActive(false);
		foreach(IRecyle recycle in recycleComponents)
		{
			recycle.Shutdown();
		}
	}

	/// <summary>
	/// Shutdown deactivates the object, so Update stops running until NextObject restarts it.
	/// </summary>
	void Update()
	{
		if(gameObject != null)
		{
			if(gameObject.GetComponent<ParticleSystem>().isStopped)
			{
				GameObjectUtil.Destroy(gameObject);
			}

			if(gameObject.GetComponent<TmproAnimBonus>())
			{
				if(gameObject.GetComponent<TmproAnimBonus>().isStopped)
				{
					GameObjectUtil.Destroy(gameObject);
				}
			}
		}
	}

	public void ClearRecycle()
	{
		print("clear recycle");
	}
}
