/*
 * Builds and plays a timeline of keyframes parsed from a command string. InitTimeline clears all
 * state, prepends a time-zero enableControls command and hands the string to PrepTimeline, which
 * splits it into commands for AddTimelineAction. Each command either joins the keyframe with the
 * same start time, found through keyHash, or appends a new one via AddKeyframe. It then adds
 * visibility or selection actions through AddActionToFrame and AddAction, or sets the keyframe's
 * camera or controls. ExecuteKeyframe later applies one keyframe's controls, camera and actions,
 * with keyframes and disabledObjects as parallel lists indexed by frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public class TimelineManagerFunctions : MonoBehaviourSingleton<TimelineManagerFunctions>
{
	/// <summary>
	/// Counts non-empty timelines loaded since the last empty one; InitTimeline resets the
	/// "component" layer only when this reaches 1.
	/// </summary>
	private int setLayer = 0;
    /// <summary>
    /// Index of the keyframe InitTimeline starts from; it is set to 0 there, so only frame 0 is run
    /// by it.
    /// </summary>
    private int currentFrame = 0;
	/// <summary>
	/// Set true in InitTimeline just before frame 0 runs; while false, ExecuteKeyframe leaves
	/// controls alone and skips camera moves and the final orbit.
	/// </summary>
	[NonSerialized]
	public bool timelinePlay = false;
	/// <summary>
	/// Last string InitTimeline was told to cache, replayed by Refresh; null until then.
	/// </summary>
	private string cachedTimeline = null;
	
	// Properties
	public bool initialized { get; private set; }
	/// <summary>
	/// Kept in insertion order, which is the order start times first appear in the command string,
	/// not sorted by time.
	/// </summary>
	public List<KeyframeObject> keyframes { get; private set; }
	/// <summary>
	/// Index of the last frame ExecuteKeyframe was given that was within range.
	/// </summary>
	public int lastExecutedFrame { get; private set; }
	/// <summary>
	/// One dictionary per keyframe at the same index, mapping object ID to object for objects
	/// disabled at that frame; AddKeyframe keeps this list at least as long as keyframes.
	/// </summary>
	public List<Dictionary<string,GameObject>> disabledObjects { get; private set; }
	/// <summary>
	/// Visibility state per object ID (0 show, 1 transparent, 2 hide), reapplied by ExecuteKeyframe
	/// to objects in a frame's disabled set when an entry is present.
	/// </summary>
	public Dictionary<string,int> visibilityHash { get; private set; }
	/// <summary>
	/// Selection state per object ID (0 deselect, 1 select); ExecuteKeyframe removes an ID after
	/// any select or deselect action on it.
	/// </summary>
	public Dictionary<string,int> selectionHash { get; private set; }

	/// <summary>
	/// Maps a start time to its keyframe index so commands sharing a start time, such as two at
	/// 1.5, land in one keyframe; keys must match exactly as parsed floats.
	/// </summary>
	private Dictionary<float,int> keyHash = new Dictionary<float,int>();
	
	//#################################################################
	// Called when a script is loaded
	//#################################################################
	protected override void Awake()
	{
		base.Awake();
		
		this.initialized = false;
		this.lastExecutedFrame = 0;
		this.keyframes = new List<KeyframeObject>();
		this.disabledObjects = new List<Dictionary<string,GameObject>>();
        this.visibilityHash = new Dictionary<string,int>();
		this.selectionHash = new Dictionary<string,int>();
	}
	
	//#################################################################
	// Adds an action to the specified frame
	//#################################################################
	public void AddAction(List<ActionObject> myArray, GameObject obj, int visibility, int selected, int frame)
	{
		// The frame index must exist in keyframes, and the action takes that keyframe's start
		// time. A null object, such as a name that resolved to nothing, adds no action and raises
		// no error.
		KeyframeObject keyframe = this.keyframes[frame];
		ActionObject newAction = new ActionObject(obj, visibility, selected, keyframe.startTime);
		if(obj != null)
		{
		    myArray.Add(newAction);
		}
		
	}
	
	//#################################################################
	// Adds a keyframe to the timeline
	//#################################################################
	public void AddKeyframe(float t, List<ActionObject> myActions, int controls, CameraAniObject cameraData, CameraAniObject prevCameraData, bool pauseTimeline)
	{
		// The index is recorded before adding, so the first keyframe maps to 0, the second to 1,
		// and so on; a repeated t overwrites its entry with the new index.
		KeyframeObject newFrame = new KeyframeObject(t, myActions, controls, cameraData, prevCameraData, pauseTimeline);
		this.keyHash[t] = this.keyframes.Count;
		this.keyframes.Add(newFrame);
		
		// Pads disabledObjects with empty dictionaries until it matches keyframes, so
		// disabledObjects[index] exists for the new keyframe; a newly padded set starts empty and
		// does not inherit earlier frames' entries.
		if(this.keyframes.Count >= 2)
		{
		    while(this.disabledObjects.Count < this.keyframes.Count)
		    {
		        this.disabledObjects.Add(new Dictionary<string,GameObject>());
		    }

		    while(this.keyframes.Count > this.disabledObjects.Count)
		    {
		        this.disabledObjects.Add( new Dictionary<string,GameObject>() );
		        Dictionary<string,GameObject> tmpDict = this.disabledObjects[ this.disabledObjects.Count - 1 ];
		        foreach( KeyValuePair<string,GameObject> entry in this.disabledObjects[ this.disabledObjects.Count - 2 ] )
		        {
		            tmpDict[ entry.Key ] = entry.Value;
		            this.disabledObjects[ this.disabledObjects.Count - 1 ] = tmpDict;
		        }
		    }
		}
		else if(this.disabledObjects.Count == 0)
		{
		    // With one keyframe and no sets yet, this adds the single set for frame 0.
		    while(this.disabledObjects.Count < this.keyframes.Count)
		    {
		        this.disabledObjects.Add(new Dictionary<string,GameObject>());
		    }
		}
	}
	
	//#################################################################
	// adds an action to a certain frame
	//#################################################################
	public void AddActionToFrame(int frame, string objName, string swapName, string fn)
	{
	    KeyframeObject keyframe = this.keyframes[frame];
		GameObject obj = null;
		
		// A name containing '~' is treated as carrying an ID and looked up among the loaded
		// structures; any other name is searched in the scene with GameObject.Find.
		string tmpID = UtilityFunctions.GetIDWithChecking(objName);
		if(tmpID != string.Empty)
		{
			obj = MonoBehaviourSingleton<SystemLoader>.instance.activeStructures[ tmpID ];
		}
		else
		{
			obj = GameObject.Find(objName);
		}
		
		// Maps each command to codes that ExecuteKeyframe reads. disableRender is visibility 3,
		// enableRender 4 and transparent 1, each with selection 0 (deselect). select uses
		// visibility -1, which matches no visibility case, with selection 1.
		switch(fn)
		{
			case "disableRender":
			this.AddAction(keyframe.actions, obj, 3, 0, frame);
			break;
			case "enableRender":
			this.AddAction(keyframe.actions, obj, 4, 0, frame);
			break;
			case "transparent":
			this.AddAction(keyframe.actions, obj, 1, 0, frame);
			break;
			case "select":
			this.AddAction(keyframe.actions, obj, -1, 1, frame);
			break;
			default:
			Debug.LogError( "Cannot add action command: "+fn );
			break;
		}
	}
	
	//#################################################################
	// preps the timeline for playback
	//#################################################################
	public void PrepTimeline(string inValue)
	{
		// Commands are wrapped in braces, e.g. "{0.0||enableControls}{1.5|2|c|...}". Splitting on
		// '}' yields "{0.0||enableControls", "{1.5|2|c|..." and a trailing empty string, which the
		// length check drops.
		foreach( string myCommand in inValue.Split('}') )
		{
			if(myCommand.Length > 0)
			{

				// Drops the leading '{'; a command with text before its '{' loses its first
				// character instead.
				this.AddTimelineAction( myCommand.Substring(1) );
			}	
		}	
	}
	
	//#################################################################
	// adds timeline action
	//#################################################################
	public void AddTimelineAction(string inValue)
	{
		// Fields are start|duration|command|args; for "c" the args are three target values
		// followed by three source values. Numbers are written with '.' decimals on every device.
		string[] timelineArr = inValue.Split('|');
		// Parsed with the invariant culture so "1.5" reads as one and a half on any locale; this
		// value is the keyframe key.
		float timelineStart = Convert.ToSingle(timelineArr[0], CultureInfo.InvariantCulture);
		bool addKeyframe = false;
		int keyframeIndex = -1;
		float duration;
		float toX, toY, toD;
		float fromX, fromY, fromD;
		int controls;
		CameraAniObject camerAni;
		
		// add keyframe if it doesn't exist
		if(this.keyframes.Count == 0)
		{
			// The first command creates frame 0 with controls on and a zero-duration orbit. That
			// orbit holds the camera's current angles and distance and its pivot offset from the
			// body.
			keyframeIndex = this.keyframes.Count;
			addKeyframe = true;
            controls = 1;
            camerAni = new CameraAniObject(0, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.x, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.y, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.distance, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.x, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.y, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.distance, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.pivotPosition - MonoBehaviourSingleton<Main_VB>.instance.fullBody.transform.position, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.pivotPosition - MonoBehaviourSingleton<Main_VB>.instance.fullBody.transform.position, 0, "cameraOrbit");
		}
		else 
		{
			// A start time seen before reuses that keyframe; a new start time appends a keyframe
			// at the end, whatever its time.
			if(this.keyHash.ContainsKey(timelineStart))
			{
				keyframeIndex = this.keyHash[timelineStart];
			}
			if(keyframeIndex == -1)
			{
				keyframeIndex = this.keyframes.Count;
				addKeyframe = true;
			}
			
		}
		
		KeyframeObject keyframe;
		// A new keyframe after the first inherits the previous frame's controls and its camera
		// data, or that frame's previous camera data when it has none, as both its current and
		// previous camera.
		if(addKeyframe && keyframeIndex != 0)
		{
			keyframe = this.keyframes[keyframeIndex-1];
			controls = keyframe.controls;
			if(keyframe.cameraData != null)
			{
				camerAni = keyframe.cameraData;
			}
			else
			{
				camerAni = keyframe.prevCameraData;
			}
			this.AddKeyframe(timelineStart, new List<ActionObject>(), controls, camerAni, camerAni, false);
		}
		else if(addKeyframe)
		{
            // Reached only when the list was empty, so this builds frame 0 the same way as above
            // and leaves its previous camera null.
            controls = 1;
            camerAni = new CameraAniObject(0, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.x, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.y, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.distance, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.x, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.y, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.distance, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.pivotPosition - MonoBehaviourSingleton<Main_VB>.instance.fullBody.transform.position, MonoBehaviourSingleton<ObjectInspectionCamera>.instance.pivotPosition - MonoBehaviourSingleton<Main_VB>.instance.fullBody.transform.position, 0, "cameraOrbit");
			this.AddKeyframe(timelineStart, new List<ActionObject>(), controls, camerAni, null, false);
		}
		
		// keyframeIndex now names an existing keyframe, whether found or just appended.
		keyframe = this.keyframes[keyframeIndex];
		// camerAni holds the camera state a "c" command starts from: this frame's camera, or its
		// inherited previous one.
		if(keyframe.cameraData != null)
		{
			camerAni = keyframe.cameraData;
		}
		else
		{
			camerAni = keyframe.prevCameraData;
		}
		// Taken before the branch so "d" and "enableRender" update this frame's disabled set at
		// prep time, before playback.
		Dictionary<string,GameObject> disabledHash = this.disabledObjects[keyframeIndex];
		
		// "d" both queues a disableRender action and records the object as disabled at this frame;
		// the object lookup repeats AddActionToFrame's rule.
		if(timelineArr[2] == "d")
		{
			this.AddActionToFrame(keyframeIndex, timelineArr[3], string.Empty, "disableRender");
            string tmpID = UtilityFunctions.GetIDWithChecking(timelineArr[3]);
            GameObject obj;
            if(tmpID != string.Empty)
            {
                obj = MonoBehaviourSingleton<SystemLoader>.instance.activeStructures[ tmpID ];
            }
            else
            {
                obj = GameObject.Find(timelineArr[3]);
            }

			if(obj != null)
			{
                disabledHash[UtilityFunctions.GetID(obj)] = obj;
                this.disabledObjects[keyframeIndex] = disabledHash;
            }
		}
		else if(timelineArr[2] == "enableRender")
		{
			this.AddActionToFrame(keyframeIndex, timelineArr[3], string.Empty, "enableRender");
            
            string tmpID = UtilityFunctions.GetIDWithChecking(timelineArr[3]);
            GameObject obj;
            if(tmpID != string.Empty)
            {
                obj = MonoBehaviourSingleton<SystemLoader>.instance.activeStructures[ tmpID ];
            }
            else
            {
                obj = GameObject.Find(timelineArr[3]);
            }
            
			if(obj != null)
            {
                // Removing an ID that is not in the set does nothing.
                disabledHash.Remove(UtilityFunctions.GetID(obj));
                this.disabledObjects[keyframeIndex] = disabledHash;
            }
		}
		else if(timelineArr[2] == "t")
		{
			this.AddActionToFrame(keyframeIndex, timelineArr[3], string.Empty, "transparent");
		}
		else if(timelineArr[2] == "s")
		{
			this.AddActionToFrame(keyframeIndex, timelineArr[3], string.Empty, "select");
		}
		else if(timelineArr[2] == "c")
		{
			toX = System.Single.Parse( timelineArr[3], CultureInfo.InvariantCulture );
			toY = System.Single.Parse( timelineArr[4], CultureInfo.InvariantCulture );
			toD = System.Single.Parse( timelineArr[5], CultureInfo.InvariantCulture );
			fromX = System.Single.Parse( timelineArr[6], CultureInfo.InvariantCulture );
			fromY = System.Single.Parse( timelineArr[7], CultureInfo.InvariantCulture );
			fromD = System.Single.Parse( timelineArr[8], CultureInfo.InvariantCulture );
			duration = System.Single.Parse( timelineArr[1], CultureInfo.InvariantCulture );
			// Replaces any earlier camera data on this keyframe, so with two "c" commands at one
			// start time the later wins. It combines camerAni's target angles and pivot with the
			// parsed source values, the three parsed target values packed into a Vector3, and the
			// parsed duration.
			keyframe.cameraData = new CameraAniObject(timelineStart, camerAni.toX, camerAni.toY, camerAni.toD, fromX, fromY, fromD, camerAni.toPivot, new Vector3(toX, toY, toD), duration, "cameraMove");
		}
		else if(timelineArr[2] == "enableControls")
		{
			// Sets controls to 1, which ExecuteKeyframe treats as enabled; the prepended
			// "{0.0||enableControls}" reaches this for frame 0.
			keyframe.controls = 1;
		}
		else
		{
			Debug.Log("Timeline command not understood: " + inValue);
		}
	}
	
	//#################################################################
	// Inits/plays the timeline
	//#################################################################
	public void Refresh()
	{
	    // Replays the cached string without recaching it, with events on. With nothing cached,
	    // null joins the prepended command as empty, so only that command runs, though setLayer
	    // still counts the load as non-empty.
	    StartCoroutine( this.InitTimeline(this.cachedTimeline, false, true) );
	}
	
	//#################################################################
	// Inits/plays the timeline
	//#################################################################
	public Coroutine StartInitTimeline(string inValue, bool cache = true, bool invokeEvents = true)
	{
	    // Returns the Coroutine so callers can yield on it until the timeline has initialised.
	    return StartCoroutine( this.InitTimeline(inValue,cache,invokeEvents) );
	}
	
	//#################################################################
	// preps the timeline for playback
	//#################################################################
	public IEnumerator InitTimeline(string inValue, bool cache = true, bool invokeEvents = true)
    {
        // Caching first lets Refresh rebuild this same timeline later.
        if(cache)
        {
            this.cachedTimeline = inValue;
        }
	    
		// Clears selection, keyframes, the start-time map and the per-frame sets so the new string
		// builds its frames from index 0.
		MonoBehaviourSingleton<SelectionFunctions>.instance.DeselectAll(false, false);
        GUIFunctions.ShowAll("initTimeline");
		this.keyframes.Clear();
		this.keyHash.Clear();
		Singleton<VisibilityFunctions>.instance.addedObjects.Clear();
		GC.Collect();

        this.currentFrame = 0;
        this.lastExecutedFrame = 0;
        this.timelinePlay = false;
        
        this.disabledObjects.Clear();
        this.visibilityHash.Clear();
		this.selectionHash.Clear();

        currentFrame = 0;
        // The prepended command guarantees a keyframe at time 0.0 with controls enabled; commands
        // in inValue that also start at 0.0 join that same frame 0.
        string swapString = "{0.0||enableControls}";
        if(inValue == "")
        {
            setLayer = 0;
            inValue = swapString;

        }
        else
        {
            // Example: loading "", then "A", then "B" gives setLayer 0, 1, 2, so only "A" triggers
            // the layer reset below.
            setLayer = setLayer + 1;
            inValue = swapString+inValue;
        }
    
		this.PrepTimeline(inValue);
        
        KeyframeObject keyframe = null;
        if(this.keyframes.Count > 0)
        {
            keyframe = this.keyframes[currentFrame];
        }
        
        // keyframes is not empty here because the prepended command creates frame 0; that frame
        // runs at once if its start time is 0.
        if(keyframe.startTime == 0)
        {
            this.timelinePlay = true;
            yield return StartCoroutine( this.ExecuteKeyframe(currentFrame) );
        }
        
        yield return null; // Give it another frame, just to be safe
        
        // Resets "component" and its children to layer 0, except objects on FemaleLayer or
        // MaleLayer, on the first non-empty load.
        if( setLayer == 1 ) {
            UtilityFunctions.SetLayer(GameObject.Find("component"), 0);
        }
        
        if(invokeEvents)
        {
            // fix for select events not firing
            MonoBehaviourSingleton<SelectionFunctions>.instance.InvokeSelectCallbacksWithLastObj();
        }
        
        // Set only at the end, after frame 0 and the extra frame of waiting.
        this.initialized = true;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

	/// <summary>
	/// Applies only a keyframe's camera, without controls or actions. Each camera command is sent
	/// with a duration of 0, so the camera jumps, and a frame index past the end does nothing.
	/// </summary>
	public void ExecuteKeyframeCamera(int frame)
    {
        if(this.keyframes.Count > frame)
        {
			KeyframeObject myFrame = this.keyframes[frame];
			if(myFrame.cameraData != null)
			{
				float totalDuration = myFrame.cameraData.duration;
				float myDuration = totalDuration + myFrame.cameraData.startTime;
				// pct works out to -startTime/duration: with duration 2 and startTime 0, pct is 0
				// and the orbit goes to the from values. A zero duration forces pct to 1, the to
				// values, replacing the division's result.
				float pct = 1 - myDuration/totalDuration;
				if(pct > 1 || totalDuration == 0)
				{
					pct = 1;
				}
				switch(myFrame.cameraData.fn)
				{
					case "cameraOrbit":
						// Camera calls take deltas: partX and partY are the wanted angle minus the
						// current one, and partD is the wanted distance as a ratio of the current
						// one; wanted 10 at current 5 gives 2.
						float partX = myFrame.cameraData.fromX + pct*(myFrame.cameraData.toX - myFrame.cameraData.fromX) - MonoBehaviourSingleton<ObjectInspectionCamera>.instance.x;
						float partY = myFrame.cameraData.fromY + pct*(myFrame.cameraData.toY - myFrame.cameraData.fromY) - MonoBehaviourSingleton<ObjectInspectionCamera>.instance.y;
						float partD = (myFrame.cameraData.fromD - pct*(myFrame.cameraData.fromD - myFrame.cameraData.toD))/MonoBehaviourSingleton<ObjectInspectionCamera>.instance.distance;
						MonoBehaviourSingleton<CameraFunctions>.instance.CameraOrbit( FormattableString.Invariant($"{partX},{partY},{partD},0") );
						MonoBehaviourSingleton<ObjectInspectionCamera>.instance.pivotPosition = myFrame.cameraData.toPivot;
						break;
					case "cameraMove":
					    if(timelinePlay)
					    {
					        // The pivot's y is lowered by 1.5 before sending, and the move happens
					        // only while timelinePlay is true.
					        MonoBehaviourSingleton<CameraFunctions>.instance.CameraMove( FormattableString.Invariant($"{myFrame.cameraData.toPivot.x},{myFrame.cameraData.toPivot.y - 1.5f},{myFrame.cameraData.toPivot.z},{myFrame.cameraData.toX},{myFrame.cameraData.toY},{myFrame.cameraData.toD},0") );
					    }
						break;
					default:
						Debug.Log( "Cannot process camera command: "+myFrame.cameraData.fn );
						break;
				}
			}
        }
    }
    /// <summary>
    /// Runs one keyframe as a coroutine: controls, then camera, then each action in list order,
    /// then the duplicate check. A frame index past the end skips straight to the duplicate check.
    /// </summary>
    public IEnumerator ExecuteKeyframe(int frame)
    {
		if(this.keyframes.Count > frame)
        {
			KeyframeObject myFrame = this.keyframes[frame];
            this.lastExecutedFrame = frame;

            if(timelinePlay)
            {
                // Controls 0 or 2 disable navigation and buttons; any other value enables them.
                if(myFrame.controls == 2 || myFrame.controls == 0)
                {
                    UtilityFunctions.DisableControls();
                }
                else
                {
                    UtilityFunctions.EnableControls();
                }
            }
            
			// Camera
			if(myFrame.cameraData != null)
			{
				float totalDuration = myFrame.cameraData.duration;
				float myDuration = totalDuration + myFrame.cameraData.startTime;
				// Same pct rule as ExecuteKeyframeCamera; for cameraOrbit the first call snaps to
				// the interpolated start with duration 0.
				float pct = 1 - myDuration/totalDuration;
				// in to out pct
				if(pct > 1 || totalDuration == 0)
				{
					pct = 1;
				}
				switch(myFrame.cameraData.fn)
				{
					case "cameraOrbit":
						float partX = myFrame.cameraData.fromX + pct*(myFrame.cameraData.toX - myFrame.cameraData.fromX) - MonoBehaviourSingleton<ObjectInspectionCamera>.instance.x;
						float partY = myFrame.cameraData.fromY + pct*(myFrame.cameraData.toY - myFrame.cameraData.fromY) - MonoBehaviourSingleton<ObjectInspectionCamera>.instance.y;
						float partD = (myFrame.cameraData.fromD - pct*(myFrame.cameraData.fromD - myFrame.cameraData.toD))/MonoBehaviourSingleton<ObjectInspectionCamera>.instance.distance;
						MonoBehaviourSingleton<CameraFunctions>.instance.CameraOrbit( FormattableString.Invariant($"{partX},{partY},{partD},0") );
						MonoBehaviourSingleton<ObjectInspectionCamera>.instance.pivotPosition = myFrame.cameraData.toPivot;

                        // Set the final position
                        yield return null;
					    // After one frame, orbits to the target values over myDuration, which is
					    // duration plus start time; duration 2 at start time 1 takes 3.
					    if(timelinePlay)
					    {
					        MonoBehaviourSingleton<CameraFunctions>.instance.CameraOrbit( FormattableString.Invariant($"{myFrame.cameraData.toX - MonoBehaviourSingleton<ObjectInspectionCamera>.instance.x},{myFrame.cameraData.toY - MonoBehaviourSingleton<ObjectInspectionCamera>.instance.y},{myFrame.cameraData.toD/MonoBehaviourSingleton<ObjectInspectionCamera>.instance.distance},{myDuration}") );
					    }
                        break;
					case "cameraMove":
					    if(timelinePlay)
					    {
					        MonoBehaviourSingleton<CameraFunctions>.instance.CameraMove( FormattableString.Invariant($"{myFrame.cameraData.toPivot.x},{myFrame.cameraData.toPivot.y - 1.5f},{myFrame.cameraData.toPivot.z},{myFrame.cameraData.toX},{myFrame.cameraData.toY},{myFrame.cameraData.toD},{myDuration}") );
					    }
						break;
					default:
						Debug.Log( "Cannot process camera command: "+myFrame.cameraData.fn );
						break;
				}
			}
			
            foreach( ActionObject myAction in myFrame.actions )
			{
                GameObject actionObj = myAction.obj;
                // An unresolved action is skipped; the actions after it still run.
                if(actionObj == null) { continue; }
				string myID = UtilityFunctions.GetID(actionObj);

				Dictionary<string,GameObject> disabledHash = this.disabledObjects[frame];
				// Each action deselects (0) or selects (1) its object and drops any stored
				// selection for it from selectionHash.
				switch(myAction.selected)
				{
				case 0:
				    MonoBehaviourSingleton<SelectionFunctions>.instance.DeselectObjectByID(myID, false);
					this.selectionHash.Remove(myID);
					break;
				case 1:
				    MonoBehaviourSingleton<SelectionFunctions>.instance.SelectObjectByID(myID, false);
					this.selectionHash.Remove(myID);
					break;
				}
		
				// Codes 3 to 5 also update this frame's disabled set: 3 adds the object, while 4
				// and 5 remove it. The -1 from a select action changes no visibility.
				switch(myAction.visibility)
				{
				case 0:
			        Singleton<VisibilityFunctions>.instance.ShowObjectByID( myID );
					break;
				case 1:
			        Singleton<VisibilityFunctions>.instance.TransparentObjectByID( myID );
					break;
				case 2:
			        Singleton<VisibilityFunctions>.instance.HideObjectByID( myID );
					break;
				case 3:
			        Singleton<VisibilityFunctions>.instance.HideObjectByID( myID );
					disabledHash[myID] = actionObj ;
					this.disabledObjects[frame] = disabledHash;
					break;
				case 4:
			        Singleton<VisibilityFunctions>.instance.ShowObjectByID( myID );
					disabledHash.Remove(myID);
					this.disabledObjects[frame] = disabledHash;
					break;
				case 5:
			        Singleton<VisibilityFunctions>.instance.TransparentObjectByID( myID );
					disabledHash.Remove(myID);
					this.disabledObjects[frame] = disabledHash;
					break;
				}
				
				// An object still in this frame's disabled set gets its stored visibility and
				// selection reapplied when recorded, which can override what the action just set.
				if(disabledHash.ContainsKey(myID))
				{
					if(this.visibilityHash.ContainsKey(myID))
					{
						switch(this.visibilityHash[myID])
						{
						case 0:
					        Singleton<VisibilityFunctions>.instance.ShowObjectByID( myID );
							break;
						case 1:
					        Singleton<VisibilityFunctions>.instance.TransparentObjectByID( myID );
							break;
						case 2:
					        Singleton<VisibilityFunctions>.instance.HideObjectByID( myID );
							break;
						}
					}
					if(this.selectionHash.ContainsKey(myID))
					{
						switch(this.selectionHash[myID])
						{
						case 0:
					        MonoBehaviourSingleton<SelectionFunctions>.instance.DeselectObjectByID(myID, false);
							break;
						case 1:
					        MonoBehaviourSingleton<SelectionFunctions>.instance.SelectObjectByID(myID, false);
							break;
						}
					}
				}
			}
        }
		// Run an antiflicker check after every frame
		MonoBehaviourSingleton<SystemLoader>.instance.RunOnDuplicates((string entryKey, GameObject dupeObject) =>
        {
		    // For each duplicate whose own renderer and that of the object GetDuplicate returns
		    // for its ID are both enabled, the duplicate is hidden so only one draws. Both objects
		    // must have a Renderer component.
		    GameObject dupeObjectParent = MonoBehaviourSingleton<SystemLoader>.instance.GetDuplicate(UtilityFunctions.GetID(dupeObject));
		    if(dupeObject.GetComponent<Renderer>().enabled && dupeObjectParent.GetComponent<Renderer>().enabled)
		    {
		        Singleton<VisibilityFunctions>.instance.HideObjectByID( UtilityFunctions.GetID(dupeObject) );
		    }
		});
    }
}
