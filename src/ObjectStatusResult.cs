/*
 * Lists disabled and transparent objects; both flags start true, so an empty result reports all
 * disabled and all transparent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ObjectStatusResult
{
	public List<GameObject> disabledObjects = new List<GameObject>();
	public bool allDisabled = true;
	
	public List<GameObject> transparentObjects = new List<GameObject>();
	public bool allTransparent = true;
}
