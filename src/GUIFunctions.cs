/*
 * Switches scene renderers between visible, hidden, transparent and solid, either for the
 * selection or for everything else, and records each object's state in visibilityHash under its ID
 * (0 solid, 1 transparent, 2 hidden). The "Others" methods walk every renderer from
 * RunOnActiveRenderers and split them by whether the first material's RGB still matches its
 * _OrigColor; they then show the selected objects' matching exceptions again. The two undo strings
 * are the only state kept here. HideOthers fills them on its first call and restores from them on
 * the next, and each other method except DragBody clears them, so a later HideOthers starts over.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public static class GUIFunctions
{
	// Both start empty, as ClearOthersTimelines leaves them, so the first HideOthers takes a
	// snapshot.
	static string undoHideTimeline = string.Empty;
	static string undoHideTransTimeline = string.Empty;

	/// <summary>
	/// True while HideOthers holds a snapshot, meaning its next call restores instead of hiding.
	/// </summary>
	public static bool hasTimeline
	{
		get { return undoHideTimeline != string.Empty; }
	}

	/// <summary>
	/// Dropping both snapshots means that once visibility is changed another way, a pending
	/// HideOthers restore is discarded.
	/// </summary>
	public static void ClearOthersTimelines()
	{
		undoHideTimeline = string.Empty;
		undoHideTransTimeline = string.Empty;
	}

	/// <summary>
	/// With a selection, enabled renderers whose RGB matches go transparent, mismatching ones are
	/// made visible and solid, and disabled matching ones stay hidden. With no selection, every
	/// renderer turns transparent and is recorded as 1, whatever its enabled state.
	/// </summary>
	public static void TransparentOthers(string inValue)
	{
		ClearOthersTimelines();

		if (MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects.Count > 0)
		{
			MonoBehaviourSingleton<SystemLoader>.instance.RunOnActiveRenderers(delegate (Renderer currentRenderer)
			{
				// The test colour is _OrigColor carrying the current alpha, so the comparison
				// ignores alpha and checks only RGB: original (1,0,0,1) drawn at (1,0,0,0.3)
				// matches, while (0,1,0,0.3) does not.
				Color testColor = currentRenderer.material.GetColor("_OrigColor");
				testColor.a = currentRenderer.material.color.a;

				if (currentRenderer.material.color == testColor)
				{
					if (currentRenderer.enabled)
					{
						MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash[UtilityFunctions.GetID(currentRenderer.gameObject)] = 1;

						foreach (Material newMaterial in currentRenderer.materials)
						{
							// Every material on the renderer gets the transparent shader and
							// colorManager.transLevel as alpha, although only the first material
							// decided the branch.
							newMaterial.shader = MonoBehaviourSingleton<SystemLoader>.instance.colorManager.transSecretShader;
							UtilityFunctions.ModifySingleColor(newMaterial, 3, MonoBehaviourSingleton<SystemLoader>.instance.colorManager.transLevel);
						}
						currentRenderer.transform.tag = "transObject";
					}
				}
				else
				{
					// A renderer whose RGB departs from _OrigColor is forced visible and put back
					// on the shader stored in shaderHash under its material's name.
					currentRenderer.enabled = true;
					foreach (Material newMaterial in currentRenderer.materials)
					{
						// Alpha is read from _OrigColor, so each material returns to its own
						// original opacity rather than to 1.
						float alpha = newMaterial.GetColor("_OrigColor").a;
						newMaterial.shader = MonoBehaviourSingleton<SystemLoader>.instance.shaderHash[newMaterial.name];
						UtilityFunctions.ModifySingleColor(newMaterial, 3, alpha);
					}

					MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash[UtilityFunctions.GetID(currentRenderer.gameObject)] = 0;
					currentRenderer.transform.tag = "solidObject";
				}
			});

			// Exceptions matching each selected object are shown after the pass, so they end
			// visible whatever the pass did to them.
			for (int i = 0; i < MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects.Count; i++)
			{
				MonoBehaviourSingleton<SystemLoader>.instance.RunOnMatchingExceptions(MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects[i], delegate (GameObject obj)
				{
					Singleton<VisibilityFunctions>.instance.ShowObjectByID(UtilityFunctions.GetID(obj));
				});
			}
		}
		else
		{
			MonoBehaviourSingleton<SystemLoader>.instance.RunOnActiveRenderers(delegate (Renderer currentRenderer)
			{
				MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash[UtilityFunctions.GetID(currentRenderer.gameObject)] = 1;

				foreach (Material newMaterial in currentRenderer.materials)
				{
					newMaterial.shader = MonoBehaviourSingleton<SystemLoader>.instance.colorManager.transSecretShader;
					UtilityFunctions.ModifySingleColor(newMaterial, 3, MonoBehaviourSingleton<SystemLoader>.instance.colorManager.transLevel);
				}
				currentRenderer.transform.tag = "transObject";
			});
		}
	}

	public static void HideOthers(string inValue)
	{
		// An empty snapshot means this is a hide call. Both timelines are generated before
		// anything changes, so they hold the state from before the hide. With no selection, only
		// the snapshot is taken and nothing is hidden.
		if (undoHideTimeline == string.Empty)
		{
			// store off the current visibility state, store it off to the undoHide strings
			undoHideTimeline = HistoryManager.GenerateTimeline(false);
			undoHideTransTimeline = HistoryManager.GenerateTransTimeline(false);

			if (MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects.Count > 0)
			{
				MonoBehaviourSingleton<SystemLoader>.instance.RunOnActiveRenderers(delegate (Renderer currentRenderer)
				{
					Color testColor = currentRenderer.material.GetColor("_OrigColor");
					testColor.a = currentRenderer.material.color.a;

					if (currentRenderer.material.color == testColor)
					{
						// Only renderers that were visible are recorded as 2. A renderer that was
						// already hidden keeps its existing entry but is still disabled.
						if (currentRenderer.enabled)
						{
							MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash[UtilityFunctions.GetID(currentRenderer.gameObject)] = 2;
						}

						currentRenderer.enabled = false;
						currentRenderer.transform.tag = "solidObject";
					}
					else
					{
						// A mismatching renderer is made solid and visible rather than hidden, the
						// same way TransparentOthers treats it.
						currentRenderer.enabled = true;
						foreach (Material newMaterial in currentRenderer.materials)
						{
							float alpha = newMaterial.GetColor("_OrigColor").a;
							newMaterial.shader = MonoBehaviourSingleton<SystemLoader>.instance.shaderHash[newMaterial.name];
							UtilityFunctions.ModifySingleColor(newMaterial, 3, alpha);
						}

						MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash[UtilityFunctions.GetID(currentRenderer.gameObject)] = 0;
						currentRenderer.transform.tag = "solidObject";
					}
				});

				for (int i = 0; i < MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects.Count; i++)
				{
					MonoBehaviourSingleton<SystemLoader>.instance.RunOnMatchingExceptions(MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects[i], delegate (GameObject obj)
					{
						Singleton<VisibilityFunctions>.instance.ShowObjectByID(UtilityFunctions.GetID(obj));
					});
				}
			}
		}
		else
		{
			// already stored off visibility state, re-init the timeline we have stored off!
			if (inValue == "trans")
			{
				// "trans" restores from the transparency timeline and any other value from the
				// plain one; both were taken by the same earlier call.
				MonoBehaviourSingleton<TimelineManagerFunctions>.instance.StartInitTimeline(undoHideTransTimeline, false, false);
			}
			else
			{
				MonoBehaviourSingleton<TimelineManagerFunctions>.instance.StartInitTimeline(undoHideTimeline, false, false);
			}

			// Clearing after a restore makes the next call take a fresh snapshot, so repeated
			// calls alternate between hiding and restoring.
			ClearOthersTimelines();
		}
	}

	/// <summary>
	/// With no selection, nothing changes apart from the snapshots being cleared.
	/// </summary>
	public static void SolidOthers()
	{
		ClearOthersTimelines();

		if (MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects.Count > 0)
		{
			MonoBehaviourSingleton<SystemLoader>.instance.RunOnActiveRenderers(delegate (Renderer currentRenderer)
			{
				Color testColor = currentRenderer.material.GetColor("_OrigColor");
				testColor.a = currentRenderer.material.color.a;

				// A mismatching renderer is forced visible. Matching renderers are restored only
				// when they are already enabled, so objects hidden by HideOthers stay hidden.
				if (currentRenderer.material.color != testColor)
				{
					currentRenderer.enabled = true;
				}

				if (currentRenderer.enabled)
				{
					foreach (Material newMaterial in currentRenderer.materials)
					{
						float alpha = newMaterial.GetColor("_OrigColor").a;
						newMaterial.shader = MonoBehaviourSingleton<SystemLoader>.instance.shaderHash[newMaterial.name];
						UtilityFunctions.ModifySingleColor(newMaterial, 3, alpha);
					}

					MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash[UtilityFunctions.GetID(currentRenderer.gameObject)] = 0;
					currentRenderer.transform.tag = "solidObject";
				}
			});

			for (int i = 0; i < MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects.Count; i++)
			{
				MonoBehaviourSingleton<SystemLoader>.instance.RunOnMatchingExceptions(MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects[i], delegate (GameObject obj)
				{
					Singleton<VisibilityFunctions>.instance.ShowObjectByID(UtilityFunctions.GetID(obj));
				});
			}
		}
	}

	/// <summary>
	/// Makes every renderer visible and solid at its original alpha with entry 0, then hides the
	/// current frame's disabled objects again.
	/// </summary>
	public static void ShowAll(string inValue)
	{
		ClearOthersTimelines();

		MonoBehaviourSingleton<SystemLoader>.instance.RunOnActiveRenderers(delegate (Renderer currentRenderer)
		{
			currentRenderer.enabled = true;
			foreach (Material newMaterial in currentRenderer.materials)
			{
				float alpha = newMaterial.GetColor("_OrigColor").a;
				newMaterial.shader = MonoBehaviourSingleton<SystemLoader>.instance.shaderHash[newMaterial.name];
				UtilityFunctions.ModifySingleColor(newMaterial, 3, alpha);
			}

			MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash[UtilityFunctions.GetID(currentRenderer.gameObject)] = 0;
			currentRenderer.transform.tag = "solidObject";
		});

		// The re-hide is skipped when inValue is "initTimeline". The Count guard keeps the index
		// in range: a lastExecutedFrame of 2 needs at least 3 entries in disabledObjects.
		if (inValue != "initTimeline" && MonoBehaviourSingleton<TimelineManagerFunctions>.instance.disabledObjects.Count > MonoBehaviourSingleton<TimelineManagerFunctions>.instance.lastExecutedFrame)
		{
			Dictionary<string, GameObject> objectDictionary = MonoBehaviourSingleton<TimelineManagerFunctions>.instance.disabledObjects[MonoBehaviourSingleton<TimelineManagerFunctions>.instance.lastExecutedFrame];
			foreach (string key in objectDictionary.Keys)
			{
				Singleton<VisibilityFunctions>.instance.HideObjectByID(key);
				// Removing the key instead of writing 2 leaves these hidden objects with no entry
				// in visibilityHash.
				MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash.Remove(key);
			}
		}
	}

	/// <summary>
	/// Stops camera animation and applies camera keyframe 0.
	/// </summary>
	public static void ResetView(string inValue)
	{
		ClearOthersTimelines();

		MonoBehaviourSingleton<CameraFunctions>.instance.animating = false;

		// GetInt returns 0 for a missing key, so an unset value takes the else branch. From 22 up,
		// timelinePlay is true only during the call and ends false, even if it was true before.
		if (PlayerPrefs.GetInt("_load_content") >= 22)
		{
			MonoBehaviourSingleton<TimelineManagerFunctions>.instance.timelinePlay = true;
			MonoBehaviourSingleton<TimelineManagerFunctions>.instance.ExecuteKeyframeCamera(0);
			MonoBehaviourSingleton<TimelineManagerFunctions>.instance.timelinePlay = false;
		}
		else
		{
			MonoBehaviourSingleton<TimelineManagerFunctions>.instance.ExecuteKeyframeCamera(0);
		}
	}

	/// <summary>
	/// Like the other *SelectedObjects methods, this changes each selected object that has a
	/// Renderer directly and writes its entry; matching exceptions go through VisibilityFunctions
	/// by ID even when the object has no Renderer.
	/// </summary>
	public static void HideSelectedObjects()
	{
		ClearOthersTimelines();

		for (int i = 0; i < MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects.Count; ++i)
		{
			GameObject currentSelectedObject = MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects[i];
			if (currentSelectedObject.GetComponent<Renderer>() != null)
			{
				currentSelectedObject.GetComponent<Renderer>().enabled = false;
				currentSelectedObject.tag = "solidObject";
				MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash[UtilityFunctions.GetID(currentSelectedObject)] = 2;
			}
			MonoBehaviourSingleton<SystemLoader>.instance.RunOnMatchingExceptions(currentSelectedObject, delegate (GameObject obj)
			{
				Singleton<VisibilityFunctions>.instance.HideObjectByID(UtilityFunctions.GetID(obj));
			});
		}
	}

	public static void ShowSelectedObjects()
	{
		ClearOthersTimelines();

		for (int i = 0; i < MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects.Count; ++i)
		{
			GameObject currentSelectedObject = MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects[i];
			if (currentSelectedObject.GetComponent<Renderer>() != null)
			{
				currentSelectedObject.GetComponent<Renderer>().enabled = true;
				// Enabling leaves the shader as it is, so the entry follows the first material's
				// current alpha: 0.3 records 1, and 1.0 records 0.
				if (currentSelectedObject.GetComponent<Renderer>().materials[0].color.a < 1.0f)
				{
					MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash[UtilityFunctions.GetID(currentSelectedObject)] = 1;
				}
				else
				{
					MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash[UtilityFunctions.GetID(currentSelectedObject)] = 0;
				}
			}
			MonoBehaviourSingleton<SystemLoader>.instance.RunOnMatchingExceptions(currentSelectedObject, delegate (GameObject obj)
			{
				Singleton<VisibilityFunctions>.instance.ShowObjectByID(UtilityFunctions.GetID(obj));
			});
		}
	}

	/// <summary>
	/// The enabled state is not touched, so a selected object that is hidden gets the transparent
	/// material and entry 1 but stays disabled.
	/// </summary>
	public static void TransparentSelectedObjects()
	{
		ClearOthersTimelines();

		for (int i = 0; i < MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects.Count; ++i)
		{
			GameObject currentSelectedObject = MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects[i];
			if (currentSelectedObject.GetComponent<Renderer>() != null)
			{
				foreach (Material newMaterial in currentSelectedObject.GetComponent<Renderer>().materials)
				{
					newMaterial.shader = MonoBehaviourSingleton<SystemLoader>.instance.colorManager.transSecretShader;
					UtilityFunctions.ModifySingleColor(newMaterial, 3, MonoBehaviourSingleton<SystemLoader>.instance.colorManager.transLevel);
				}
				currentSelectedObject.tag = "transObject";
				MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash[UtilityFunctions.GetID(currentSelectedObject)] = 1;
			}
			MonoBehaviourSingleton<SystemLoader>.instance.RunOnMatchingExceptions(currentSelectedObject, delegate (GameObject obj)
			{
				Singleton<VisibilityFunctions>.instance.TransparentObjectByID(UtilityFunctions.GetID(obj));
			});
		}
	}

	public static void SolidSelectedObjects()
	{
		ClearOthersTimelines();

		for (int i = 0; i < MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects.Count; ++i)
		{
			GameObject currentSelectedObject = MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects[i];
			if (currentSelectedObject.GetComponent<Renderer>() != null)
			{
				currentSelectedObject.GetComponent<Renderer>().enabled = true;

				foreach (Material newMaterial in currentSelectedObject.GetComponent<Renderer>().materials)
				{
					float alpha = newMaterial.GetColor("_OrigColor").a;
					// The original alpha is read before the shader is swapped back from shaderHash
					// by material name.
					newMaterial.shader = MonoBehaviourSingleton<SystemLoader>.instance.shaderHash[newMaterial.name];
					UtilityFunctions.ModifySingleColor(newMaterial, 3, alpha);
				}
				currentSelectedObject.tag = "solidObject";
				MonoBehaviourSingleton<TimelineManagerFunctions>.instance.visibilityHash[UtilityFunctions.GetID(currentSelectedObject)] = 0;
			}
			MonoBehaviourSingleton<SystemLoader>.instance.RunOnMatchingExceptions(currentSelectedObject, delegate (GameObject obj)
			{
				Singleton<VisibilityFunctions>.instance.ShowObjectByID(UtilityFunctions.GetID(obj));
			});
		}
	}

	public static void DragBody(float xChange, float yChange)
	{
		// The screen delta is negated so that the pivot moves against the pointer's direction, and
		// both points are taken at the near clip plane.
		Vector3 directionMoved = MonoBehaviourSingleton<Main_VB>.instance.mainCamera.ScreenToWorldPoint(new Vector3(-xChange, -yChange, MonoBehaviourSingleton<Main_VB>.instance.mainCamera.nearClipPlane));
		Vector3 referencePoint = MonoBehaviourSingleton<Main_VB>.instance.mainCamera.ScreenToWorldPoint(new Vector3(0, 0, MonoBehaviourSingleton<Main_VB>.instance.mainCamera.nearClipPlane));
		// ScreenToWorldPoint returns a position, so subtracting the world point of screen origin
		// leaves only the displacement. For example, with nearClipPlane 0.3 and distance 3, that
		// displacement is then scaled by 10.
		directionMoved -= referencePoint;
		// Scaling the near-plane offset by the pivot's distance over the near clip plane moves the
		// pivot as far as the pointer moved at the pivot's depth.
		MonoBehaviourSingleton<ObjectInspectionCamera>.instance.pivotPosition += directionMoved * MonoBehaviourSingleton<ObjectInspectionCamera>.instance.distance / MonoBehaviourSingleton<Main_VB>.instance.mainCamera.nearClipPlane;
		MonoBehaviourSingleton<ObjectInspectionCamera>.instance.UpdateCamera();
	}
}
