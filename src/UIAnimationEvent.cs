/*
 * Binds inspector-set UnityEvents to transition stages; UIAnimator calls OnInit then OnExitStart
 * or OnEnterStart as a transition begins, and the matching End hook then OnDone as it finishes.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;	
using UnityEngine.UI;

public class UIAnimationEvent : MonoBehaviour {

	public enum Type
	{
		Init =0,
		ExitStart,
		ExitEnd,
		EnterStart,
		EnterEnd,
		Done
	}
	[System.Serializable]
	public class Entry
	{
		public Type eventID;
		public UnityEvent callback = new UnityEvent();
	}

	public List<Entry> delegates;

	/// <summary>
	/// Invokes every entry whose id matches, in list order, so duplicate ids all fire; a null list
	/// does nothing.
	/// </summary>
	public void Execute(Type id)
	{
		if (delegates != null)
			for (int i = 0, imax = delegates.Count; i < imax; ++i)
			{
				Entry ent = delegates[i];

				if (ent.eventID == id && ent.callback != null)
				{
					ent.callback.Invoke();
				}
			}
	}

	/// <summary>
	/// Attaches only to entries that already exist for the id; with no such entry the call is
	/// dropped.
	/// </summary>
	public void AddListener(Type id, UnityAction call)
	{
		if (delegates != null)
			for (int i = 0, imax = delegates.Count; i < imax; ++i)
			{
				Entry ent = delegates[i];
				if (ent.eventID == id)
				{
					ent.callback.AddListener(call);
				}
			}
	}

	public virtual void OnInit()
	{
		Execute(Type.Init);
	}

	public virtual void OnEnterStart()
	{
		Execute(Type.EnterStart);
	}

	public virtual void OnExitStart()
	{
		Execute(Type.ExitStart);

	}

	public virtual void OnEnterEnd()
	{
		Execute(Type.EnterEnd);
	}

	public virtual void OnExitEnd()
	{
		Execute(Type.ExitEnd);
	}

	public virtual void OnDone()
	{
		Execute(Type.Done);
	}
}
