// Replacement for the ootii Message Dispatcher (com.ootii.Messages): messages by type name with a
// data object. A message with no delay reaches at once the listeners registered at that moment;
// a delayed one is delivered once that much game time has passed. A listener added or removed
// with immediate true counts at once, otherwise from the next frame. A message nobody listens to
// is dropped.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.ootii.Messages
{
	public interface IMessage
	{
		string Type { get; }
		object Data { get; }
	}

	public delegate void MessageHandler(IMessage rMessage);

	public static class MessageDispatcher
	{
		sealed class Message : IMessage
		{
			public string Type { get; set; }
			public object Data { get; set; }
			internal float due;
		}

		static readonly Dictionary<string, List<MessageHandler>> listeners = new Dictionary<string, List<MessageHandler>>();
		static readonly List<(string type, MessageHandler handler, bool add)> pending = new List<(string, MessageHandler, bool)>();
		static readonly List<Message> delayed = new List<Message>();

		public static void AddListener(string rMessageType, MessageHandler rHandler, bool rImmediate = false)
		{
			if (rImmediate) Change(rMessageType, rHandler, true); else pending.Add((rMessageType, rHandler, true));
		}

		public static void RemoveListener(string rMessageType, MessageHandler rHandler, bool rImmediate = false)
		{
			if (rImmediate) Change(rMessageType, rHandler, false); else pending.Add((rMessageType, rHandler, false));
		}

		public static void SendMessage(object rSender, string rType, object rData, float rDelay)
		{
			Message message = new Message { Type = rType, Data = rData, due = Time.time + rDelay };
			if (rDelay > 0f) delayed.Add(message); else Deliver(message);
		}

		static void Change(string type, MessageHandler handler, bool add)
		{
			if (!listeners.TryGetValue(type, out List<MessageHandler> list)) listeners[type] = list = new List<MessageHandler>();
			if (add) list.Add(handler); else list.Remove(handler);
		}

		static void Deliver(Message message)
		{
			if (!listeners.TryGetValue(message.Type, out List<MessageHandler> list)) return;
			foreach (MessageHandler handler in list.ToList()) handler(message);
		}

		internal static void ApplyPendingListeners()
		{
			List<(string type, MessageHandler handler, bool add)> changes = pending.ToList();
			pending.Clear();
			foreach ((string type, MessageHandler handler, bool add) in changes) Change(type, handler, add);
		}

		internal static void DeliverDue()
		{
			foreach (Message message in delayed.Where(m => m.due <= Time.time).ToList())
			{
				delayed.Remove(message);
				Deliver(message);
			}
		}

		internal static void Clear()
		{
			listeners.Clear();
			pending.Clear();
			delayed.Clear();
		}
	}
}
