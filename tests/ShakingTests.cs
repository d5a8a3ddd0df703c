using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Xunit;

/// <summary>
/// The icon that shakes for its time, rests upright for 20 s, and shakes again.
/// </summary>
public class ShakingTests : GameTest
{
	/// <summary>
	/// The angles the icon takes over the given time.
	/// </summary>
	static HashSet<float> Angles(Transform icon, float seconds)
	{
		HashSet<float> angles = new HashSet<float>();
		for (int i = (int)(seconds * 60); i > 0; i--)
		{
			EngineHost.Step();
			angles.Add(icon.localEulerAngles.z);
		}
		return angles;
	}

	[Fact]
	public void TheIconShakesForItsTimeRestsTwentySecondsAndShakesAgain()
	{
		ShakingScript shaking = Script<ShakingScript>("Icon");
		shaking.gameObject.AddComponent<DOTweenAnimation>();
		shaking.timerFloat = 5f;
		shaking.gameObject.SetActive(true);
		Transform icon = shaking.transform;

		for (int round = 0; round < 2; round++)
		{
			Assert.True(Angles(icon, 4.5f).Count > 10);
			EngineHost.Run(1f);
			Assert.Equal(new HashSet<float> { 0f }, Angles(icon, 19f));
			EngineHost.Run(0.5f);
		}
		Assert.True(Angles(icon, 1f).Count > 10);
	}
}
