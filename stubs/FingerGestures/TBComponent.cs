// Stand-in for the FingerGestures plugin's toolbox base: the finger data of the last gesture and a
// message sent to a target object (this object when none is set), as Unity's SendMessage does.
using UnityEngine;

public abstract class TBComponent : MonoBehaviour
{
    public delegate void EventHandler<T>(T sender) where T : TBComponent;

    [System.Serializable]
    public class Message
    {
        public bool enabled = true;
        public string methodName;
        public GameObject target;

        public Message() { }
        public Message(string methodName) { this.methodName = methodName; }
    }

    public int FingerIndex { get; protected set; }
    public Vector2 FingerPos { get; protected set; }

    protected bool Send(Message msg)
    {
        if (!enabled || !msg.enabled) return false;
        Engine.Send(msg.target != null ? msg.target : gameObject, msg.methodName, this);
        return true;
    }
}
