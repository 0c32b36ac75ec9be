/*
 * Switches anatomy structures between hidden, shown and transparent, and points the camera at
 * them. The ID-based calls look up a structure in SystemLoader.instance.activeStructures. The
 * hide, show and transparency calls may then use the duplicate registered for that ID, but only
 * while the duplicate's renderer is enabled. Each state change runs first on the structure's
 * matching exceptions through RunOnMatchingExceptions, then on the structure itself. A node
 * without a Renderer is handled by walking its children, with the same duplicate swap for each
 * child. Zooming writes target and start values into CameraFunctions.instance and then starts its
 * animation.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VisibilityFunctions: Singleton<VisibilityFunctions>{
     /// <summary>
     /// Holds objects shown by ShowObjectByID, keyed by UtilityFunctions.GetID. An ID keeps the
     /// first object stored for it, because later shows skip IDs that are already present.
     /// </summary>
     public Dictionary<string,GameObject> addedObjects;

     public VisibilityFunctions(){
	     addedObjects = new Dictionary<string,GameObject>();
     }
     
	
	//will disable the renderer for the object and its descendents
	public void HideObjectByID(string IDValue){
		GameObject obj = SystemLoader.instance.activeStructures[IDValue];
		if (obj!=null){
			SystemLoader.instance.RunOnMatchingExceptions(obj, current=>{
				if (current!=null){
					if (current.GetComponent<Renderer>()!=null){
						current.GetComponent<Renderer>().enabled=false;
						current.tag="solidObject";
					} else {
						HideChildren(current.transform);
					}
				}
			});
		}

		// The duplicate swap happens after the exceptions pass. Exceptions are therefore found
		// from the original structure, while the final hide below acts on the duplicate when one
		// is used.
		if(SystemLoader.instance.TryGetDuplicate(IDValue, out GameObject duplicateObject) && duplicateObject.transform.GetComponent<Renderer>().enabled){
			obj = duplicateObject;
		}

		if (obj!=null){
			if (obj.GetComponent<Renderer>()!=null){
				obj.GetComponent<Renderer>().enabled=false;
				obj.tag = "solidObject";
			} else {
				HideChildren(obj.transform);
			}
		}
	}




	/// <summary>
	/// Visits each direct child and uses the child's registered duplicate instead when that
	/// duplicate's renderer is enabled. A child with a Renderer is hidden and its own children are
	/// left untouched. Only children without a Renderer are recursed into, so the descent stops at
	/// the first rendered level of each branch.
	/// </summary>
	private void HideChildren(Transform obj){
		if (obj.childCount != 0){
			GameObject duplicateObject = null;
			foreach(Transform child in obj.transform){
				Transform duplicateChild = child;
				if(SystemLoader.instance.TryGetDuplicate(UtilityFunctions.GetID(child.gameObject), out duplicateObject) && duplicateObject.transform.GetComponent<Renderer>().enabled){
					duplicateChild = duplicateObject.transform;
				}
				if (duplicateChild.GetComponent<Renderer>()!=null){
					duplicateChild.GetComponent<Renderer>().enabled = false;
					duplicateChild.tag = "solidObject";
				} else {
					HideChildren(duplicateChild);
				}
			}
		}
	}

	/// <summary>
	/// Undoes hiding: it enables renderers, restores each material's shader from shaderHash by
	/// material name, reapplies an alpha and sets the tag to "solidObject". It also records every
	/// node it handles in addedObjects.
	/// </summary>
	public void ShowObjectByID(string IDValue){
		float  alpha;
		GameObject obj = SystemLoader.instance.activeStructures[IDValue];

		// adjust the layers
		if (obj.layer != 0){
			// The layer is reset on the structure taken from activeStructures, before the
			// duplicate swap below, so a duplicate's layer is not set here.
			UtilityFunctions.SetLayer(obj,0);
		}


		// Unlike HideObjectByID, the swap comes before the exceptions pass, so exceptions are
		// matched against the duplicate when one is used.
		if(SystemLoader.instance.TryGetDuplicate(IDValue, out GameObject duplicateObject) && duplicateObject.transform.GetComponent<Renderer>().enabled){
			obj = duplicateObject;
		}



		// handle the object
		SystemLoader.instance.RunOnMatchingExceptions(obj, current=>{
			// Exceptions take their alpha from the material's _OrigColor property, not from its
			// current color.
			if (current.GetComponent<Renderer>()!=null){
				current.GetComponent<Renderer>().enabled=true;
				foreach (Material mat in  current.GetComponent<Renderer>().materials){
					alpha = mat.GetColor("_OrigColor").a;
					mat.shader = SystemLoader.instance.shaderHash[mat.name];
					UtilityFunctions.ModifySingleColor(mat, 3, alpha);
				}
				current.tag = "solidObject";
			}
			else{
				ShowChildren(current.transform);
			}
			// Registers an ID only if it is absent, so an earlier entry for the same ID is never
			// overwritten.
			if (!addedObjects.ContainsKey(UtilityFunctions.GetID(current))){
				addedObjects[UtilityFunctions.GetID(current)] = current;
			}
		});
		if (obj.GetComponent<Renderer>()!=null){
			obj.GetComponent<Renderer>().enabled=true;
			foreach (Material mat in  obj.GetComponent<Renderer>().materials){
				// The structure itself keeps its current alpha. The exception is a material still
				// on transSecretShader whose stored shader in shaderHash differs; it gets alpha 1
				// instead, so an object made transparent returns opaque.
				alpha = mat.color.a;
				if (mat.shader == SystemLoader.instance.colorManager.transSecretShader && SystemLoader.instance.shaderHash.ContainsKey(mat.name) && SystemLoader.instance.shaderHash[mat.name] != SystemLoader.instance.colorManager.transSecretShader){
					mat.shader = SystemLoader.instance.shaderHash[mat.name];
					UtilityFunctions.ModifySingleColor(mat, 3, 1f);
				} else {
					mat.shader = SystemLoader.instance.shaderHash[mat.name];
					UtilityFunctions.ModifySingleColor(mat, 3, alpha);
				}
			}
			obj.tag = "solidObject";
		}
		else{
			ShowChildren(obj.transform);
		}
		if (!addedObjects.ContainsKey(UtilityFunctions.GetID(obj))){
			addedObjects[UtilityFunctions.GetID(obj)] = obj;
		}
	}

     

	/// <summary>
	/// Walks children the same way HideChildren does, swapping in enabled duplicates and recursing
	/// only through children without a Renderer. Rendered children get their stored shader back and
	/// the alpha from _OrigColor.
	/// </summary>
	private void ShowChildren(Transform obj){
		if (obj.childCount != 0){
			GameObject duplicateObject = null;
			foreach(Transform child in obj.transform){
				Transform duplicateChild = child;
				if(SystemLoader.instance.TryGetDuplicate(UtilityFunctions.GetID(child.gameObject), out duplicateObject) && duplicateObject.transform.GetComponent<Renderer>().enabled){
					duplicateChild = duplicateObject.transform;
				}
				if (duplicateChild.GetComponent<Renderer>()!=null){
					duplicateChild.GetComponent<Renderer>().enabled = true;
					foreach (Material mat in  duplicateChild.GetComponent<Renderer>().materials){
						float alpha = mat.GetColor("_OrigColor").a;
						mat.shader = SystemLoader.instance.shaderHash[mat.name];
						UtilityFunctions.ModifySingleColor(mat, 3, alpha);
					}
					duplicateChild.tag = "solidObject";
				}
				else{
					ShowChildren(duplicateChild);
				}
			}
		}
	}

//	will make the object and children transparent
public void TransparentObjectByID(string IDValue){
		// Gives every material transSecretShader and the transLevel alpha, then enables the
		// renderer. A hidden structure therefore reappears as transparent, tagged "transObject".
		// As in ShowObjectByID, the duplicate swap comes before the exceptions pass.
		GameObject obj = SystemLoader.instance.activeStructures[IDValue];

		if(SystemLoader.instance.TryGetDuplicate(IDValue, out GameObject duplicateObject) && duplicateObject.transform.GetComponent<Renderer>().enabled){
			obj = duplicateObject;
		}
		
		SystemLoader.instance.RunOnMatchingExceptions(obj, current=>{
			if (current.GetComponent<Renderer>()!=null){
				foreach (Material mat in  current.GetComponent<Renderer>().materials){
					mat.shader = SystemLoader.instance.colorManager.transSecretShader;
					UtilityFunctions.ModifySingleColor(mat, 3, SystemLoader.instance.colorManager.transLevel);
				}
				current.GetComponent<Renderer>().enabled=true;
				current.tag = "transObject";
			}
			else{
				TransparentChildren(current.transform);
			}
		});
		if (obj.GetComponent<Renderer>()!=null){
			foreach (Material mat in  obj.GetComponent<Renderer>().materials){
				mat.shader = SystemLoader.instance.colorManager.transSecretShader;
				UtilityFunctions.ModifySingleColor(mat, 3, SystemLoader.instance.colorManager.transLevel);
			}
			obj.GetComponent<Renderer>().enabled = true;
			obj.tag = "transObject";
		}
		else{
			TransparentChildren(obj.transform);
		}
	}

	// goes over layer to make transparent
	private void TransparentChildren(Transform obj){
		if (obj.childCount != 0){
			GameObject duplicateObject = null;
			foreach(Transform child in obj.transform){
				Transform duplicateChild = child;
				if(SystemLoader.instance.TryGetDuplicate(UtilityFunctions.GetID(child.gameObject), out duplicateObject) && duplicateObject.transform.GetComponent<Renderer>().enabled){
					duplicateChild = duplicateObject.transform;
				}
				if (duplicateChild.GetComponent<Renderer>()!=null){
					foreach (Material mat in  duplicateChild.GetComponent<Renderer>().materials){
						mat.shader = SystemLoader.instance.colorManager.transSecretShader;
						UtilityFunctions.ModifySingleColor(mat, 3, SystemLoader.instance.colorManager.transLevel);
					}
					duplicateChild.GetComponent<Renderer>().enabled = true;
					duplicateChild.tag = "transObject";
				}
				else{
					TransparentChildren(duplicateChild);
				}
			}
		}
	}

	
	// goes over layer to make all visible things transparent
	public void TransparentAllVisible(){
		// Disabled renderers are skipped, so hidden structures stay hidden while every visible one
		// turns transparent. Unlike TransparentObjectByID, this enables no renderer.
		SystemLoader.instance.RunOnActiveRenderers(currentRenderer=>{
			if (!currentRenderer.enabled){
				return;
			}
			foreach(Material mat in  currentRenderer.materials){
				mat.shader = SystemLoader.instance.colorManager.transSecretShader;
				UtilityFunctions.ModifySingleColor(mat, 3, SystemLoader.instance.colorManager.transLevel);
			}
			currentRenderer.transform.tag = "transObject";
		});
	}

	// zooms camera in on the object along it's best axis
	// - or, if object is the 'saved views' parent object, does nothing
	// - or, is the Human Body body, uses the camera to default screen positions
	
	public void ZoomObjectByID(string IDValue){
		// Picks one of three paths. A structure with a Renderer is framed by its own bounds. The
		// anatomy container's parent resets the camera to its defaults. Anything else is framed by
		// its rendered descendants, gathered with CalculateGroupCenter. StartAnimateCamera is
		// called only after all target and from fields are set.
		GameObject obj = SystemLoader.instance.activeStructures[IDValue];

		if (obj.name == "Saved Views") {
			return;
		}

		// Set before branching, so all three paths share these two values.
		CameraFunctions.instance.newZoom=true;
    	CameraFunctions.instance.animationStartTime=Time.time;
    	if (obj.transform.GetComponent<Renderer>()!=null){
				CameraFunctions.instance.objAniY = ObjectInspectionCamera.instance.initY;
				// Side test: the view turns sideways when depth exceeds 22/16 of the width. For
				// example, width 2 gives 2*22/16 = 2.75, so a depth of 3 chooses a side angle.
				if ((((obj.transform.GetComponent<Renderer>().bounds.max.x - 
                	obj.transform.GetComponent<Renderer>().bounds.min.x)*22/16) < (obj.transform.GetComponent<Renderer>().bounds.max.z - 
					obj.transform.GetComponent<Renderer>().bounds.min.z))) {
					// "left" is checked first, so a name containing both "left" and "right" gets
					// 90. IndexOf is case-sensitive, so "Left" does not match.
					if (obj.name.IndexOf("left") != -1) {
						CameraFunctions.instance.objAniX = 90;
					} else if (obj.name.IndexOf("right") != -1) {
						CameraFunctions.instance.objAniX = -90;
					} else {
						// Without a side in the name, the bounds center decides: at or below the
						// body's x it gets 90, and above it gets -90.
						if (obj.transform.GetComponent<Renderer>().bounds.center.x - Main_VB.instance.fullBody.transform.position.x <= 0) {
							CameraFunctions.instance.objAniX = 90;
						} else {
							CameraFunctions.instance.objAniX = -90;
						}	
					}
				} else {
					// yDif is the bounds center's height above the body position. It picks which z
					// threshold decides between 180 and initX; "posterior" and "anterior" in the
					// name take precedence.
					float yDif = obj.transform.GetComponent<Renderer>().bounds.center.y - Main_VB.instance.fullBody.transform.position.y;
					if (obj.name.IndexOf("posterior") != -1) {
						CameraFunctions.instance.objAniX = 180;
					} else if (obj.name.IndexOf("anterior") != -1)  {
						CameraFunctions.instance.objAniX = ObjectInspectionCamera.instance.initX;
					} else if (yDif >= 3) {
						// For yDif 4 the threshold is -0.3825*4 + 1.2 = -0.33. A z offset above
						// -0.33 sets 180.
						if ((-0.3825f*yDif + 1.2f) < (obj.transform.GetComponent<Renderer>().bounds.center.z - Main_VB.instance.fullBody.transform.position.z)) {
							CameraFunctions.instance.objAniX = 180;
						} else {
							CameraFunctions.instance.objAniX = ObjectInspectionCamera.instance.initX;
						}
					} else {
						// For yDif 0 the threshold is (0-4)/-17 ≈ 0.235. A z offset above that
						// sets 180, otherwise initX.
						if (((yDif-4)/-17) < (obj.transform.GetComponent<Renderer>().bounds.center.z - Main_VB.instance.fullBody.transform.position.z)) {
							CameraFunctions.instance.objAniX = 180;
						} else {
							CameraFunctions.instance.objAniX = ObjectInspectionCamera.instance.initX;
						}
					}
				}
				// Distance scales with the larger of the width and height, ignoring depth. With
				// distanceMax 10, size.x 1.2 and size.y 3, the distance is 10*3/6 = 5. A tie uses
				// y.
				if (obj.transform.GetComponent<Renderer>().bounds.size.x > obj.transform.GetComponent<Renderer>().bounds.size.y) {
					CameraFunctions.instance.objAniDistance = ObjectInspectionCamera.instance.distanceMax*obj.transform.GetComponent<Renderer>().bounds.size.x/6;
				} else {
					CameraFunctions.instance.objAniDistance = ObjectInspectionCamera.instance.distanceMax* 
					obj.transform.GetComponent<Renderer>().bounds.size.y/6;
				}
				// The pivot is the world-space center of the bounds, and zoomBodyPosition is the
				// body's current position.
				CameraFunctions.instance.objAniPivotPosition = obj.transform.GetComponent<Renderer>().bounds.center;
				CameraFunctions.instance.zoomBodyPosition = Main_VB.instance.fullBody.transform.position;
				CameraFunctions.instance.gainPerspective=true;
				CameraFunctions.instance.animating=true;
				// The from fields capture the current camera and body state as the animation's
				// starting point.
				CameraFunctions.instance.fromX = ObjectInspectionCamera.instance.x;
				CameraFunctions.instance.fromY = ObjectInspectionCamera.instance.y;
				CameraFunctions.instance.fromDistance = ObjectInspectionCamera.instance.distance;
				CameraFunctions.instance.fromBodyPosition = Main_VB.instance.fullBody.transform.position;
				CameraFunctions.instance.fromBodyRotation = Main_VB.instance.fullBody.transform.rotation;
				CameraFunctions.instance.fromPivotPosition = ObjectInspectionCamera.instance.pivotPosition;
				CameraFunctions.instance.animationDuration=CameraFunctions.instance.defaultDuration;
				CameraFunctions.instance.animationID="myAnimation";
				CameraFunctions.instance.StartAnimateCamera();
		} else if (obj ==SystemLoader.instance.anatomyContainer.parent.gameObject) {
			//reset to default position
			CameraFunctions.instance.aniPivotPosition = new Vector3(0,0,0);
			// This path writes the ani* fields rather than objAni*, fixes the pivot at the origin
			// and turns gainPerspective off.
			CameraFunctions.instance.aniDistance = ObjectInspectionCamera.instance.distanceMax;
			CameraFunctions.instance.aniX = ObjectInspectionCamera.instance.initX;
			CameraFunctions.instance.aniY = ObjectInspectionCamera.instance.initY;
			CameraFunctions.instance.zoomBodyPosition = Main_VB.instance.fullBody.transform.position;
			CameraFunctions.instance.gainPerspective=false;
			CameraFunctions.instance.animating=true;
			CameraFunctions.instance.fromX = ObjectInspectionCamera.instance.x;
			CameraFunctions.instance.fromY = ObjectInspectionCamera.instance.y;
			CameraFunctions.instance.fromDistance = ObjectInspectionCamera.instance.distance;
			CameraFunctions.instance.fromBodyPosition = Main_VB.instance.fullBody.transform.position;
			CameraFunctions.instance.fromBodyRotation = Main_VB.instance.fullBody.transform.rotation;
			CameraFunctions.instance.fromPivotPosition = ObjectInspectionCamera.instance.pivotPosition;
			CameraFunctions.instance.animationDuration=CameraFunctions.instance.defaultDuration;
			CameraFunctions.instance.animationID="myAnimation";
			CameraFunctions.instance.StartAnimateCamera();
			
		} else {
			//calculate the min and max bounds of the entire layer's group_object objects
			CameraFunctions.instance.groupMin = new Vector3(100,100,100);
			// The bounds start at opposite sentinels because CalculateGroupCenter only lowers the
			// min and raises the max. With no rendered descendants they stay at 100 and -100,
			// giving diffs of -200 and a pivot at 0.
			CameraFunctions.instance.groupMax = new Vector3(-100,-100,-100);
			CalculateGroupCenter(obj.transform);

			//adjusting the animation view to the desired viewing angle/distance
			float diffX = CameraFunctions.instance.groupMax.x-CameraFunctions.instance.groupMin.x;
			float diffY = CameraFunctions.instance.groupMax.y-CameraFunctions.instance.groupMin.y;
			float diffZ = CameraFunctions.instance.groupMax.z-CameraFunctions.instance.groupMin.z;
			// The pivot is the midpoint of the group bounds. For example, min.x -1 and max.x 3
			// give diffX 4 and a pivot x of 1.
			CameraFunctions.instance.objAniPivotPosition.x = CameraFunctions.instance.groupMin.x+diffX/2;
			CameraFunctions.instance.objAniPivotPosition.y = CameraFunctions.instance.groupMin.y+diffY/2;
			CameraFunctions.instance.objAniPivotPosition.z = CameraFunctions.instance.groupMin.z+diffZ/2;
			if (diffX>diffY)
				CameraFunctions.instance.objAniDistance = ObjectInspectionCamera.instance.distanceMax*diffX/6;
			else
				CameraFunctions.instance.objAniDistance = ObjectInspectionCamera.instance.distanceMax* 
					diffY/6;
			CameraFunctions.instance.objAniY = ObjectInspectionCamera.instance.initY;
			// Uses the same 22/16 side test as the single-object path, but only the sign of the
			// pivot's x picks the side; names are not checked.
			if ((diffX*22/16) < diffZ) {
				if (CameraFunctions.instance.objAniPivotPosition.x <= 0) {
					CameraFunctions.instance.objAniX = 90;
				} else {
					CameraFunctions.instance.objAniX = -90;
				}
			} else {
				// Unlike the single-object case, yDif and the pivot's x and z are used as they are,
				// since group bounds are already relative to the body position.
				float yDif = CameraFunctions.instance.objAniPivotPosition.y;
				if (yDif >= 3) {
					if ((-0.3825f*yDif + 1.2f) < CameraFunctions.instance.objAniPivotPosition.z) {
						CameraFunctions.instance.objAniX = 180;
					} else {
						CameraFunctions.instance.objAniX = ObjectInspectionCamera.instance.initX;
					}
				} else {
					if (((yDif-4)/-17) < CameraFunctions.instance.objAniPivotPosition.z) {
						CameraFunctions.instance.objAniX = 180;
					} else {
						CameraFunctions.instance.objAniX = ObjectInspectionCamera.instance.initX;
					}
				}
			}
			// Uses initBodyPosition here, whereas the other two paths use the body's current
			// position.
			CameraFunctions.instance.zoomBodyPosition = Main_VB.instance.initBodyPosition;
			// parentSelect applies once. It copies the current orbit angles and the computed
			// distance and pivot into the ani* fields, then clears itself.
			if (Main_VB.instance.parentSelect) {
				CameraFunctions.instance.aniX = ObjectInspectionCamera.instance.x;
				CameraFunctions.instance.aniY = ObjectInspectionCamera.instance.y;
				CameraFunctions.instance.aniDistance = CameraFunctions.instance.objAniDistance;
				CameraFunctions.instance.aniPivotPosition = CameraFunctions.instance.objAniPivotPosition;
				CameraFunctions.instance.gainPerspective=false;
				Main_VB.instance.parentSelect = false;
			} else {
				CameraFunctions.instance.gainPerspective=true;
			}
			CameraFunctions.instance.animating=true;
			CameraFunctions.instance.fromX = ObjectInspectionCamera.instance.x;
			CameraFunctions.instance.fromY = ObjectInspectionCamera.instance.y;
			CameraFunctions.instance.fromDistance = ObjectInspectionCamera.instance.distance;
			CameraFunctions.instance.fromBodyPosition = Main_VB.instance.fullBody.transform.position;
			CameraFunctions.instance.fromBodyRotation = Main_VB.instance.fullBody.transform.rotation;
			CameraFunctions.instance.fromPivotPosition = ObjectInspectionCamera.instance.pivotPosition;
			CameraFunctions.instance.animationDuration=CameraFunctions.instance.defaultDuration;
			CameraFunctions.instance.animationID="myAnimation";
			CameraFunctions.instance.StartAnimateCamera();
			
		}
	}

	//finds the layer's objects minimum and maximum values for x y and z
	public void CalculateGroupCenter(Transform obj){
		// Accumulates into CameraFunctions.instance.groupMin and groupMax, so callers must reset
		// them first, as ZoomObjectByID does. Only descendants count, not obj itself. A child with
		// a Renderer adds its bounds and its own children are skipped, while a child without a
		// Renderer is recursed into.
		if (obj.childCount != 0){
			foreach(Transform child in obj.transform){
				if (child.transform.GetComponent<Renderer>()!=null){
					// Bounds are taken relative to the body's position. For example, bounds.min.x
					// 2.5 with the body at x 1 gives 1.5, which replaces a groupMin.x of 100.
					if (child.transform.GetComponent<Renderer>().bounds.min.x - Main_VB.instance.fullBody.transform.position.x < CameraFunctions.instance.groupMin.x){
						CameraFunctions.instance.groupMin.x = child.transform.GetComponent<Renderer>().bounds.min.x - Main_VB.instance.fullBody.transform.position.x;
					}
					if (child.transform.GetComponent<Renderer>().bounds.min.y - Main_VB.instance.fullBody.transform.position.y < CameraFunctions.instance.groupMin.y){
						CameraFunctions.instance.groupMin.y = child.transform.GetComponent<Renderer>().bounds.min.y - Main_VB.instance.fullBody.transform.position.y;
					}
					if (child.transform.GetComponent<Renderer>().bounds.min.z - Main_VB.instance.fullBody.transform.position.z < CameraFunctions.instance.groupMin.z){
						CameraFunctions.instance.groupMin.z = child.transform.GetComponent<Renderer>().bounds.min.z - Main_VB.instance.fullBody.transform.position.z;
					}				
					if (child.transform.GetComponent<Renderer>().bounds.max.x - Main_VB.instance.fullBody.transform.position.x > CameraFunctions.instance.groupMax.x){
						CameraFunctions.instance.groupMax.x = child.transform.GetComponent<Renderer>().bounds.max.x - Main_VB.instance.fullBody.transform.position.x;
					}
					if (child.transform.GetComponent<Renderer>().bounds.max.y - Main_VB.instance.fullBody.transform.position.y > CameraFunctions.instance.groupMax.y){
						CameraFunctions.instance.groupMax.y = child.transform.GetComponent<Renderer>().bounds.max.y - Main_VB.instance.fullBody.transform.position.y;
					}
					if (child.transform.GetComponent<Renderer>().bounds.max.z - Main_VB.instance.fullBody.transform.position.z > CameraFunctions.instance.groupMax.z){
						CameraFunctions.instance.groupMax.z = child.transform.GetComponent<Renderer>().bounds.max.z - Main_VB.instance.fullBody.transform.position.z;
					}
				}
				else{
					CalculateGroupCenter(child);
				}
			}
		}
	}
}
