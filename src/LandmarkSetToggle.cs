using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs callback when the link toggle it sits on turns on.
/// </summary>
public class LandmarkSetToggle : MonoBehaviour
{
    public Action callback;

    void Start()
    {
        GetComponent<ToggleBase>().onValueChanged.AddListener(isOn =>
        {
            if (isOn && callback != null)
            {
                callback();
            }
        });
    }
}
