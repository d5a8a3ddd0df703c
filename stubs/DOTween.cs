// Replacement for DOTween (DG.Tweening): tweens that move or turn a Transform evenly over their
// duration as the host steps the frames, then call OnComplete. Eases are accepted and drawn
// linear. DOTweenAnimation shakes its object while it plays.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Linear
	}

	public enum RotateMode
	{
		Fast
	}

	public class Tweener
	{
		internal Transform target;
		internal Vector3 from, to;
		internal bool rotate, paused;
		internal float duration, elapsed;
		internal TweenCallback onComplete;

		public Tweener OnComplete(TweenCallback action)
		{
			onComplete = action;
			return this;
		}

		public Tweener SetEase(Ease ease) => this;
	}

	/// <summary>
	/// The running tweens. A tween of no duration completes on the next frame, so that OnComplete
	/// set after it is created still runs.
	/// </summary>
	public static class DOTween
	{
		static readonly List<Tweener> tweens = new List<Tweener>();

		internal static Tweener Start(Transform target, Vector3 to, float duration, bool rotate)
		{
			Tweener t = new Tweener { target = target, from = rotate ? target.localEulerAngles : target.localPosition, to = to, duration = duration, rotate = rotate };
			tweens.Add(t);
			return t;
		}

		internal static int Pause(Transform target)
		{
			List<Tweener> running = tweens.Where(t => t.target == target && !t.paused).ToList();
			running.ForEach(t => t.paused = true);
			return running.Count;
		}

		internal static void Update(float deltaTime)
		{
			foreach (Tweener t in tweens.ToList())
			{
				if (t.target == null)
				{
					tweens.Remove(t);
					continue;
				}
				if (t.paused) continue;
				t.elapsed += deltaTime;
				float k = t.duration <= 0f ? 1f : Mathf.Lerp(0f, 1f, t.elapsed / t.duration);
				Vector3 v = t.from + new Vector3((t.to.x - t.from.x) * k, (t.to.y - t.from.y) * k, (t.to.z - t.from.z) * k);
				if (t.rotate) t.target.localEulerAngles = v; else t.target.localPosition = v;
				if (k < 1f) continue;
				tweens.Remove(t);
				t.onComplete?.Invoke();
			}
		}

		internal static void Clear() => tweens.Clear();
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
			=> DOTween.Start(target, new Vector3(endValue, target.localPosition.y, target.localPosition.z), duration, false);

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
			=> DOTween.Start(target, new Vector3(target.localPosition.x, endValue, target.localPosition.z), duration, false);

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
			=> DOTween.Start(target, endValue, duration, true);

		/// <summary>
		/// Moves to a world position.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
			=> DOTween.Start(target, target.parent == null ? endValue : endValue - target.parent.position, duration, false);

		public static int DOPause(this Transform target) => DOTween.Pause(target);
	}

	/// <summary>
	/// The animation set up on an object in the editor: here a shake between -10 and 10 degrees
	/// around z while it plays.
	/// </summary>
	public class DOTweenAnimation : MonoBehaviour
	{
		bool playing = true;
		float playTime;

		public void DOPause() => playing = false;

		public void DORestart(bool fromHere)
		{
			playing = true;
			playTime = 0f;
		}

		void Update()
		{
			if (!playing) return;
			playTime += Time.deltaTime;
			transform.localEulerAngles = new Vector3(0f, 0f, Mathf.PingPong(playTime * 80f, 20f) - 10f);
		}
	}
}
