/*
 * Builds the systems menu once: one toggle per system reported by DataLoader, each with the sprite
 * matched by system ID and the label from names at the same index. The component then removes
 * itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroupOverride))]
public class SystemsPopulator : MonoBehaviour {
	[System.Serializable]
	public struct SpriteSet {
		public string id;
		public Sprite sprite;
	}

	[SerializeField]
	private GameObject togglePrefab = null;

	[SerializeField]
	private float toggleHeight = 0f;

	public SpriteSet[] toggleSprites = null;

	public static List<string> names = new List<string>();

	private void Awake() {
		// ToDictionary throws on duplicate ids, and the lookup below throws if a system ID has no
		// sprite.
		Dictionary<string, SpriteSet> toggleSpriteSet = toggleSprites.ToDictionary(s => s.id);
		ToggleGroupOverride tgo = GetComponent<ToggleGroupOverride>();
		RectTransform rt;
		ColorAndSpriteToggle toggle;
		for (int i = 0; i < Singleton<DataLoader>.instance.systemCount; i++) {
			toggle = Instantiate(togglePrefab).GetComponent<ColorAndSpriteToggle>();
			toggle.group = tgo;
			toggle.GetComponentInChildren<Image>().sprite = toggleSpriteSet[Singleton<DataLoader>.instance.GetSystemIDByIndex(i)].sprite;
			toggle.GetComponentInChildren<Text>().text = names[i];
			if (i == 0) {
				toggle.isOn = true;
			}
			toggle.transform.SetParent(transform, false);

			rt = toggle.transform as RectTransform; //Hate geting autolayout to work, so have to instead set up the correct anchors and sizes through script
			rt.anchorMin = new Vector2(0, rt.anchorMin.y);
			rt.anchorMax = new Vector2(1, rt.anchorMax.y);
			rt.sizeDelta = new Vector2(0, rt.sizeDelta.y);
			rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);
			// Toggles stack from the top. With toggleHeight 40, index 2 is inset 80 and 40 tall,
			// and the container is then sized to count × height.
			rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, toggleHeight * i, toggleHeight);
		}
		
		(transform as RectTransform).SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, Singleton<DataLoader>.instance.systemCount * toggleHeight);
		Destroy(this);
	}
}
