using UnityEngine;

// This class renders a line between the this object and a draggable trail
public class DragTrail : MonoBehaviour {
	
	/// <summary>
	/// Must be assigned; Start makes a copy of it under this object.
	/// </summary>
	public LineRenderer lineRendererPrefab;
	
	private LineRenderer lineRenderer;
	
	// Use this for initialization
	void Start() {
		
		// Create a copy of the line renderer
		this.lineRenderer = Instantiate(this.lineRendererPrefab, transform.position, transform.rotation) as LineRenderer;
		
		// Keep the trail as a child of this object
		this.lineRenderer.transform.parent = this.transform;
		
		// Disable the line renderer until we need it
		this.lineRenderer.enabled = false;
	}
	
	/// <summary>
	/// Both ends start at this object, so the line has no length until Update moves the far end.
	/// </summary>
	void OnDragBegin() {
		
		// Turn the trail on when dragging begins
		this.lineRenderer.enabled = true;
		
		// Set the near end of the trail to this object
		this.lineRenderer.SetPosition( 0, transform.position );
		
		// Start the far end of the trail at this object too
		this.lineRenderer.SetPosition( 1, transform.position );
		
		// Taper the trail from a thin start to the width of the object
		this.lineRenderer.SetWidth( 0.01f, transform.localScale.x );
	}
	
	void OnDragEnd() {
		
		// Turn the trail off when dragging ends
		this.lineRenderer.enabled = false;
	}
	
	/// <summary>
	/// Point 0 stays where dragging began and point 1 follows the object, so the line runs from the
	/// drag start to here.
	/// </summary>
	void Update() {
		
		// Update the far end of the trail as this object moves
		if( this.lineRenderer.enabled )
			this.lineRenderer.SetPosition(1, transform.position);
	}
}
