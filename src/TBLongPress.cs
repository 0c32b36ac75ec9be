/*
 * Stores the finger index and position, then invokes any OnLongPress subscribers and passes
 * message to Send.
 */
using UnityEngine;

[AddComponentMenu("FingerGestures/Toolbox/LongPress")]
public class TBLongPress : TBComponent
{
    public event EventHandler<TBLongPress> OnLongPress;

    public Message message = new Message("OnLongPress");

    public bool RaiseLongPress( int fingerIndex, Vector2 fingerPos )
    {
        FingerIndex = fingerIndex;
        FingerPos = fingerPos;

        // With no subscribers, the event call is skipped.
        if (OnLongPress != null)
            OnLongPress(this);

        Send(message);

        // Always reports success.
        return true;
    }
}
