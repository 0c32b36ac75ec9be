// Stand-in for the FingerGestures plugin: a small gesture detector over the engine stand-in's Input.
// The first touch (or, with no touch, the left mouse button, which Input also moves with the first
// touch, so a touch counts once) is followed from press to release: moving past
// dragThreshold pixels begins a drag, releasing ends it, and a release at least minSwipeDistance
// pixels from the start is a swipe in the dominant direction, with its speed in pixels per second.
// It also drives the toolbox components (TBComponent) on the object under the finger, found by a
// ray from the main camera at the press: a press held still for longPressDuration seconds raises
// RaiseLongPress; a release within dragThreshold that was no long press raises RaiseTap, with the
// taps counted while each begins within maxTapInterval seconds of the last; a drag sends that
// object the "OnDragBegin" and "OnDragEnd" messages.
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
    public float longPressDuration = 1f;
    public float maxTapInterval = 0.3f;

    private bool down, dragging, longPressed;
    private Vector2 startPos;
    private float startTime, lastTapTime = float.NegativeInfinity;
    private int tapCount;
    private GameObject target;

    static GameObject PickObject(Vector2 pos)
    {
        RaycastHit hit;
        return Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(pos), out hit) ? hit.collider.gameObject : null;
    }

    // Calls a toolbox method (the toolbox scripts are the project's) on each TBComponent of the target.
    void Raise(string method, params object[] args)
    {
        if (target != null)
            foreach (TBComponent c in target.GetComponents<TBComponent>()) Engine.Call(c, method, args);
    }

    void Update()
    {
        bool touch = Input.touchCount > 0;
        Vector2 pos = touch ? Input.touches[0].position : (Vector2)Input.mousePosition;
        bool pressed = touch ? Input.touches[0].phase != TouchPhase.Ended && Input.touches[0].phase != TouchPhase.Canceled : Input.GetMouseButton(0);
        bool released = touch ? !pressed : Input.GetMouseButtonUp(0);

        if (!down && pressed)
        {
            down = true;
            dragging = longPressed = false;
            startPos = pos;
            startTime = Time.time;
            target = PickObject(pos);
            return;
        }
        if (!down) return;

        if (!dragging && (pos - startPos).magnitude > dragThreshold)
        {
            dragging = true;
            if (OnDragBegin != null) OnDragBegin(pos, startPos);
            Engine.Send(target, "OnDragBegin");
        }
        if (pressed && !dragging && !longPressed && Time.time - startTime >= longPressDuration)
        {
            longPressed = true;
            Raise("RaiseLongPress", 0, pos);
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
                Engine.Send(target, "OnDragEnd");
            }
            else if (!longPressed)
            {
                tapCount = startTime - lastTapTime <= maxTapInterval ? tapCount + 1 : 1;
                lastTapTime = Time.time;
                Raise("RaiseTap", 0, pos, tapCount);
            }
        }
    }
}
