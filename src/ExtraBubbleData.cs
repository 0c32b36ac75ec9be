/*
 * Serializable record pairing a UI RectTransform with two Vector2 offsets and a GameObject.
 */
using UnityEngine;

[System.Serializable]
public class ExtraBubbleData {
    public RectTransform linkedObject;
    public Vector2 delta; 
    public Vector2 phoneDelta;
    public GameObject obj;

}
