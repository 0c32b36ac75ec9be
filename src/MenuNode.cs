/*
 * Component that only stores a scene name, settable from the inspector.
 */
using UnityEngine;

public class MenuNode : MonoBehaviour {
	public string sceneName;
	
}
