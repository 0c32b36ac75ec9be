/*
 * Tells the LineDrawer each frame whether drawing is allowed: the manager must be active and
 * unpaused, the pointer outside every off-limit rectangle and no notecard textbox in use. It flags
 * hasBeenModifiedSinceSave when UpdateLine returns true.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TelestraterManager : MonoBehaviour {
	[System.NonSerialized]
	public bool pause					= false;
	public bool isActive 				{ get; private set; }

	[SerializeField]
	private LineDrawer drawer;
	
	[System.NonSerialized]
	public bool hasBeenModifiedSinceSave = false;
	
	private Dictionary<string, Rect> offLimitRects = new Dictionary<string, Rect>();

	public void AddOffLimitZone(string key, Rect limitZone) {
		if (!offLimitRects.ContainsKey(key)) {
			offLimitRects.Add(key, limitZone);
		}
	}

	public void RemoveOffLimitZone(string key) {
		if (offLimitRects.ContainsKey(key)) {
			offLimitRects.Remove(key);
		}
	}
	
	public void UpdateOffLimitZone(string key, Rect newValue) {
		if (offLimitRects != null && offLimitRects.ContainsKey(key)) {
			offLimitRects[key] = newValue;
		}
	}

	/// <summary>
	/// Mouse y is flipped to a top-left origin to match the rects, so at screen height 1080 a y of
	/// 100 becomes 980. Points on an edge count as outside.
	/// </summary>
	public bool CheckOffLimitZones() {
		Vector2 mousePos = Input.mousePosition;
		mousePos.y = Screen.height - mousePos.y;
		Rect rect;
		foreach (KeyValuePair<string, Rect> kvp in offLimitRects) {
			rect = kvp.Value;
			if (mousePos.x > rect.x &&
				mousePos.x < rect.x + rect.width &&
				mousePos.y > rect.y &&
				mousePos.y < rect.y + rect.height) {
				return false;
			}
		}
		return true;
	}
	public void SetActive (bool active) {
		isActive = active;
		if (active) {
		} else {
			drawer.Deactivate();
		}
	}

	void Update () {
		if (isActive) {
			if (drawer.UpdateLine(CheckOffLimitZones() && !pause && !MonoBehaviourSingleton<NotecardManager>.instance.InteractingWithTextbox())) {
				// The first time a line changes while this has no children, VectorCanvas is moved
				// under it.
				hasBeenModifiedSinceSave = true;
				if (transform.childCount == 0) {
					GameObject vectorCanvas = GameObject.Find("VectorCanvas");
					if (vectorCanvas != null) {
						vectorCanvas.transform.parent = transform;
					}
				}
			}
		}
	}
}
