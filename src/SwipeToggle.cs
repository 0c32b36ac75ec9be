/*
 * Lets a toggle be flipped by a fast and long enough swipe that starts inside one of its container
 * rects. Each instance sets which swipe direction turns it on. The component listens for swipe
 * events only while it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwipeToggle : ToggleOverride
{
    private const float distanceGate = 150;

	[SerializeField]
	private bool swipeLeftTogglesOn;
    [SerializeField]
    private RectTransform[] swipeContainers;

    protected override void Awake()
    {
        base.Awake();
        // With no containers set, the toggle's own rect is the only swipe area.
        if(swipeContainers.Length == 0)
        {
            swipeContainers = new RectTransform[] { transform as RectTransform };
        }
    }

	protected override void OnEnable ()
	{
		base.OnEnable ();
		FingerGestures.OnSwipe += OnSwipe;
	}

	protected override void OnDisable()
	{
		base.OnDisable ();
		FingerGestures.OnSwipe -= OnSwipe;
	}

    private bool ContainsScreenPoint(Vector2 startPos)
    {
        for(int i = 0; i < swipeContainers.Length; ++i)
        {
            if (swipeContainers[i] != null && swipeContainers[i].gameObject.activeInHierarchy && RectTransformUtility.RectangleContainsScreenPoint(swipeContainers[i], startPos))
            {
                return true;
            }
        }
        return false;
    }
    private static bool SwipePassesGate(Vector2 startPos, float velocity)
    {
		// For example, at scale 2 the swipe must cover at least 300 units and reach a velocity of
		// 2000.
		return velocity >= 2000 && AssetViewerManager.GetSwipeDistance (startPos) >= distanceGate * ScaleFactor.scale;
    }

	public void OnSwipe(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
	{
		if(GUIMisc.interactable && !MonoBehaviourSingleton<NotecardManager>.instance.isActive)
		{
			// Only a swipe toward the other state counts. With swipeLeftTogglesOn set, a left
			// swipe turns the toggle on and a right swipe turns it off; with it unset, the two
			// directions swap roles.
			if((direction == FingerGestures.SwipeDirection.Left && swipeLeftTogglesOn != isOn)
			   || (direction == FingerGestures.SwipeDirection.Right && swipeLeftTogglesOn == isOn))
			{
				if(ContainsScreenPoint(startPos) && SwipePassesGate(startPos, velocity))
				{
					isOn = !isOn;
				}
			}
		}
	}
}
