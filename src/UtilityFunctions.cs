/*
 * Static helpers that edit rotations and colours one component at a time, read XML text assets
 * through a reader callback, parse object names into display names and IDs, and search or relabel
 * hierarchies recursively. The Transform and Material overloads call the value overloads and write
 * the result back, and LoadXmlElementOnly wraps LoadXml with a per-element loop. Two static fields
 * carry state between calls: the last visibility result and the auto-rotate setting that
 * PauseAutoRotateState restores. The rest toggle controls, turn ratios into percents and set
 * screen rotation.
 */
using UnityEngine;
using System;
using System.Xml;
using System.IO;

[Serializable]
public static class UtilityFunctions
{
    /// <summary>
    /// Last result of FindObjectVisibility, overwritten on every call; starts at 2.
    /// </summary>
    private static int currentVisibility = 2;
    /// <summary>
    /// Last state given to SetAutoRotate, restored by PauseAutoRotateState(false); starts true.
    /// </summary>
    private static bool currAutoRotateState = true;

	//#################################################################
	// GAMEOBJECT FUNCTIONS
	//#################################################################
    public static void ModifySingleEuler(Transform src, int index, float newVal)
    {
        src.rotation = ModifySingleEuler(src.rotation, index, newVal);
    }
    public static Quaternion ModifySingleEuler(Quaternion src, int index, float newVal)
    {
        // Reads the Euler angles, changes one axis (0 x, 1 y, 2 z) and rebuilds the rotation from
        // them; an index outside 0 to 2 throws.
        Vector3 srcEulerAngles = src.eulerAngles;
        srcEulerAngles[index] = newVal;
        return Quaternion.Euler(srcEulerAngles);
    }

    public static void ModifySingleColor(Material src, int index, float newVal)
    {
        src.color = ModifySingleColor(src.color, index, newVal);
    }
    public static Color ModifySingleColor(Color src, int index, float newVal)
    {
        // Color is a struct, so this edits a copy; index 0 to 3 is r, g, b, a, and the Material
        // overload writes the result back.
        src[index] = newVal;
        return src;
    }

    public static void LoadXml(string file, Action<XmlTextReader> action)
    {
        LoadXml(() => Resources.Load<TextAsset>(file), action);
    }
    public static void LoadXml(Func<TextAsset> getAsset, Action<XmlTextReader> action)
    {
        // The asset comes from a delegate so any source can be used; the path overload supplies
        // Resources.Load.
        TextAsset xmlFile = getAsset();

        if(xmlFile != null)
        {
            using (StringReader stream = new StringReader (xmlFile.text))
            {
                using (XmlTextReader reader = new XmlTextReader (stream))
                {
                    // A null resolver keeps the reader from fetching external DTDs or entities.
                    reader.XmlResolver = null;
                    // The reader and its string stream are disposed when action returns, so the
                    // reader must be fully used inside it.
                    action(reader);
                }
            }
        }
        
        Resources.UnloadAsset(xmlFile);
        xmlFile = null;
    }

    public static void LoadXmlElementOnly(string file, Action<XmlTextReader> action, Action<XmlTextReader> endAction = null)
    {
        LoadXml(file, (XmlTextReader reader) =>
        {
            // Reads every node, passing start tags to action and end tags to endAction. An empty
            // element such as <a/> reports only as Element, so endAction sees no end for it.
            while (reader.Read ()) 
            {
                switch (reader.NodeType) 
                {
                    case XmlNodeType.Element:
                        action(reader);
                        break;
                    case XmlNodeType.EndElement:
                        if(endAction != null)
                        {
                            endAction(reader);
                        }
                        break;
                    default:
                        break;
                }
            }
        });
    }
    
	//#################################################################
	// Name & ID helpers
	//#################################################################
    public static void SetLayer(GameObject obj, int newLayer)
	{
        if(obj!=null)
		{
            // Objects on FemaleLayer or MaleLayer keep their layer, but their children are still
            // visited and may change.
            if (obj.layer != LayerMask.NameToLayer("FemaleLayer") &&
                obj.layer != LayerMask.NameToLayer("MaleLayer"))
            {
                obj.layer = newLayer;
            }
			foreach ( Transform child in obj.transform )
			{
                SetLayer(child.gameObject, newLayer);
			}
		}
    }


    public static string GetName(string id)
    {
        return GetName(MonoBehaviourSingleton<SystemLoader>.instance.activeStructures[id]);
    }
    public static string GetName(GameObject obj)
    {
        // Cuts from the first '#' and turns square brackets into round ones: "Arm[L]#2" becomes
        // "Arm(L)".
        string objName = obj.name;
        if(objName.IndexOf("#")!=-1)
        {
            objName = objName.Substring(0, objName.IndexOf("#"));
        }
        objName = objName.Replace("[", "(");
        objName = objName.Replace("]", ")");
        return objName;
    }

    public static string GetID(GameObject obj)
    {
        if(obj == null)
        {
            return string.Empty;
        }
        return GetID(obj.name);
    }
    public static string GetID(string objName)
    {
        // Takes the part after the last '~', or the whole name if there is none, and prefixes '@'
        // if the name contains one anywhere: "a~b~12" gives "12", "x@~12" gives "@12".
        string[] nameArr = objName.Split('~');
        return (objName.Contains("@") ? "@" : string.Empty) + nameArr[nameArr.Length-1];
    }
	public static string GetIDWithChecking(string objName)
	{
	    // Unlike GetID, this keeps everything after the first '~' ("a~b~12" gives "b~12") and
	    // returns empty without a '~', which the timeline code uses to choose ID lookup over a
	    // name search.
	    int targetEscIndex = objName.IndexOf("~");
		if(targetEscIndex != -1)
		{
			return (objName.Contains("@") ? "@" : string.Empty) + objName.Substring( targetEscIndex+1, objName.Length - (targetEscIndex+1) );
		}
		return string.Empty;
	}


