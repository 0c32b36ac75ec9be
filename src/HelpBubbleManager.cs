using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Help bubbles over the GUI, shown and hidden by named group (such as "ViewGroup", the viewer's
/// tips). A bubble is a copy of the bubble prefab under this object with its caption (a string
/// key), placed at its linked object plus delta on its left or right edge, its "Line" child
/// drawn along lineVector. An extra is an object of the scene shown with its group beside its
/// linked object (phoneDelta on phones).
/// </summary>
public class HelpBubbleManager : MonoBehaviourSingleton<HelpBubbleManager>
{
    [System.Serializable]
    public class HelpBubbleGroup
    {
        public string name;
        public List<HelpBubbleData> bubbles;
        public List<ExtraBubbleData> extras;
    }

    [SerializeField] private List<HelpBubbleGroup> groups;
    [SerializeField] private GameObject bubblePrefab;

    private readonly Dictionary<string, List<GameObject>> shownBubbles = new Dictionary<string, List<GameObject>>();

    public void SetHelpBubbleGroupWithName(string groupName, bool state)
    {
        HelpBubbleGroup group = groups.Find(g => g.name == groupName);
        List<GameObject> shown;
        if (shownBubbles.TryGetValue(groupName, out shown))
        {
            foreach (GameObject bubble in shown) Destroy(bubble);
            shownBubbles.Remove(groupName);
        }

        foreach (ExtraBubbleData extra in group.extras)
        {
            extra.obj.SetActive(state);
            Place(extra.obj.transform as RectTransform, extra.linkedObject, DeviceManager.isPhoneVersion ? extra.phoneDelta : extra.delta);
        }
        if (!state) return;

        shown = new List<GameObject>();
        foreach (HelpBubbleData data in group.bubbles)
        {
            RectTransform bubble = Instantiate(bubblePrefab).transform as RectTransform;
            bubble.SetParent(transform, false);
            bubble.GetComponentInChildren<Text>().text = Localizer.Get(data.caption);
            bubble.pivot = new Vector2(data.leftEdge ? 0f : 1f, 0.5f);
            Place(bubble, data.linkedObject, data.delta);

            RectTransform line = bubble.Find("Line") as RectTransform;
            line.sizeDelta = new Vector2(data.lineVector.magnitude, line.sizeDelta.y);
            line.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(data.lineVector.y, data.lineVector.x) * Mathf.Rad2Deg);
            shown.Add(bubble.gameObject);
        }
        shownBubbles[groupName] = shown;
    }

    private void Place(RectTransform target, RectTransform linkedObject, Vector2 delta)
    {
        target.position = linkedObject.position;
        target.anchoredPosition += delta;
    }
}
