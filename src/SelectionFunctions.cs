/*
 * Keeps the scene's current selection. Picked objects are highlighted by overwriting their
 * material colour and texture, and are restored from the materials' _OrigColor and _OrigTex
 * properties. The choice is mirrored into TimelineManagerFunctions.selectionHash as 1 for selected
 * and 0 for deselected IDs. selectedObjects holds every highlighted entry, including the children
 * a parent selection expands into, while lastSelectedObject is the one reported to listeners.
 * Clicks enter through SelectEvent, and SelectParent and the ID methods serve other callers; they
 * report through SetLastSelectedObject, which fires the UnityEvents only when the reported object
 * changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

[Serializable]
public class SelectionFunctions : MonoBehaviourSingleton<SelectionFunctions>
{
    /// <summary>
    /// When true, SelectEvent treats a highlighted hit as unselected and selects it again instead
    /// of deselecting it.
    /// </summary>
    [NonSerialized] public bool selectionOverride = false;

    // Need to track the selected types
    public List<GameObject> selectedObjects { get; private set; }
    /// <summary>
    /// Backing field for multiSelectOn; the click paths read it directly, so only setting the
    /// property sends an analytics event.
    /// </summary>
    private bool m_MultiSelectOn = false;

    public GameObject lastSelectedObject { get; private set; }
    /// <summary>
    /// Each assignment sends an analytics event, even when the value does not change.
    /// </summary>
    public bool multiSelectOn
    {
        get { return m_MultiSelectOn; }
        set
        {
            if (value)
                AnalyticsWrapper.SendToolUseEvent("Multi Select On");
            else
                AnalyticsWrapper.SendToolUseEvent("Multi Select Off");

            m_MultiSelectOn = value;
        }
    }
    /// <summary>
    /// Last value passed to onSelectOrDeselect, so that event fires only when the selection goes
    /// from empty to non-empty or back.
    /// </summary>
    private bool lastSelectOrDeselectEvent = false;

    /** There are three event types.
    * -SelectWithID: calls the Select
    * -SelectWithObj: calls the Delete, Learn, Group, Quiz Button functions
    * -SelectOrDeselect: calls the moveable script for LearnMode
    */
    [Serializable]
    public class SelectionIDEvent : UnityEngine.Events.UnityEvent<string>
    { }
    [Serializable]
    public class SelectionObjEvent : UnityEngine.Events.UnityEvent<GameObject>
    { }
    [Serializable]
    public class SelectOrDeselectEvent : UnityEngine.Events.UnityEvent<bool>
    { }
    public SelectionIDEvent onSelectWithID;
    public SelectionObjEvent onSelectWithObj;
    public SelectOrDeselectEvent onSelectOrDeselect;

    /// <summary>
    /// Replaced in Awake, so the white initial value only applies before Awake runs.
    /// </summary>
    private Color emissiveHighlightColor = new Color(1f, 1f, 1f, 1f);


    protected override void Awake()
    {
        base.Awake();

        emissiveHighlightColor = new Color(96f / 255f, 246f / 255f, 255f / 255f, 1f);

        selectedObjects = new List<GameObject>();
    }

    public void SelectObject(GameObject gameObj, bool sendEvents, string id = null)
    {
        // The object is listed even when it has no Renderer; its children are then listed by
        // HighlightChildren as well.
        selectedObjects.Add(gameObj);

        // Checks for model
        if (gameObj.GetComponent<Renderer>())
        {
            float old_alpha;
            foreach (Material thisMaterial in gameObj.GetComponent<Renderer>().materials)
            {
                // Alpha is read before SetColor, which overwrites it with the highlight colour's
                // alpha of 1, and is then handed to ModifySingleColor.
                old_alpha = thisMaterial.color.a;
                thisMaterial.SetColor("_Color", emissiveHighlightColor);
                thisMaterial.SetTexture("_MainTex", null);
                thisMaterial.ModifySingleColor(3, old_alpha);
            }

            SetLastSelectedObject(gameObj, sendEvents, id);
        } else
        {
            HighlightChildren(gameObj.transform);

            SetLastSelectedObject(gameObj, sendEvents, id);
        }
    }

    /// <summary>
    /// Re-sends the events for the current lastSelectedObject, taking the ID from the object itself
    /// because the id is null.
    /// </summary>
    public void InvokeSelectCallbacksWithLastObj()
    {
        InvokeCallbacks(null);
    }

    private void InvokeCallbacks(string id)
    {
        // The != comparison binds before ^, so this fires only on a change: with the flag false
        // and an object now set, false ^ true invokes with true, while a second selection gives
        // true ^ true and stays silent.
        if (onSelectOrDeselect != null && (lastSelectOrDeselectEvent ^ lastSelectedObject != null))
        {
            onSelectOrDeselect.Invoke(lastSelectedObject != null);
            lastSelectOrDeselectEvent = lastSelectedObject != null;
        }
        // Unlike the other two events, this one is invoked without a null check and also receives
        // null on deselection.
        onSelectWithObj.Invoke(lastSelectedObject);
        if (onSelectWithID != null)
        {
            // Deselection paths pass string.Empty rather than null so that they skip this branch,
            // which reads the ID from lastSelectedObject.
            if (id == null)
            {
                onSelectWithID.Invoke(lastSelectedObject.GetID());
            }
            else
            {
                onSelectWithID.Invoke(id);
            }
        }
    }

    private void SetLastSelectedObject(GameObject obj, bool sendEvents, string id = null)
    {
        // Setting the same object again changes nothing and sends no events, which SelectEvent
        // relies on when it calls SelectObject right after setting hitParent.
        if(obj != lastSelectedObject)
        {
            lastSelectedObject = obj;

            if (sendEvents)
                InvokeCallbacks(id);
        }
    }

    public void SelectObjectByID(string IDValue, bool sendEvents)
    {
        // An object named Saved Views is looked up but never selected.
        GameObject modelParent = MonoBehaviourSingleton<SystemLoader>.instance.activeStructures[IDValue];
        if (modelParent.name == "Saved Views")
        {
        } else
        {
            GameObject objDuplicate = null;
            // An enabled duplicate takes the original's place, while IDValue is still passed on so
            // the ID event reports the requested ID.
            if (MonoBehaviourSingleton<SystemLoader>.instance.TryGetDuplicate(IDValue, out objDuplicate) && objDuplicate.transform.GetComponent<Renderer>().enabled)
            {
                modelParent = objDuplicate;
            }
            SelectObject(modelParent, sendEvents, IDValue);
        }
    }

    public void HighlightChildren(Transform obj)
    {
        if (obj.childCount == 0)
            return;

        // Each child is added to selectedObjects after its own children, so deeper entries come
        // before their parents in the list.
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            Transform child = obj.transform.GetChild(i);
            GameObject objDuplicate = null;
            if (MonoBehaviourSingleton<SystemLoader>.instance.TryGetDuplicate(child.gameObject.GetID(), out objDuplicate) && objDuplicate.transform.GetComponent<Renderer>().enabled)
            {
                child = objDuplicate.transform;
            }

            if (child.GetComponent<Renderer>())
            {
                float old_alpha;
                foreach (Material thisMaterial in child.GetComponent<Renderer>().materials)
                {
                    old_alpha = thisMaterial.color.a;
                    thisMaterial.SetColor("_Color", emissiveHighlightColor);
                    thisMaterial.SetTexture("_MainTex", null);
                    thisMaterial.ModifySingleColor(3, old_alpha);
                }

            } else
            {
                HighlightChildren(child);
            }
            selectedObjects.Add(child.gameObject);

        }
    }

    /// <summary>
    /// Restores descendants' original colour and texture and clears their timeline hash entries.
    /// A child that HighlightChildren replaced by its enabled duplicate is restored through that
    /// duplicate, which is also taken out of selectedObjects; callers remove the other entries.
    /// </summary>
    public void DeselectChildren(Transform obj)
    {
        if (obj.childCount == 0)
            return;

        foreach (Transform child in obj.transform)
        {
            Transform part = child;
            GameObject objDuplicate = null;
            if (MonoBehaviourSingleton<SystemLoader>.instance.TryGetDuplicate(child.gameObject.GetID(), out objDuplicate) && objDuplicate.transform.GetComponent<Renderer>().enabled)
            {
                part = objDuplicate.transform;
                selectedObjects.RemoveAll(o => o == objDuplicate);
            }

            if (part.GetComponent<Renderer>())
            {
                float old_alpha;
                foreach (Material thisMaterial in part.GetComponent<Renderer>().materials)
                {
                    old_alpha = thisMaterial.color.a;
                    thisMaterial.SetColor("_Color", thisMaterial.GetColor("_OrigColor"));
                    thisMaterial.SetTexture("_MainTex", thisMaterial.GetTexture("_OrigTex"));
                    thisMaterial.ModifySingleColor(3, old_alpha);
                }
            } else
            {
                DeselectChildren(part);
            }
            // The hash key is the original child's ID even when its duplicate was the part
            // restored, matching the keys AddChildrenToHash writes.
            TimelineManagerFunctions.instance.selectionHash[child.gameObject.GetID()] = 0;
        }
    }

    public void DeselectAll()
    {
        DeselectAll(false, true);
    }

    /// <summary>
    /// Only entries with a Renderer need restoring, because a parent without one was expanded into
    /// its children, which are listed too.
    /// </summary>
    public void DeselectAll(bool sendEvents, bool setLastEventState = false)
    {
        if (selectedObjects.Count > 0)
        {
            float old_alpha;

            GameObject obj;
            for (int i = 0; i < selectedObjects.Count; i++)
            {
                obj = selectedObjects[i];

                if (obj.GetComponent<Renderer>())
                {
                    foreach (Material thisMaterial in obj.GetComponent<Renderer>().materials)
                    {
                        old_alpha = thisMaterial.color.a;
                        thisMaterial.SetColor("_Color", thisMaterial.GetColor("_OrigColor"));
                        thisMaterial.SetTexture("_MainTex", thisMaterial.GetTexture("_OrigTex"));
                        thisMaterial.ModifySingleColor(3, old_alpha);
                    }
                }
            }

            selectedObjects.Clear();
            // With events off and setLastEventState true, the flag is reset below so the next
            // selection fires onSelectOrDeselect(true) again.
            SetLastSelectedObject(null, sendEvents, string.Empty);
            if (!sendEvents && setLastEventState)
                lastSelectOrDeselectEvent = false;
        }
        // The hash is cleared even when nothing was selected.
        TimelineManagerFunctions.instance.selectionHash.Clear();
    }

    public void DeselectObject(Transform obj, bool sendEvents)
    {
        if (obj.GetComponent<Renderer>())
        {
            foreach (Material thisMaterial in obj.GetComponent<Renderer>().materials)
            {
                float old_alpha = thisMaterial.color.a;
                thisMaterial.SetColor("_Color", thisMaterial.GetColor("_OrigColor"));
                thisMaterial.SetTexture("_MainTex", thisMaterial.GetTexture("_OrigTex"));
                thisMaterial.ModifySingleColor(3, old_alpha);
            }

        }
        else
        {
            DeselectChildren(obj);
        }

        // Removes chosen object from array
        GameObject selectedObject;
        for (int i = 0; i < selectedObjects.Count; i++)
        {
            selectedObject = selectedObjects[i];
            // Stepping i back after RemoveAt keeps the loop on the element that moved into slot i.
            if (selectedObject == obj.gameObject || selectedObject.transform.IsAncestor(obj))
            {
                selectedObjects.RemoveAt(i);
                i--;
            }
        }

        TimelineManagerFunctions.instance.selectionHash[obj.gameObject.GetID()] = 0;

        // Picks the last remaining entry with a Renderer as the new reported object. For A, B, C
        // where only B has one, index starts at 3, C is read twice, then index 1 gives B and the
        // loop stops. A scan that ends at index 0 without a Renderer is caught by the check below,
        // which reports null.
        int index = selectedObjects.Count;
        if (index >= 1)
        {
            GameObject lastRender = selectedObjects[index - 1];

            while (!lastRender.GetComponent<Renderer>() && index >= 1)
            {
                index--;
                lastRender = selectedObjects[index];
            }
            SetLastSelectedObject(lastRender, sendEvents);
        }
        if (selectedObjects.Count == 0 || lastSelectedObject.GetComponent<Renderer>() == null)
        {
            SetLastSelectedObject(null, sendEvents, string.Empty);
        }
    }

    public void DeselectObjectByID(string IDValue, bool sendEvents)
    {
        // The reported object is only recomputed when something was removed, while materials and
        // the hash entry are reset either way.
        bool removed = false;

        float old_alpha;
        GameObject target = MonoBehaviourSingleton<SystemLoader>.instance.activeStructures[IDValue];
        GameObject objDuplicate = null;
        // The enabled duplicate is restored and removed instead of the original, but the hash
        // entry stays keyed by IDValue.
        if (MonoBehaviourSingleton<SystemLoader>.instance.TryGetDuplicate(IDValue, out objDuplicate) && objDuplicate.transform.GetComponent<Renderer>().enabled)
        {
            target = objDuplicate;
        }
        if (target.GetComponent<Renderer>())
        {
            foreach (Material thisMaterial in target.GetComponent<Renderer>().materials)
            {
                old_alpha = thisMaterial.color.a;
                thisMaterial.SetColor("_Color", thisMaterial.GetColor("_OrigColor"));
                thisMaterial.SetTexture("_MainTex", thisMaterial.GetTexture("_OrigTex"));
                thisMaterial.ModifySingleColor(3, old_alpha);
            }

        }
        else
        {
            DeselectChildren(target.transform);
        }

        for (int i = 0; i < selectedObjects.Count; i++)
        {
            GameObject selectedObject = selectedObjects[i];
            if (selectedObject == target || selectedObject.transform.IsAncestor(target.transform))
            {
                selectedObjects.RemoveAt(i);
                i--;
                removed = true;
            }
        }

        TimelineManagerFunctions.instance.selectionHash[IDValue] = 0;

        if (removed)
        {
            int index = selectedObjects.Count;
            if (index >= 1)
            {
                GameObject lastRender = selectedObjects[index - 1];

                while (!lastRender.GetComponent<Renderer>() && index >= 1)
                {
                    index--;
                    lastRender = selectedObjects[index];
                }
                SetLastSelectedObject(lastRender, sendEvents);
            }

            if (selectedObjects.Count == 0 || lastSelectedObject.GetComponent<Renderer>() == null)
            {
                SetLastSelectedObject(null, sendEvents, string.Empty);
            }
        }
    }

    public void SelectParent(Transform obj, bool sendEvents)
    {
        bool alreadySelected = false;
        for (int i = 0; i < selectedObjects.Count; i++)
        {
            if (selectedObjects[i] == obj.gameObject)
            {
                alreadySelected = true;
            }
        }
        // A click on a selected parent deselects it, unless the camera is animating or the click
        // is a double-click, in which case it is selected again.
        if (alreadySelected && MonoBehaviourSingleton<CameraFunctions>.instance.animating == false && MonoBehaviourSingleton<Main_VB>.instance.dblClick == false)
        {
            DeselectObject(obj, sendEvents);
        }
        else
        {
            if (!MonoBehaviourSingleton<Main_VB>.instance.dblClick)
            {
                if (!m_MultiSelectOn)
                {
                    // setLastEventState false leaves lastSelectOrDeselectEvent as it was, so
                    // swapping one selection for another does not fire onSelectOrDeselect(true)
                    // again.
                    DeselectAll(false, false);
                    TimelineManagerFunctions.instance.selectionHash.Clear();
                }
            }
            selectedObjects.Add(obj.gameObject);
            string objectID = obj.gameObject.GetID();
            TimelineManagerFunctions.instance.selectionHash[objectID] = 1;

            // Every descendant is marked 1 from the original hierarchy, while HighlightChildren
            // may highlight enabled duplicates in their place.
            AddChildrenToHash(obj);
            HighlightChildren(obj);
            SetLastSelectedObject(obj.gameObject, sendEvents, objectID);
        }
    }

    private void AddChildrenToHash(Transform obj)
    {
        foreach (Transform child in obj)
        {
            TimelineManagerFunctions.instance.selectionHash[child.gameObject.GetID()] = 1;
            if (child.childCount != 0)
            {
                AddChildrenToHash(child);
            }
        }
    }

    public void SelectEvent()
    {
        // Ignores touch input flagged by GUIMisc.CheckTouch, drags in the asset viewer and
        // gestures with two or more touches.
        if (GUIMisc.CheckTouch() || MonoBehaviourSingleton<AssetViewerManager>.instance.isDragging || MonoBehaviourSingleton<MobileControlFunctions>.instance.totalTouches >= 2)
            return;

        GameObject hitParent;
        GameObject gameObj = null;
        // gameObj stays null when the current key has no entry in colorManager, which is then
        // handled as a click on empty space.
        SystemLoader.instance.colorManager.TryGetValue(MonoBehaviourSingleton<KeyboardMouseFunctions>.instance.currentKey, out gameObj);
        hitParent = gameObj;
        if (gameObj != null)
        {
            string hitName = hitParent.transform.name;
            // Each leading caret in the hit's name moves the selection one parent up, stopping at
            // the root: a hit named ^^Rib selects its grandparent.
            int charIndex = 0;
            while (hitName.IndexOf("^") == 0)
            {
                hitName = hitName.Substring(1);
                charIndex++;
            }

            while (charIndex > 0 && hitParent.transform.parent != null)
            {
                hitParent = hitParent.transform.parent.gameObject;
                charIndex--;
            }
        }

        if (!MonoBehaviourSingleton<Main_VB>.instance.mouseClickOverGUI)
        {
            if (gameObj != null)
            {
                if (gameObj.GetComponent<Renderer>())
                {
                    // Alpha is forced to 1 on both colours so only the colour channels decide
                    // whether the hit is currently highlighted.
                    Color old_color = gameObj.GetComponent<Renderer>().material.GetColor("_OrigColor");
                    old_color.a = 1f;
                    Color new_color = gameObj.GetComponent<Renderer>().material.GetColor("_Color");
                    new_color.a = 1f;
                    if (new_color != old_color && !selectionOverride) // if Selected
                    {
                        if (m_MultiSelectOn)
                        {
                            // The caret-selected parent goes with all its parts, as it came.
                            DeselectObject(hitParent.transform, true);
                        }
                        else
                        {
                            DeselectAll(true, false);
                            TimelineManagerFunctions.instance.selectionHash.Clear();
                        }
                    }
                    else // if Deselected, Highlights and adds to 'selectedObject' array
                    {
                        if (selectedObjects.Count > 0 && !m_MultiSelectOn)
                        {
                            DeselectAll(false, false);
                            TimelineManagerFunctions.instance.selectionHash.Clear();
                        }
                        // hitParent becomes lastSelectedObject here with events, so the
                        // SelectObject call below finds it unchanged and sends no second round of
                        // events.
                        SetLastSelectedObject(hitParent, true);
                        MonoBehaviourSingleton<Main_VB>.instance.rightMouseDownSavePosition = true;

                        SelectObject(lastSelectedObject, true);
                    }
                }
            }
            else
            {
                // In multi-select mode a click on empty space keeps the selected objects.
                if (!m_MultiSelectOn)
                {
                    DeselectAll(true, false);
                }
                MonoBehaviourSingleton<Main_VB>.instance.mouseDownOnBody = false;
                TimelineManagerFunctions.instance.selectionHash.Clear();
            }
        } else
        {
            MonoBehaviourSingleton<Main_VB>.instance.mouseDownOnBody = false;
        }
    }

    /// <summary>
    /// Compares references over all entries, so children listed by a parent selection also count as
    /// selected.
    /// </summary>
    public bool IsObjectSelected(GameObject obj)
    {
        for (int i = 0; i < selectedObjects.Count; i++)
        {
            if (selectedObjects[i] == obj)
            {
                return true;
            }
        }
        return false;
    }
}
