/*
 * Invokes the serialized init event on the first LateUpdate, then destroys itself.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIInitializer : MonoBehaviour
{
	[SerializeField] protected UnityEvent init;
		
	void LateUpdate()
	{
		init.Invoke();
		Destroy(this);
	}
}
