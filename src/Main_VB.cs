/*
 * Turns mouse and touch input into selection, double-click zoom and middle-button panning of a
 * body model viewed through a main camera. Update sets the double-click window from the frame
 * rate, then on each left press records where it happened and which object is under the pointer.
 * On release it tells single from double clicks and either asks SelectionFunctions to select or
 * fills CameraFunctions with a start and target pose and starts a camera animation. FixedUpdate
 * keeps calling StartAnimateCamera while that animation runs. ZoomInOnObject(s) build bounds for
 * chosen objects and start the same kind of animation, and LateUpdate decides when
 * ObjectInspectionCamera may update.
 */
using UnityEngine;
using System.Collections.Generic;

public class Main_VB : MonoBehaviourSingleton<Main_VB>{
	
	// Mouse information
	[System.NonSerialized]
	public bool distanceOverride = false;
	/// <summary>
	/// Object picked by the last release that counted as a single click; a double click zooms only
	/// when it matches the object picked on the second press.
	/// </summary>
	private GameObject singleClickObject = null; // Object for current click event
	/// <summary>
	/// Object under the pointer at the release that completed a double click.
	/// </summary>
	private GameObject dblClickObject = null; // Object for pervious click event
	/// <summary>
	/// Filled by SetMouseDownObject from the colour lookup; null when the current key has no entry.
	/// </summary>
	private GameObject mouseDownObject = null; // Object that triggered mouse down event
	[System.NonSerialized]
	public bool navigation = false; // Allows or prevents mouse navigation
	[System.NonSerialized]
	public bool displayButtons = false;
	[System.NonSerialized]
	public bool mouseDownOnBody = false; // Has the mouse pointer been over the body at any time between the last "mouse down" event and the last "mouse up"?
	private bool dblClickOverride = false; // used when the canvas captures mouse events
	/// <summary>
	/// Time of the last left press; set to 0 on release, which LateUpdate reads as long ago.
	/// </summary>
	private float mouseDownTime = 0.0f;
	/// <summary>
	/// Set on a left press and cleared at the end of LateUpdate, so it is true only during the
	/// frame of the press.
	/// </summary>
	private bool clickedThisFrame = false;
	
	/// <summary>
	/// Maximum seconds between two releases for a double click; Update replaces it every frame
	/// according to the frame rate.
	/// </summary>
	private float dblClickTime = 0.6f;
	[System.NonSerialized]
	public bool parentSelect = false;
	/// <summary>
	/// receivedDown marks a press inside the screen whose release has not been handled; receivedUp
	/// stops one release from being handled twice.
	/// </summary>
	private bool receivedDown = false;
	private bool receivedUp = false;
	[System.NonSerialized]
	public bool rightMouseDownSavePosition = false;
	[System.NonSerialized]
	public Vector3 clickVector;
	/// <summary>
	/// Body position at the last press, compared on release to tell a click from a drag that moved
	/// the body.
	/// </summary>
	private Vector3 clickPosition = new Vector3(0, 0, 0);
	private float lastClickTime = 0;
	private bool clicked = false;
	/// <summary>
	/// Pointer position at the previous release; a second release must fall within 0.05 pixels of
	/// it to count as a double click.
	/// </summary>
	private float lastMouseX = 0;
	private float lastMouseY = 0;
	
	// Some getters and setters
	public bool middleMouseDown {get; private set;}
	public bool mouseClickOverGUI {get; private set;}
	public bool dblClick {get; private set;}
	public bool isMouseDown {get; private set;}
	public float clickX {get; private set;}
	public float clickY {get; private set;}

	// Body
	public Vector3 initBodyPosition {get; private set;}
	public Quaternion initBodyRotation {get; private set;}
	public GameObject fullBody {get; private set;}
	
	public Camera mainCamera {get; private set;}
	public Camera GUICamera {get; private set;}
	[SerializeField] private FPSCounter FPSScript;
	private float dragBodySpeed = 5.0f;
	
	private void Start(){
		// Nothing is drawn by the main camera until SetCullingMask gives it a non-zero mask.
		mainCamera.cullingMask = 0;
	}
	
