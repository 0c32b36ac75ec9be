/*
 * Handles a tap only when its count equals the configured tapCount. It then stores the finger
 * data, invokes OnTap subscribers and passes message to Send.
 */
using UnityEngine;

[AddComponentMenu("FingerGestures/Toolbox/Tap")]
public class TBTap : TBComponent
{
    public event EventHandler<TBTap> OnTap;
    public int tapCount = 1;

    public Message message = new Message("OnTap");

    public bool RaiseTap( int fingerIndex, Vector2 fingerPos, int tapCount )
    {
        // For example, with tapCount 2 a single tap returns false, leaving the finger data
        // unchanged and sending nothing.
        if (tapCount != this.tapCount)
            return false;

        FingerIndex = fingerIndex;
        FingerPos = fingerPos;

        if (OnTap != null)
            OnTap(this);

        Send(message);

        return true;
    }

}
