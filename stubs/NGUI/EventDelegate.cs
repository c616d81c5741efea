// Small stand-in for the NGUI kit's EventDelegate: a callback kept in an event list (a button's
// onClick, a tween's onFinished, a slider's or input's onChange) and run when that event happens.
using System.Collections.Generic;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	// The behaviour and the method the callback calls.
	public UnityEngine.MonoBehaviour target
	{
		get { return mCallback == null ? null : mCallback.Target as UnityEngine.MonoBehaviour; }
	}

	public string methodName
	{
		get { return mCallback == null ? null : mCallback.Method.Name; }
	}

	// Runs the callback; false when there is none.
	public bool Execute()
	{
		if (mCallback == null)
		{
			return false;
		}
		mCallback();
		return true;
	}

	// Runs every delegate of the list in order.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null)
			{
				list[i].Execute();
			}
		}
	}

	// Makes the callback the only delegate of the list.
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}
}
