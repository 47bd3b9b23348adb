// Stand-in for UnionAssets.FLE (Stan's Assets event dispatcher used by the native popups).
using System.Collections.Generic;

namespace UnionAssets.FLE
{
	public delegate void DataEventHandlerFunction(CEvent e);

	public class CEvent
	{
		public CEvent(string name, IDispatcher dispatcher, object data) { this.name = name; this.dispatcher = dispatcher; this.data = data; }
		public string name { get; private set; }
		public IDispatcher dispatcher { get; private set; }
		public object data { get; private set; }
	}

	public interface IDispatcher
	{
		void addEventListener(string eventName, DataEventHandlerFunction handler);
		void removeEventListener(string eventName, DataEventHandlerFunction handler);
		void dispatch(string eventName, object data = null);
	}

	public class EventDispatcherBase : IDispatcher
	{
		readonly Dictionary<string, List<DataEventHandlerFunction>> listeners = new Dictionary<string, List<DataEventHandlerFunction>>();

		public void addEventListener(string eventName, DataEventHandlerFunction handler)
		{
			List<DataEventHandlerFunction> list;
			if (!listeners.TryGetValue(eventName, out list))
				listeners[eventName] = list = new List<DataEventHandlerFunction>();
			list.Add(handler);
		}

		// Delegates compare by target and method, so a new delegate of the same method removes the one added.
		public void removeEventListener(string eventName, DataEventHandlerFunction handler)
		{
			List<DataEventHandlerFunction> list;
			if (listeners.TryGetValue(eventName, out list))
				list.Remove(handler);
		}

		public void dispatch(string eventName, object data = null)
		{
			List<DataEventHandlerFunction> list;
			if (!listeners.TryGetValue(eventName, out list))
				return;
			var e = new CEvent(eventName, this, data);
			foreach (var h in list.ToArray())
				h(e);
		}
	}
}
