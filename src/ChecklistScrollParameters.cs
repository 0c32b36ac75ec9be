/*
 * Holds the link prefab and instantiates a copy as the last child of a given transform, keeping
 * the prefab's local layout values.
 */
using UnityEngine;

[System.Serializable, ExecuteInEditMode]
public class ChecklistScrollParameters : SingletonParam<ChecklistScrollParameters>
{
	[SerializeField] protected GameObject m_LinkPrefab;

	public GameObject GetLinkObject(Transform obj)
	{
		var trans = Object.Instantiate(SingletonParam<ChecklistScrollParameters>.instance.m_LinkPrefab).transform;
		trans.SetParent(obj, false);
		trans.SetAsLastSibling();
		return trans.gameObject;
	}
}
