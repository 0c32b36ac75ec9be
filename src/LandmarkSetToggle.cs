using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a subview's link toggle and runs callback (the subview's onSelect) when it turns on.
/// </summary>
public class LandmarkSetToggle : MonoBehaviour
{
    public Action callback;

    void Awake()
    {
        GetComponent<ToggleBase>().onValueChanged.AddListener(delegate(bool isOn) {
            if (isOn && callback != null) callback();
        });
    }
}
