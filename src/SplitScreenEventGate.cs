/*
 * Invokes a serialized UnityEvent only while a split-screen condition, chosen per instance, holds.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class SplitScreenEventGate<T> : MonoBehaviour where T : UnityEventBase
{
    [SerializeField]
    private bool gateClosedInSplitScreen;
    [SerializeField]
    protected T callback;

    /// <summary>
    /// Exclusive or: with the flag false the gate opens in split-screen, and with it true the gate
    /// opens outside split-screen.
    /// </summary>
    protected bool gateOpen => gateClosedInSplitScreen ^ ScreenAspectManager.IsSplitScreenMode(-1f);
}

public class BasicSplitScreenEventGate : SplitScreenEventGate<UnityEvent>
{
    public void OnEventTriggered()
    {
        if(gateOpen) callback.Invoke();
    }
}