	//#################################################################
	// Traversal Functions
	//#################################################################
    public static bool IsAncestor(Transform obj, Transform potentialAncestor)
    {
        // Walks up parents and returns true on reaching potentialAncestor; the climb stops with
        // false at a direct child of the full body, so nothing above that is searched.
        if(obj == potentialAncestor) { return true; }
        if(obj.parent == potentialAncestor) { return true; }
        if(obj.parent == MonoBehaviourSingleton<Main_VB>.instance.fullBody.transform) { return false; }
        return IsAncestor(obj.parent, potentialAncestor);
    }
	public static GameObject FindRendererInGroup(GameObject obj)
	{
		// Depth-first: the object itself, then each child in order with its subtree, returning the
		// first renderer holder or null.
		if(obj.GetComponent<Renderer>()!=null)
		{
			return obj;
		}
		else
		{
				// Children are searched in order until one holds a renderer.
				foreach ( Transform child in obj.transform )
					if(child.GetComponent<Renderer>()!=null)
					{
						return child.gameObject;
					}else
					{
						GameObject found = FindRendererInGroup(child.gameObject);
						if(found != null)
						{
							return found;
						}
					}
					
		}
		return null;
	}

	public static int FindObjectVisibility(GameObject obj)
	{
		if(obj.GetComponent<Renderer>()!=null)
		{
		    int tmpVis;
		    if(!obj.GetComponent<Renderer>().enabled)
		    {
		        tmpVis = 0;
		    }
		    else
		    {
		        // Only the first material's alpha counts; any alpha below 1 reads as transparent.
		        Color tmpColor = obj.GetComponent<Renderer>().materials[0].color;
		        if(tmpColor.a < 1)
		        {
		            tmpVis = 1;
		        }
		        else
		        {
		            tmpVis = 2;
		        }
		    }

		    // A part's result is its own state (0 hidden, 1 transparent, 2 opaque), whatever an
		    // earlier call found.
		    UtilityFunctions.currentVisibility = tmpVis;
		}
		else
		{
		    // A group's result is the lowest of its parts' results.
		    int groupVisibility = 2;
		    // A childless object without a renderer keeps the starting 2, opaque; children at 2
		    // and 1 give 1.
		    foreach ( Transform child in obj.transform )
		    {
		        groupVisibility = Math.Min(groupVisibility, FindObjectVisibility(child.gameObject));
		    }
		    UtilityFunctions.currentVisibility = groupVisibility;
		}
		return UtilityFunctions.currentVisibility;
	}
	
	private static GameObject componentObject = null;
	
	public static GameObject FindSystem(GameObject obj)
	{
		// The "component" object is looked up once and cached for later calls.
		if(componentObject == null)
		{
			componentObject = GameObject.Find("component");
		}
		// Climbs until the parent is "component" and returns that child; an object outside it
		// reaches a root and gets the full body instead.
		if(obj.transform.parent != null)
		{
			if(obj.transform.parent == componentObject.transform)
			{ 
				return obj;
			}
			else
			{
				return FindSystem(obj.transform.parent.gameObject);
			}
		}
		return MonoBehaviourSingleton<Main_VB>.instance.fullBody;
	}
	
	
	//#################################################################
	// CONTROL FUNCTIONS
	//#################################################################
	public static void DisableControls()
	{
		// Navigation and the on-screen buttons go off together; EnableControls turns both back on.
		MonoBehaviourSingleton<Main_VB>.instance.navigation = false;
		MonoBehaviourSingleton<Main_VB>.instance.displayButtons = false;
    }
	
	public static void EnableControls()
	{
		MonoBehaviourSingleton<Main_VB>.instance.navigation = true;
		MonoBehaviourSingleton<Main_VB>.instance.displayButtons = true;
    }
    
    public static int PercentToInt(float ratio)
    {
        // Rounds to a whole percent: 0.456 gives 46.
        return Mathf.RoundToInt(ratio * 100);
    }
    public static int PercentToInt(float numerator, float denominator)
    {
        return PercentToInt(numerator / denominator);
    }
    public static int PercentToInt(int numerator, int denominator)
    {        
        // Converting to float first makes 1 and 3 give 33 rather than the 0 of integer division.
        return PercentToInt((float)numerator, (float)denominator);
    }

    public static void SetAutoRotate(bool state)
    {
        Screen.autorotateToLandscapeLeft = state;
        Screen.autorotateToLandscapeRight = state;
        // Phones only follow landscape; other devices also get the portrait settings.
        if(!DeviceManager.isPhoneVersion)
        {
            Screen.autorotateToPortrait = state;
            Screen.autorotateToPortraitUpsideDown = state;
        }
        UtilityFunctions.currAutoRotateState = state;
    }
    public static void PauseAutoRotateState(bool state)
    {
        // Pausing turns all rotation off, and unpausing restores the state last set by
        // SetAutoRotate: SetAutoRotate(true), pause, unpause leaves rotation on. The stored state
        // is not changed here.
        bool setValue = state ? false : UtilityFunctions.currAutoRotateState;
        Screen.autorotateToLandscapeLeft = setValue;
        Screen.autorotateToLandscapeRight = setValue;
        if(!DeviceManager.isPhoneVersion)
        {
            Screen.autorotateToPortrait = setValue;
            Screen.autorotateToPortraitUpsideDown = setValue;
        }
    }
}
