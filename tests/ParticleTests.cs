/*
 * Sets up a ParticleManager whose prefab is an inactive recyclable object with a 1 s particle
 * system, then sends OnParticle positions and looks inside the pool object named after the prefab.
 * A stopped effect is expected to go back to the pool and be taken again before a new copy is
 * made.
 */
using com.ootii.Messages;
using UnityEngine;
using Xunit;

/// <summary>
/// Pooled effects put at a position and reused once stopped.
/// </summary>
public class ParticleTests : GameTest
{
	static GameObject Prefab()
	{
		GameObject prefab = MainScene.Node("Sparkle", null, false);
		prefab.AddComponent<RecycleGameObject>();
		// One second, so 1.2 s of frames is enough for the effect to stop.
		prefab.AddComponent<ParticleSystem>().duration = 1f;
		ParticleManager manager = Script<ParticleManager>("ParticleManager");
		manager.prefabs = prefab;
		manager.gameObject.SetActive(true);
		return prefab;
	}

	[Fact]
	public void AnEffectPlaysAtThePositionAndIsReusedOnceStopped()
	{
		Prefab();
		MessageDispatcher.SendMessage(this, "OnParticle", new Vector3(3, 4, 0), 0);
		GameObject pool = GameObject.Find("SparkleObjectPool");
		Transform first = pool.transform.GetChild(0);
		Assert.Equal(new Vector3(3, 4, 0), first.position);
		Assert.True(first.gameObject.activeSelf);

		EngineHost.Run(1.2f);
		Assert.False(first.gameObject.activeSelf);

		MessageDispatcher.SendMessage(this, "OnParticle", new Vector3(-2, 1, 0), 0);
		Assert.Equal(1, pool.transform.childCount);
		Assert.True(first.gameObject.activeSelf);
		Assert.Equal(new Vector3(-2, 1, 0), first.position);
	}

	[Fact]
	public void ARunningEffectIsNotTakenAgain()
	{
		Prefab();
		MessageDispatcher.SendMessage(this, "OnParticle", new Vector3(1, 1, 0), 0);
		MessageDispatcher.SendMessage(this, "OnParticle", new Vector3(2, 2, 0), 0);
		Transform pool = GameObject.Find("SparkleObjectPool").transform;
		// Both effects run at once, so the second one needs its own copy.
		Assert.Equal(2, pool.childCount);
		Assert.Equal(new Vector3(1, 1, 0), pool.GetChild(0).position);
	}

	[Fact]
	public void ABonusTextFloatsUpAndIsRemoved()
	{
		GameObject prefab = MainScene.Node("BonusText", null, false);
		TmproAnimBonus anim = prefab.AddComponent<TmproAnimBonus>();
		anim.moveDis = 50f;
		anim.timeMove = 1f;
		GameObject text = GameObjectUtil.Instantiate(prefab, new Vector3(0, 10, 0));
		text.SetActive(true);
		EngineHost.Run(0.5f);
		// Starting at y 10 and moving 50 up in 1 s, halfway gives about 35, inside the 30 to 40
		// allowed.
		Assert.InRange(text.transform.position.y, 30f, 40f);
		EngineHost.Run(0.6f);
		// After 1.1 s, past the 1 s move, the text is expected to be destroyed.
		Assert.True(text == null);
	}
}
