/*
 * Runs UI transitions on one shared Animation clip. Awake maps child UIAnimation components by
 * animatorKey and hides those not set to start enabled. Each transition clears the clip, fires
 * start events, has the outgoing and incoming objects write their curves, plays the clip, and
 * starts a coroutine that waits for it to stop before firing end events and onAnimationComplete. A
 * transition begun mid-play stops the clip and marks the older one so its cleanup is skipped.
 * Separate coroutines report a 0 to 1 progress value over half a second with GUIMisc.interactable
 * off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

[RequireComponent(typeof(Animation))]
public class UIAnimator : MonoBehaviourSingleton<UIAnimator>
{
	/// <summary>
	/// Length in seconds of each curve UIAnimationLink.GetCurve writes; two-phase curves split it
	/// at half.
	/// </summary>
	public const float								duration = 1f;
	
	
	[System.NonSerialized]
	public UnityEvent								onAnimationComplete;
	private Dictionary<string, UIAnimation> 		animations;
	
	private Animation								anim;
	
	/// <summary>
	/// Transitions are numbered as they start; one cut short by a newer one skips its cleanup.
	/// </summary>
	private int										transitions;
	private HashSet<int>							cutShort = new HashSet<int>();
	
	public bool isAnimating							{ get { return anim.isPlaying;} }
	
	delegate UIAnimation GetAnim (out bool exists);
	
	protected override void Awake()
	{
		base.Awake();
		
		anim = GetComponent<Animation>();
		animations = new Dictionary<string, UIAnimation>();
		
		onAnimationComplete = new UnityEvent();
		
		foreach(var a in GetComponentsInChildren<UIAnimation>())
		{
			// Objects with an empty key are still hidden below but not mapped; a repeated key
			// makes Dictionary.Add throw.
			if(a.animatorKey != string.Empty)
			{	
				animations.Add(a.animatorKey, a);
			}
			
			if(!a.startEnabled)
			{
				a.gameObject.SetActive(false);
			}
		}
	}
	
	public T GetAnimation<T>(string key) where T : UIAnimation
	{
		// Throws for an unknown key; yields null when the entry is not a T.
		return animations[key] as T;
	}
	
	public float GetTimePerFrame()
	{
		return 1f / anim.clip.frameRate;
	}
	
	/// <summary>
	/// The first sweep passes reverse as true, so the callback sees values falling from 1 to 0,
	/// then the middle step runs, then values rise from 0 to 1 with the flag false; interaction
	/// stays off throughout.
	/// </summary>
	public IEnumerator AnimateWithMiddleStep(IEnumerator middleStep, System.Action<float, bool> onAnimationValueChange)
	{
		GUIMisc.interactable = false;
		
		yield return StartCoroutine(CoroutineAnimation(onAnimationValueChange, true));
		
		if(middleStep != null)
		{
			yield return StartCoroutine(middleStep);
		}
		
		yield return StartCoroutine(CoroutineAnimation(onAnimationValueChange, false));	
		
		GUIMisc.interactable = true;
	}
	
	

	
	/// <summary>
	/// Adapts a one-argument callback to the private overload, inverting zeroToOne into its reverse
	/// flag; onComplete runs only after interaction is restored.
	/// </summary>
	public IEnumerator CoroutineAnimation(System.Action<float> onAnimationValueChange, bool zeroToOne, System.Action onComplete = null)
	{
		GUIMisc.interactable = false;
		
		yield return StartCoroutine(CoroutineAnimation((percent, b) => onAnimationValueChange(percent), !zeroToOne));
		
		GUIMisc.interactable = true;
		
		if(onComplete != null)
		{
			onComplete();
		}
	}
	
	/// <summary>
	/// Progress comes from accumulated frame time over 0.5 seconds; at 60 fps that is about 30
	/// calls, the first near 0.033 rather than 0, and a final call always delivers the exact end
	/// value.
	/// </summary>
	IEnumerator CoroutineAnimation(System.Action<float, bool> onChange, bool reverse, bool ignoreTimescale = false)
	{
		float elapsedTime = 0;
		
		while(elapsedTime < 0.5f)
		{
			elapsedTime += ignoreTimescale ? Time.unscaledDeltaTime : Time.deltaTime; 
			var percent = Mathf.Clamp01(elapsedTime / 0.5f);
			
			if(onChange != null)
			{
				onChange(reverse ? 1f - percent : percent, reverse);
			}
			
			yield return null;
		}
		
		if(onChange != null)
		{
			onChange(reverse ? 0f : 1f, reverse);
		}
	}
	
#region Animate Transition
	
	public void AnimateTransitionBasedOnState(string keyOutTrue, string keyOutFalse, bool state)
	{
		if(state)
		{	
			AnimateTransition(keyOutTrue, keyOutFalse);
		}
		else
		{
			AnimateTransition(keyOutFalse, keyOutTrue);
		}
	}
	
	public void AnimateTransitionBasedOnState(UIAnimation outTrue, UIAnimation outFalse, bool state)
	{
		
		if(state)
		{	
			AnimateTransition(outTrue, outFalse);
		}
		else
		{
			AnimateTransition(outFalse, outTrue);
		}
	}
	
	public void AnimateTransition(string key, bool animateIn)
	{
		UIAnimation uiAnimation		= null;
		
		bool found					= animations.TryGetValue(key, out uiAnimation);
		
		if(!found)
		{
			Debug.LogError("No UIAnimation objects found");	
			return;
		}
		
		if(animateIn)
		{
			AnimateTransitionInner(null, uiAnimation);
		}
		else
		{
			AnimateTransitionInner(uiAnimation, null);
		}
	}
	
	public void AnimateTransition(UIAnimation uiAnimation, bool animateIn)
	{
		if(uiAnimation == null)
		{
			Debug.LogError("No UIAnimation objects found");	
			return;
		}

		uiAnimation.SetActive(true);
		
		if(animateIn)
		{
			AnimateTransitionInner(null, uiAnimation);
		}
		else
		{
			AnimateTransitionInner(uiAnimation, null);
		}
	}
	
	UIAnimation SetupAnimation(string key)
	{
		UIAnimation uiAnimation	= null;
		bool found				= animations.TryGetValue(key, out uiAnimation);
		
		// Missing keys become null; the two-object AnimateTransition only logs an error when both
		// sides are null.
		return found ? uiAnimation : null;
	}
	
	public void AnimateTransition(string outKey, string inKey)
	{
		AnimateTransition(SetupAnimation(outKey), SetupAnimation(inKey));
	}
	
	public void AnimateTransition(UIAnimation outAnim, string inKey)
	{
		AnimateTransition(outAnim, SetupAnimation(inKey));
	}
	
	public void AnimateTransition(string outKey, UIAnimation inAnim)
	{
		AnimateTransition(SetupAnimation(outKey), inAnim);
	}
	
	public void AnimateTransition(UIAnimation outObject, UIAnimation inObject)
	{
		if(outObject == null && inObject == null)
		{
			Debug.LogError("No UIAnimation objects found");	
			return;
		}

		//prewarm the object for convience
		if(outObject != null)
		{
			outObject.SetActive(true);
		}

		if(inObject != null)
		{
			inObject.SetActive(true);
		}
		
		AnimateTransitionInner(outObject, inObject);
	}

	//is there no animation for this object?
	bool IsAnimationDoingNothing(UIAnimation anim)
	{
		return anim == null || anim.IsAnimationDoingNothing();
	}
	
	void AnimateTransitionInner(UIAnimation outObject, UIAnimation inObject)
	{
		if(anim.isPlaying)
		{	
			anim.Stop();
			// The running transition's number is recorded before the counter advances. E.g. the
			// first call raises the counter to 1 and its waiter captures 1; a second call while
			// playing adds 1 here and raises it to 2, so only the second waiter cleans up.
			cutShort.Add(transitions);
		}
		transitions++;
		
		anim.clip.ClearCurves();
		
		//init our animation events
		if(outObject != null && outObject.animEvent != null)
		{
			outObject.animEvent.OnInit();
			outObject.animEvent.OnExitStart();
		}
		
		if(inObject != null && inObject.animEvent != null)
		{
			inObject.animEvent.OnInit();
			inObject.animEvent.OnEnterStart();
		}




		
		//either set the animation curve for 1 or 2 phase animations.
		if(outObject != null)
		{
			// forceSinglePhase is set when the other side has no animation, giving this side the
			// whole clip; otherwise GetCurve places the outgoing curve in the first half and the
			// incoming one in the second.
			outObject.SetAnimationCurve(anim.clip,  false, IsAnimationDoingNothing(inObject));
		}
		
		if(inObject != null)
		{
			inObject.SetAnimationCurve(anim.clip,  true, IsAnimationDoingNothing(outObject));
		}


		//no animation? cleanup the objects instead.
		if(IsAnimationDoingNothing(outObject) && IsAnimationDoingNothing(inObject))
		{
			CleanupAnimation(outObject, inObject);
		}
		else
		{
			GUIMisc.interactable = false;
			UtilityFunctions.PauseAutoRotateState(true);
			
			anim.clip.EnsureQuaternionContinuity();
			
			anim.Play();
			
			StartCoroutine(OnAnimationComplete(outObject, inObject));
		}
	}
	
	void CleanupAnimation(UIAnimation outObject, UIAnimation inObject)
	{
		// Outgoing gets ExitEnd then Done and is hidden unless keepActive; incoming gets EnterEnd
		// then Done. Auto-rotate resumes before onAnimationComplete fires.
		if(outObject != null)
		{
			if(outObject.animEvent != null)
			{
				outObject.animEvent.OnExitEnd();	
				outObject.animEvent.OnDone();
			}
			
			if(!outObject.keepActive)
			{
				outObject.SetActive(false);
			}
		}
		
		if(inObject != null && inObject.animEvent != null)
		{
			inObject.animEvent.OnEnterEnd();
			inObject.animEvent.OnDone();
		}
		
		UtilityFunctions.PauseAutoRotateState(false);	
		
		if(onAnimationComplete != null)
		{
			onAnimationComplete.Invoke();	
		}
	}
	
	IEnumerator OnAnimationComplete(UIAnimation outObject, UIAnimation inObject)
	{
		int transition = transitions;
		
		// Polls each frame until the clip stops; a new transition restarts the clip, so an older
		// wait keeps going until that one also finishes, and one cut short then skips its cleanup.
		while(anim.isPlaying)
		{
			yield return null;	
		}
		
		GUIMisc.interactable = true;
		
		// Interaction is restored even for a cut-short wait; Remove both checks and clears that
		// transition's mark, so the set does not keep growing.
		if(!cutShort.Remove(transition))
		{
			CleanupAnimation(outObject, inObject);
		}
	}
	
#endregion
}