	public void FixedUpdate()
	{
		// Once an animation is started, StartAnimateCamera is called again on every physics step
		// until the animating flag is cleared.
		if (CameraFunctions.instance.animating)
		{
			CameraFunctions.instance.StartAnimateCamera();
		}
	}

	
	/// <summary>
	/// The object under the pointer is read from a dictionary keyed by
	/// KeyboardMouseFunctions.currentKey, so IsMouseOverObject must have refreshed that key first,
	/// as both callers in Update do.
	/// </summary>
	public void SetMouseDownObject () {
		if (MonoBehaviourSingleton<SystemLoader>.instance.colorManager.ContainsKey (KeyboardMouseFunctions.instance.currentKey)) {
			mouseDownObject = MonoBehaviourSingleton<SystemLoader>.instance.colorManager [KeyboardMouseFunctions.instance.currentKey];
		} else {
			mouseDownObject = null;
		}
	}
	
	protected override void Awake(){
		
		base.Awake ();
		// At 35 frames per second the frame-rate table in Update normally gives a 0.7 second
		// double-click window.
		Application.targetFrameRate = 35;
		
		// These four objects are found by name and kept across scene loads; fullBody and the two
		// cameras are read from the same names, so renaming them in the scene breaks every later
		// call.
		DontDestroyOnLoad (GameObject.Find ("Body"));
		DontDestroyOnLoad (GameObject.Find ("GUI"));
		DontDestroyOnLoad (GameObject.Find ("GUI Camera"));
		DontDestroyOnLoad (GameObject.Find ("Main Camera"));
		
		fullBody = GameObject.Find("Body");
		// The starting pose is kept and later handed to CameraFunctions as zoomBodyPosition, so
		// zooms aim at the body in its starting place.
		initBodyPosition = fullBody.transform.position;
		initBodyRotation = fullBody.transform.rotation;
		
		mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		GUICamera = GameObject.Find("GUI Camera").GetComponent<Camera>();
	}
	
