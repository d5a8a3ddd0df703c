// Not Unity's API: the small class through which the host (the example, the tests) plays the
// engine's part. It steps the frames, pauses, resumes and quits the application, and clears
// everything between runs.
using System;
using System.Linq;
using com.ootii.Messages;
using DG.Tweening;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// One frame of a 60th of a second: Start, Update, invokes, coroutines, tweens, messages.
		/// </summary>
		public static void Step()
		{
			float deltaTime = 1f / 60f;
			MessageDispatcher.ApplyPendingListeners();
			Engine.Frame(deltaTime);
			DOTween.Update(deltaTime);
			MessageDispatcher.DeliverDue();
		}

		/// <summary>
		/// As many frames as make up the given game time.
		/// </summary>
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 60f); i > 0; i--) Step();
		}

		public static void Pause(bool paused) => Engine.Broadcast("OnApplicationPause", paused);

		/// <summary>
		/// Sends OnApplicationQuit, then destroys every object, as the engine does on quitting.
		/// </summary>
		public static void Quit()
		{
			Engine.Broadcast("OnApplicationQuit");
			foreach (GameObject go in Engine.Live().Where(o => o.transform.parent == null)) Object.Destroy(go);
		}

		/// <summary>
		/// Forgets every object (as destroyed, with no callbacks), time, scene, messages and
		/// tweens, so the next run starts from nothing. Saved data stays where ES2 keeps it.
		/// </summary>
		public static void Reset(string scene = "MainScene")
		{
			foreach (GameObject go in Engine.objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			Engine.objects.Clear();
			Engine.coroutines.Clear();
			Engine.invokes.Clear();
			Engine.scene = scene;
			Engine.frame = 0;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Random.generator = new System.Random(1);
			Input.deviceOrientation = DeviceOrientation.Unknown;
			Screen.width = 1920;
			Screen.height = 1080;
			MessageDispatcher.Clear();
			DOTween.Clear();
		}
	}
}
