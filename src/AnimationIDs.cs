/*
 * Enumerates three animation identifiers, numbered 0 to 2 in declaration order.
 */
using UnityEngine;

public enum AnimationIDs{
	Test1,
	Test2,
	Test3
}
