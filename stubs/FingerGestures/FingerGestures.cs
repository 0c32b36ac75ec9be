// Stand-in for the FingerGestures plugin: a small gesture detector over the engine stand-in's Input.
// The first touch (or the left mouse button) is followed from press to release: moving past
// dragThreshold pixels begins a drag, releasing ends it, and a release at least minSwipeDistance
// pixels from the start is a swipe in the dominant direction, with its speed in pixels per second.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public enum SwipeDirection { Right, Left, Up, Down }

    public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);
    public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
    public delegate void DragEndEventHandler(Vector2 fingerPos);

    public static event SwipeEventHandler OnSwipe;
    public static event DragBeginEventHandler OnDragBegin;
    public static event DragEndEventHandler OnDragEnd;

    // A fresh start of the player: no script is listening yet.
    internal static void Reset() { OnSwipe = null; OnDragBegin = null; OnDragEnd = null; }

    public float dragThreshold = 5f;
    public float minSwipeDistance = 50f;

    private bool down, dragging;
    private Vector2 startPos;
    private float startTime;

    void Update()
    {
        bool touch = Input.touchCount > 0;
        Vector2 pos = touch ? Input.touches[0].position : (Vector2)Input.mousePosition;
        bool pressed = touch ? Input.touches[0].phase != TouchPhase.Ended && Input.touches[0].phase != TouchPhase.Canceled : Input.GetMouseButton(0);
        bool released = touch ? !pressed : Input.GetMouseButtonUp(0);

        if (!down && pressed)
        {
            down = true;
            dragging = false;
            startPos = pos;
            startTime = Time.time;
            return;
        }
        if (!down) return;

        if (!dragging && (pos - startPos).magnitude > dragThreshold)
        {
            dragging = true;
            if (OnDragBegin != null) OnDragBegin(pos, startPos);
        }
        if (released || !pressed)
        {
            down = false;
            Vector2 move = pos - startPos;
            float duration = Mathf.Max(Time.time - startTime, 0.0001f);
            if (move.magnitude >= minSwipeDistance && OnSwipe != null)
            {
                SwipeDirection dir = Mathf.Abs(move.x) >= Mathf.Abs(move.y)
                    ? (move.x > 0 ? SwipeDirection.Right : SwipeDirection.Left)
                    : (move.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
                OnSwipe(startPos, dir, move.magnitude / duration);
            }
            if (dragging)
            {
                dragging = false;
                if (OnDragEnd != null) OnDragEnd(pos);
            }
        }
    }
}
