/*
 * Builds a vertical list of section toggles for one system and keeps it in step with the current
 * section. PopulateWithSections copies the system's label and icon to the header and creates one
 * toggle per section header, numbered from the system's first section ID; turning one on passes
 * its ID to the callback and closes the home screen bar. SetSection maps a section ID back to a
 * child and scrolls it into view, and Clear destroys the toggles.
 */
using AssetList;
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroupOverride))]
[ExecuteInEditMode]
public class SectionsPopulator : MonoBehaviourSingleton<SectionsPopulator>
{
    [SerializeField] Button headerBtn;
    [SerializeField] GameObject togglePrefab;
    [SerializeField] float toggleHeight;
    [SerializeField] float toggleDelta;

    [SerializeField] RectTransform content;

    public bool isPopulated { get; set; }
    /// <summary>
    /// First section ID of the populated system; SetSection subtracts it to get a child index.
    /// </summary>
    int startSectionID;

    public void PopulateWithSections(GameObject system, int systemID, Action<int> callback)
    {
        ToggleGroupOverride tgo = GetComponent<ToggleGroupOverride>();

        headerBtn.GetComponentInChildren<Text>().text = system.GetComponentInChildren<Text>().text;
        headerBtn.GetComponentInChildren<Image>().sprite = system.GetComponentInChildren<Image>().sprite;

        RectTransform toggleRT;
        ToggleBase t;

        List<Header> headers = DataLoader.instance.GetSectionHeadersForSystem(systemID);
        startSectionID = DataLoader.instance.GetSectionMap(systemID);
        int sectionID = startSectionID;
        for (int i = 0; i < headers.Count; ++i)
        {
            t = Instantiate(togglePrefab).GetComponent<ToggleBase>();
            t.group = tgo;
            t.GetComponentInChildren<Text>().text = headers[i].name;

            if (i == 0)
                t.isOn = true;

            // Post-increment gives this toggle the current ID and a per-iteration copy for the
            // closure to capture.
            int secIDToUse = sectionID++;
            t.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    callback(secIDToUse);
                    SplitScreenManager.CloseHomeScreenBar();
                }
            });

            t.transform.SetParent(content, false);
            toggleRT = t.transform as RectTransform;
            toggleRT.anchorMin = new Vector2(0, toggleRT.anchorMin.y); // need to stretch
            toggleRT.anchorMax = new Vector2(1, toggleRT.anchorMax.y); // need to stretch
            toggleRT.sizeDelta = new Vector2(0, toggleRT.sizeDelta.y);
            toggleRT.anchoredPosition = new Vector2(0, toggleRT.anchoredPosition.y);
            // Example: toggleHeight 40 and toggleDelta 10 place toggle 2 at a top inset of 100.
            toggleRT.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, i * (toggleHeight + toggleDelta), toggleHeight);
        }

        // The trailing gap is left out: 3 toggles give a height of 3 * 50 - 10 = 140.
        content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, headers.Count * (toggleHeight + toggleDelta) - toggleDelta);
        isPopulated = true;
    }

    public bool SetSection(int index)
    {
        // Example: start ID 20 and ID 22 select child 2; IDs outside the children return false.
        index -= startSectionID;
        if (index < 0 || index >= content.childCount)
            return false;

        var tRT = content.GetChild(index) as RectTransform;
        tRT.GetComponent<ToggleBase>().SetNoCallback(true);

        // Scrolls up when the toggle's top is above the visible area, or down when its bottom
        // falls below the parent's height.
        if (-tRT.anchoredPosition.y < content.anchoredPosition.y)
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, -tRT.anchoredPosition.y);
        float tRelHeight = -tRT.anchoredPosition.y + tRT.rect.height;
        if (tRelHeight > content.anchoredPosition.y + (((RectTransform)content.parent).rect.height))
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, tRelHeight - (((RectTransform)content.parent).rect.height));

        return true;
    }

    /// <summary>
    /// Resets the x position and removes the toggles.
    /// </summary>
    public void SetInactive()
    {
        (transform as RectTransform).anchoredPosition = new Vector2(0f, (transform as RectTransform).anchoredPosition.y);
        Clear();
    }

    public void Clear()
    {
        for (int i = content.childCount - 1; i >= 0; --i) // need to remove in reverse order
            GameObject.Destroy(content.GetChild(i).gameObject);
        isPopulated = false;
    }
}
