using UnityEngine;

/// <summary>
/// Makes sure a SampleUI is present, so the GetComponent call in Awake finds one.
/// </summary>
[RequireComponent(typeof(SampleUI))]
public class SampleBase : MonoBehaviour 
{
	private SampleUI ui;
		
	protected virtual string GetHelpText()
	{
		return string.Empty;
	}
	
	public SampleUI UI { get{ return ui; } }
	
	protected virtual void Awake()
	{
		ui = GetComponent<SampleUI>();
	}

	// Use this for initialization
	protected virtual void Start () {
		// Subclasses supply the text by overriding GetHelpText.
		ui.helpText = GetHelpText();
	}
		
	/// <summary>
	/// Example: a ray from z=-10 with direction z 0.5 gives distance 20 and lands on z=0. If the
	/// direction's z is zero, the distance is infinite.
	/// </summary>
	public static Vector3 GetWorldPos(Vector2 screenPos)
	{
		Ray cameraRay = Camera.main.ScreenPointToRay(screenPos);

		// Find the distance to the plane we're dragging on
		// We assume we're dragging in the plane z=0 and that the camera isn't aligned with it
		// scale = (p0-p) . n / (d . n)
		// where p0 is the ray origin, p is a point in the plane (anything, we choose 0), 
		// n is the plane's normal (Z) and d is the ray direction
		float distanceToPlane = -cameraRay.origin.z / cameraRay.direction.z;
		
		// Project out the appropriate distance and return
		return cameraRay.GetPoint(distanceToPlane);
	}
	
	/// <summary>
	/// Needs a camera tagged MainCamera, and returns the nearest hit object or null.
	/// </summary>
	public static GameObject PickObject(Vector2 screenPos)
	{
		// Find where our cursor/finger is
		Ray cursorRay = Camera.main.ScreenPointToRay(screenPos);

		RaycastHit hitInfo;
		
		// Test the ray against the scene's colliders
		if( Physics.Raycast(cursorRay, out hitInfo) ) {
			// Return the collided object
			return hitInfo.collider.gameObject;
		}
		
		// Nothing happened...
		return null;
	}
}