	/// <summary>
	/// Enabling pan stores the world point under the pointer at the near clip plane as the drag
	/// anchor, the same as a middle-button press in Update.
	/// </summary>
	public void TogglePan(bool enabled) {
		if (enabled) {
			middleMouseDown = true;
			clickVector = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, mainCamera.nearClipPlane));
		} else {
			middleMouseDown = false;
		}
	}

	public void Update()
	{
		// Lower frame rates get a longer window so two clicks split across slow frames still pair
		// up, e.g. 8 fps gives 1.25 s and 30 fps gives 0.7 s.
		float fps = FPSScript.GetFPS ();
		if (fps <= 5) {
			dblClickTime = 1.5f;
		} else if (fps <= 10) {
			dblClickTime = 1.25f;
		} else if (fps <= 15) {
			dblClickTime = 1.1f;
		} else if (fps < 20) {
			dblClickTime = 0.95f;
		} else {
			dblClickTime = 0.7f;
		}
		
		if (displayButtons) {
			// Speed grows with camera distance and has a lower limit: distance 20 gives (60 - 51)
			// / 16 + 5 = 5.5625, distance 10 gives 3.6875, and below about 3.67 the value is held
			// at 2.5.
			dragBodySpeed = (3f * ObjectInspectionCamera.instance.distance - 51) / 16 + 5;
			if (dragBodySpeed < 2.5f) {
				dragBodySpeed = 2.5f;
			}
			if (TimelineManagerFunctions.instance.initialized)
			{
				// A new press while receivedDown is still set means no release was seen for the
				// previous press, which happens when the canvas takes the mouse up; within
				// dblClickTime of that press it is a double click. The flag is kept until this
				// press's release reads it.
				if (Input.GetMouseButtonDown(0))
				{
					dblClickOverride = receivedDown && Time.time - mouseDownTime <= dblClickTime;
					KeyboardMouseFunctions.instance.keyFocus = true;
					isMouseDown = true;
					clickedThisFrame = true;
					mouseDownTime = Time.time;

					ObjectInspectionCamera.instance.xRotationTotal = 0;
					ObjectInspectionCamera.instance.yRotationTotal = 0;
					
					clickX = Input.mousePosition.x;
					clickY = Input.mousePosition.y;

					// A press that lands on GUI or happens while an asset is being dragged is
					// marked so its release skips selection and zoom.
					if (GUIMisc.CheckTouch() || AssetViewerManager.instance.isDragging) {
						mouseClickOverGUI = true;
					} else {
						mouseClickOverGUI = false;
					}
					receivedUp = false;
					// Only a press inside the screen arms receivedDown, records the body position
					// and picks the object under the pointer; presses outside keep the previous
					// pick.
					if (clickX >= 0 && clickX <= Screen.width && clickY >= 0 && clickY <= Screen.height) {

						receivedDown = true;

						clickVector = mainCamera.ScreenToWorldPoint (new Vector3 (clickX, clickY, mainCamera.nearClipPlane));
						clickPosition = fullBody.transform.position;
						KeyboardMouseFunctions.instance.IsMouseOverObject ();
						SetMouseDownObject ();
					}
				}
				
 				// Panning starts only for a middle press with fewer than four touches and not over
 				// GUI, and four or more touches stop it on the next line.
 				if (Input.GetMouseButtonDown(2) && Input.touchCount < 4 && !GUIMisc.CheckTouch())
				{
					middleMouseDown = true;
					clickVector = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, mainCamera.nearClipPlane));
				}
				
				if (Input.GetMouseButtonUp(2) || Input.touchCount > 3)
				{
					middleMouseDown = false;
				}
				//if mouse is down
				if(middleMouseDown && navigation)
				{
					// While the camera animates, the pointer is not used for navigation; the
					// anchor just follows it.
					if (!CameraFunctions.instance.animating) {
						KeyboardMouseFunctions.instance.CustomMouseDrag(); //only navigate if we are not in "animation" mode
					} else {
						clickVector = mainCamera.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, mainCamera.nearClipPlane));
					}
				}
				
				// A release counts only if its press was off the GUI and the release has not been
				// handled yet.
				if (Input.GetMouseButtonUp(0) && !(mouseClickOverGUI) && !receivedUp)
				{
					receivedDown = false;
					receivedUp = true;
					isMouseDown = false;
					mouseDownTime = 0;
					
					if (Input.mousePosition.x >= 0 && Input.mousePosition.x <= Screen.width)
					{
						if (Input.mousePosition.y >= 0 && Input.mousePosition.y <= Screen.height)
						{
							if (!mouseClickOverGUI) 
							{
								//Start of a double click detection
								if (clicked) {
									if (Time.time - lastClickTime > dblClickTime) {
										dblClick = false;
										clicked = true;
										lastClickTime = Time.time;
									} else if (Mathf.Abs (Input.mousePosition.x - lastMouseX) <= 0.05 && Mathf.Abs (Input.mousePosition.y - lastMouseY) <= 0.05
										&& ObjectInspectionCamera.instance.xRotationTotal <= 0.1 && ObjectInspectionCamera.instance.yRotationTotal <= 0.1)
									{
										dblClick = true;
										clicked = false;
										lastClickTime = Time.time;
									} else {
										dblClick = false;
										clicked = true;
										lastClickTime = Time.time;
									}
								} else {
									if (ObjectInspectionCamera.instance.xRotationTotal <= 0.1 && ObjectInspectionCamera.instance.yRotationTotal <= 0.1) {
										dblClick = false;
										clicked = true;
										lastClickTime = Time.time;
									}
								}

								// On touch screens a second tap with one finger is a double click
								// even if the position test failed, and the object under the
								// finger is picked again.
								if (Input.touches.Length > 0) {
									if (Input.touches [0].tapCount == 2 && Input.touchCount < 2) {
										dblClick = true;
										clicked = false;
										lastClickTime = Time.time;
										KeyboardMouseFunctions.instance.IsMouseOverObject();
										SetMouseDownObject ();
										singleClickObject = mouseDownObject;
										SelectionFunctions.instance.selectionOverride = true;
									} else {
										SelectionFunctions.instance.selectionOverride = false;
									}
								} else {
									SelectionFunctions.instance.selectionOverride = false;
								}

								//If double click event captured by the canvas, we have to do this, because we have no way of knowing if canvas got a double click event
								if (dblClickOverride && !dblClick) {
									dblClick = true;
									clicked = false;
									lastClickTime = Time.time;
									singleClickObject = mouseDownObject;
								}
								
								//Detect if our double click detection "catches" a double click
								if (dblClick && navigation) {
									dblClickObject = mouseDownObject;
									
									// Two clicks on different objects are treated as a new single
									// click on the second object and passed to selection.
									if (singleClickObject == dblClickObject) {
										// The zoom needs a renderer on the object and the pointer
										// to have been over the body during the press; otherwise a
										// matching double click does nothing here.
										if (mouseDownOnBody && dblClickObject.transform.GetComponent<Renderer>() != null) {
											if (!SelectionFunctions.instance.IsObjectSelected(dblClickObject)) {
												SelectionFunctions.instance.SelectEvent();	// caller - change animation mode if something is selected
											}
											CameraFunctions.instance.animationStartTime = Time.time;
											CameraFunctions.instance.animating = true;
											CameraFunctions.instance.aniX = ObjectInspectionCamera.instance.x;
											CameraFunctions.instance.aniY = ObjectInspectionCamera.instance.y;
											CameraFunctions.instance.aniPivotPosition = dblClickObject.transform.GetComponent<Renderer>().bounds.center;
											
											if (dblClickObject.transform.GetComponent<Renderer>().bounds.size.x > dblClickObject.transform.GetComponent<Renderer>().bounds.size.y) {
												// Distance grows with the wider of x and y bounds,
												// e.g. distanceMax 30 and a 2 by 4 object give 30 *
												// 4 / 6 = 20.
												CameraFunctions.instance.aniDistance =  ObjectInspectionCamera.instance.distanceMax * dblClickObject.transform.GetComponent<Renderer>().bounds.size.x / 6;
											} else {
												CameraFunctions.instance.aniDistance =  ObjectInspectionCamera.instance.distanceMax * dblClickObject.transform.GetComponent<Renderer>().bounds.size.y / 6;
											}
											
											CameraFunctions.instance.zoomBodyPosition = initBodyPosition;
											
											// The from values capture the present camera and body
											// state as the start of the animation, so they must be
											// set before StartAnimateCamera.
											CameraFunctions.instance.gainPerspective = false;
											
											CameraFunctions.instance.fromX = ObjectInspectionCamera.instance.x;
											CameraFunctions.instance.fromY = ObjectInspectionCamera.instance.y;
											CameraFunctions.instance.fromDistance = ObjectInspectionCamera.instance.distance;
											CameraFunctions.instance.fromBodyPosition = fullBody.transform.position;
											CameraFunctions.instance.fromBodyRotation = fullBody.transform.rotation;
											CameraFunctions.instance.fromPivotPosition = ObjectInspectionCamera.instance.pivotPosition;
											
											CameraFunctions.instance.animationDuration = CameraFunctions.instance.defaultDuration;
											
											CameraFunctions.instance.animationID = "myAnimation";
											CameraFunctions.instance.StartAnimateCamera();
										}
									} else {
										dblClick = false;
										singleClickObject = dblClickObject;
										SelectionFunctions.instance.SelectEvent();
									}
								} else {
									// A single click records the picked object only if the current
									// colour key is still in the dictionary.
									if (MonoBehaviourSingleton<SystemLoader>.instance.colorManager.ContainsKey (KeyboardMouseFunctions.instance.currentKey)) {
										singleClickObject = mouseDownObject;
									} else {
										singleClickObject = null;
									}
									
									//If rotation hasn't changed, and the body is still in position (not "in animation"), select the object. This is because
									//mouse drag navigation uses the "Drag" functioon itself, and since there is no differentiation between a click and a drag,
									//when the camera or body changes, we have to ignore clicks. Drags animate the camera and body, therefore because they change,
									//no object will be selected
									if (ObjectInspectionCamera.instance.xRotationTotal <= 0.1f && ObjectInspectionCamera.instance.yRotationTotal <= 0.1f) {
					                   	// Positions are compared after rounding to two decimals,
					                   	// so 1.234 and 1.231 both become 1.23 and count as
					                   	// unchanged.
					                   	if (Mathf.Round(clickPosition.x * 100) / 100 == Mathf.Round(fullBody.transform.position.x * 100) / 100) {
											if (Mathf.Round(clickPosition.y * 100) / 100 == Mathf.Round(fullBody.transform.position.y * 100) / 100) {
									            if (Mathf.Round(clickPosition.z * 100) / 100 == Mathf.Round(fullBody.transform.position.z * 100) / 100) {
													SelectionFunctions.instance.SelectEvent();	// caller - change animation mode if something is selected
												}
											}
										}
									}
								}
							}
						}
					
					}
					// Reset on every handled release, even one outside the screen, so each double
					// click is acted on once and the override lasts one press.
					mouseDownOnBody=false;
					dblClickOverride = false;
					dblClick = false;
					lastMouseX = Input.mousePosition.x;
					lastMouseY = Input.mousePosition.y;
				} 
			}
		}

	}

	/// <summary>
	/// When lookAtParent is set the object must have a parent; an "@" in the parent's name is
	/// removed and the object with that name is measured instead, e.g. "arm@x" becomes "armx",
	/// which GameObject.Find must then locate.
	/// </summary>
	Bounds DetermineObjectBounds(Transform obj, bool lookAtParent, float yMultiplier) {
		Bounds boundsToReturn = new Bounds (Vector3.zero, Vector3.zero);
		if (lookAtParent) {
			if (obj.parent.name.Contains("@")) {
				string parentName = obj.parent.name;
				parentName = parentName.Substring(0, parentName.IndexOf("@")) + parentName.Substring(parentName.IndexOf("@") + 1);
				obj = GameObject.Find(parentName).transform;
			}
		}
		if (obj.GetComponent<Renderer> () != null) {
			boundsToReturn = obj.transform.GetComponent<Renderer> ().bounds;
		} else {
			Vector3 finalSize = Vector3.zero;
			Vector3 finalPosition = Vector3.zero;
			float count = 0;
			// For an object without a renderer, the size is the largest child extent on each axis
			// and the center is the average of the child centers, shifted up by 0.2 * yMultiplier.
			// With no children, count stays 0 and the division gives a non-finite center, so a
			// child subtree without renderers is left out of the average.
			foreach(Transform child in obj) {
				Bounds childBounds = DetermineObjectBounds(child, lookAtParent, yMultiplier);
				if (float.IsNaN(childBounds.center.x)) {
					continue;
				}
				// The first child sets the size; after that each axis keeps the larger value, so
				// the result is the largest child extent per axis and not a union.
				if (finalSize == Vector3.zero) {
					finalSize = childBounds.size;
				} else {
					finalSize.x = (finalSize.x >= childBounds.size.x) ? finalSize.x : childBounds.size.x;
					finalSize.y = (finalSize.y >= childBounds.size.y) ? finalSize.y : childBounds.size.y;
					finalSize.z = (finalSize.z >= childBounds.size.z) ? finalSize.z : childBounds.size.z;
				}
				if (finalPosition == Vector3.zero) {
					finalPosition = childBounds.center;
				} else {
					finalPosition += childBounds.center;
				}
				count += 1;
			}
			finalPosition /= count;
			//lower the y-coordinate, in case it doesn't align with the object. We have played around with this value
			//and it looks like it should be around 0.2f;
			finalPosition.y += 0.2f * yMultiplier;
			boundsToReturn = new Bounds (finalPosition, finalSize);
		}
		return boundsToReturn;
	}
	
	/// <summary>
	/// Fills CameraFunctions with a target pivot, distance and view angle plus the current camera
	/// and body state, then starts the animation; bounds sets pivot and distance, and posBounds
	/// sets the automatic view angle.
	/// </summary>
	private void ZoomIn (float anglex, float angley, Bounds bounds, Bounds posBounds, int boundsSizeDivisor, float fullBodyYDelta = 0, string selectedObjectName = null) {
		CameraFunctions.instance.animationStartTime = Time.time;
		CameraFunctions.instance.animating = true;
		CameraFunctions.instance.aniX = ObjectInspectionCamera.instance.x;
		CameraFunctions.instance.aniY = ObjectInspectionCamera.instance.y;
		CameraFunctions.instance.aniPivotPosition = bounds.center;
		
		if (bounds.size.x > bounds.size.y) {
			CameraFunctions.instance.aniDistance =  ObjectInspectionCamera.instance.distanceMax * bounds.size.x / boundsSizeDivisor;
		} else {
			CameraFunctions.instance.aniDistance =  ObjectInspectionCamera.instance.distanceMax * bounds.size.y / boundsSizeDivisor;
		}

		// Given angles are mapped to -180..180: 360 becomes 0 and 270 becomes -90. A given angle
		// of exactly 0 on both axes means "choose the view automatically".
		if (anglex != 0 || angley != 0) {
			if (anglex == 360) {
				anglex = 0;
			}
			CameraFunctions.instance.objAniX = (anglex > 180 ? anglex - 360 : anglex);
			if (angley == 360) {
				angley = 0;
			}
			CameraFunctions.instance.objAniY = (angley > 180 ? angley - 360 : angley);
		} else {
			CameraFunctions.instance.objAniY = 0;
			// Objects whose z depth is more than 1.375 times their x width are viewed from the
			// side: a name containing "left" or "right" decides, else the side of the body centre
			// the object lies on.
			if ((posBounds.max.x - posBounds.min.x) * 1.375f < (posBounds.max.z - posBounds.min.z)) {
				if (selectedObjectName != null && selectedObjectName.IndexOf ("left") != -1) {
					CameraFunctions.instance.objAniX = 90;
				} else if (selectedObjectName != null && selectedObjectName.IndexOf ("right") != -1) {
					CameraFunctions.instance.objAniX = -90;
				} else {
					if ((posBounds.center.x - fullBody.transform.position.x) <= 0){
						CameraFunctions.instance.objAniX = 90;
					} else {
						CameraFunctions.instance.objAniX = -90;
					}
				}
			} else {
				// For front or back views, the object's height above the body, plus
				// fullBodyYDelta, picks a z threshold: height 5 gives -0.3825 * 5 + 1.2 = -0.7125,
				// height 0 gives (0 - 4) / -17 about 0.235; objects further back in z than that
				// are viewed from behind.
				float yCoord = posBounds.center.y - fullBody.transform.position.y + fullBodyYDelta;
				if (selectedObjectName != null && selectedObjectName.IndexOf ("posterior") != -1) {
					CameraFunctions.instance.objAniX = 180;
				} else if (selectedObjectName != null && selectedObjectName.IndexOf ("anterior") != -1) {
					CameraFunctions.instance.objAniX = ObjectInspectionCamera.instance.initX;
				} else {
					if (yCoord >= 3){
						if (( -0.3825f * yCoord + 1.2f ) < (posBounds.center.z - fullBody.transform.position.z)){
							CameraFunctions.instance.objAniX = 180; //Looks at objects From posterior
						}else{
							CameraFunctions.instance.objAniX = ObjectInspectionCamera.instance.initX; //Looks at objects From the anterior
						}
					}else{
						if ( ( (yCoord -4) / -17 ) < (posBounds.center.z - fullBody.transform.position.z)){
							CameraFunctions.instance.objAniX = 180; //Looks at objects From the posterior
						}else{
							CameraFunctions.instance.objAniX = ObjectInspectionCamera.instance.initX; //Looks at objects From the anterior
						}
					}
				}
			}
		}
		
		CameraFunctions.instance.zoomBodyPosition = initBodyPosition;
		
		// Sets newZoom, which the double-click zoom in Update does not set, and leaves
		// gainPerspective unchanged.
		CameraFunctions.instance.newZoom = true;
		
		CameraFunctions.instance.fromX = ObjectInspectionCamera.instance.x;
		CameraFunctions.instance.fromY = ObjectInspectionCamera.instance.y;
		CameraFunctions.instance.fromDistance = ObjectInspectionCamera.instance.distance;
		CameraFunctions.instance.fromBodyPosition = fullBody.transform.position;
		CameraFunctions.instance.fromBodyRotation = fullBody.transform.rotation;
		CameraFunctions.instance.fromPivotPosition = ObjectInspectionCamera.instance.pivotPosition;
		
		CameraFunctions.instance.animationDuration = CameraFunctions.instance.defaultDuration;
		
		CameraFunctions.instance.animationID = "myAnimation";
		CameraFunctions.instance.StartAnimateCamera();
	}
	
	public void ZoomInOnObject(GameObject selectedObject, float anglex, float angley, float yMultiplier) {
		// The parent-resolved bounds set pivot and distance while the object's own bounds choose
		// the view angle; the divisor 8 gives a wider shot than the double-click zoom's 6.
		Bounds parentBounds = DetermineObjectBounds (selectedObject.transform, true, yMultiplier);
		Bounds posBounds = DetermineObjectBounds (selectedObject.transform, false, yMultiplier);
		
		ZoomIn (anglex, angley, parentBounds, posBounds, 8, 1.5f, selectedObject.name);
	}
	
	public void ZoomInOnObjects(List<GameObject> selectedObjects, float anglex, float angley, float yMultiplier) {
		Bounds parentBounds = new Bounds (Vector3.zero, Vector3.zero);
		Bounds posBounds = new Bounds (Vector3.zero, Vector3.zero);
		// Bounds are averaged two at a time, so later objects weigh more: for A, B and C the
		// centre is A/4 + B/4 + C/2. An empty list passes zero-sized bounds, and an object whose
		// bounds are exactly zero is replaced by the next one.
		foreach (GameObject obj in selectedObjects) {
			Bounds newParentBounds = DetermineObjectBounds(obj.transform, true, yMultiplier);
			Bounds newPosBounds = DetermineObjectBounds(obj.transform, false, yMultiplier);
			if (parentBounds == new Bounds(Vector3.zero, Vector3.zero)) {
				parentBounds = newParentBounds;
				posBounds = newPosBounds;
			} else {
				parentBounds.center = (parentBounds.center + newParentBounds.center) / 2;
				parentBounds.size = (parentBounds.size + newParentBounds.size) / 2;
				posBounds.center = (posBounds.center + newPosBounds.center) / 2;
				posBounds.size = (posBounds.size + newPosBounds.size) / 2;
			}
		}
		
		ZoomIn (anglex, angley, parentBounds, posBounds, 9);
	}
	
	public void SetCullingMask(string layerName) {
		// Shows the named layer plus Default, e.g. layer 8 gives 1 << 8 | 1 << 0 = 257.
		SetCullingMask(1 << LayerMask.NameToLayer(layerName) | 1 << LayerMask.NameToLayer("Default"));
	}

	public void SetCullingMask (int layerMask) {
		// Lights under the main camera get the same mask as the camera, and both are assigned only
		// when the mask actually changes.
		if (mainCamera.cullingMask != layerMask) {
			mainCamera.cullingMask = layerMask;
			Light[] lights = mainCamera.GetComponentsInChildren<Light> ();
			foreach (Light l in lights) {
				l.cullingMask = layerMask;
			}
		}
	}

	public void SetLights(bool state) {
		// Lights are switched only when ScaleFactor.retina is set; otherwise the call does
		// nothing.
		if (ScaleFactor.retina){
			Light[] lights = Main_VB.instance.mainCamera.GetComponentsInChildren<Light>();
			foreach(Light l in lights)
			{
				l.enabled = state;
			}
		}
	}
	void LateUpdate() {
		// The inspection camera update waits at least dblClickTime - 0.5 seconds after a press
		// (0.2 s at the usual 0.7) and is skipped in the press frame; after a release
		// mouseDownTime is 0, so it runs every frame.
		if (Time.time - mouseDownTime >= dblClickTime - 0.5f && !clickedThisFrame) {
			ObjectInspectionCamera.instance.MyUpdate (); 
		}
		clickedThisFrame = false;
	}
}
