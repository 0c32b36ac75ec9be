/*
 * Loads the anatomy scene and optional extra scenes additively, then walks each loaded hierarchy
 * to register structures by the ID after '~', record shader replacements and give each leaf a
 * color through ColorManager. XML resources supply Latin terms, per-scene exception groups,
 * duplicate pairs and gender layers. scene_data is parsed once, on the first load, and later
 * scenes reuse the cached entries. LoadAnatomy must finish before StartLoadExtraScene, which calls
 * Split on the shared collections before adding a scene and Clear when replacing it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class SystemLoader : MonoBehaviourSingleton<SystemLoader> {
	private class SceneObject {
		public string objName;
		public List<string> exceptions;
		public List<List<string>> exceptionLists;

		public SceneObject() {
			exceptions = new List<string>();
			exceptionLists = new List<List<string>>();
		}
	}

	[SerializeField]
	private Transform m_AnatomyContainer					= null;
	public Transform anatomyContainer						{ get { return m_AnatomyContainer; } }

	[SerializeField]
	private ColorManager m_ColorManager;
	public ColorManager colorManager						{ get { return m_ColorManager; } }

	public bool loadedFirstScene							{ get; private set; }
	public Transform circulatorySystem						{ get; private set; }
	public Transform veinsA									{ get; private set; }
	public Transform veinsB									{ get; private set; }
	public Transform arteriesA								{ get; private set; }
	public Transform arteriesB								{ get; private set; }

	public ReplacementDict<string, Shader> shaderHash		{ get; private set; }
	public ReplacementDict<string, GameObject> activeStructures
															{ get; private set; }
	public string currExtraScene							{ get; private set; }
	public bool isLoadComplete								{ get; private set; }
	public Dictionary<string, string> latinHash				{ get; private set; }

	/// <summary>
	/// Each duplicate pair is stored both ways, keyed by the ID of one name and holding the object
	/// found by the other.
	/// </summary>
	private Dictionary<string, GameObject> duplicateObjects;
	private ExceptionCollection exceptionObjects;
	private Dictionary<string, SceneObject> extraSceneData;
	private static Dictionary<string, int> hw, hx, hy, hz;
	private static string defaultDefinitionID				{ get { return "001796"; } }
	private ReplacementList<Renderer> allRenderers;
	private AsyncOperation sceneLoader;

	protected override void Awake () {
		base.Awake();

		ReadLatin("latin_terms");

		shaderHash = new ReplacementDict<string, Shader>();
		currExtraScene = string.Empty;
		exceptionObjects = new ExceptionCollection();
		duplicateObjects = new Dictionary<string, GameObject>();
		activeStructures = new ReplacementDict<string, GameObject>();
		allRenderers = new ReplacementList<Renderer>();

		extraSceneData = new Dictionary<string, SceneObject>();

		if (m_ColorManager == null) {
			m_ColorManager = new ColorManager();
		}
		colorManager.Init();
	}

	/// <summary>
	/// Exceptions, duplicates and gender layers run only after the yield because they look objects
	/// up with GameObject.Find in the newly loaded scene.
	/// </summary>
	public IEnumerator LoadAnatomy() {
		isLoadComplete = false;
		Debug.Log("Loading anatomy...");
		sceneLoader = Application.LoadLevelAdditiveAsync("full_body" + (ScaleFactor.retina ? string.Empty : "_no_tangents"));
		yield return sceneLoader;
		Debug.Log("Done");

		LoadExceptionsAndDuplicates(string.Empty);
		InitializeMaleFemale();

		//Temporary code to put loaded spheres with the structures they belong to
		if (GameObject.Find("Veins#dummy~000365") != null) {
			veinsA = GameObject.Find("Veins#dummy~000365").transform;
			veinsB = GameObject.Find("Veins#dummyVeins#~000715").transform;
			arteriesA = GameObject.Find("Arteries#dummyArteries#~000021").transform;
			arteriesB = GameObject.Find("Arteries#dummyArteries#~000708").transform;
		}

		if (GameObject.Find("Circulatory (Cardiovascular) System#dummy~000001") != null) {
			circulatorySystem = GameObject.Find("Circulatory (Cardiovascular) System#dummy~000001").transform;
		}

		//Loads assets into hashes
		GameObject.Find("component").transform.SetParent(anatomyContainer);

		// anatomyContainer itself is registered only if it has a parent not named Body. Each child
		// subtree is then walked, including the 'component' root just moved under it.
		AddToGamObjHash(anatomyContainer);
		foreach(Transform t in anatomyContainer) {
			BuildChildren(t);
		}

		allRenderers.AddRange(anatomyContainer.GetComponentsInChildren<Renderer>());

		Main_VB.instance.SetLights(false);

		isLoadComplete = true;
	}

	/// <summary>
	/// An empty scene name first parses all of scene_data into extraSceneData. Every call then
	/// applies that scene's exception groups and lists, so the name must be a key there.
	/// </summary>
	private void LoadExceptionsAndDuplicates(string scene) {
		if (scene == string.Empty) {
			string currScene = null;
			Dictionary<string, string> dups = new Dictionary<string, string>();
			List<string> eList = new List<string>();
			UtilityFunctions.LoadXmlElementOnly("scene_data",
				reader => {
					switch(reader.Name) {
					case "scene":
						currScene = reader.GetAttribute("id");
						// Dictionary.Add throws if two scene elements share an id. The e, el and d
						// elements that follow belong to the most recently opened scene.
						extraSceneData.Add(currScene, new SceneObject());
						if (currScene != string.Empty) {
							extraSceneData[currScene].objName = reader.GetAttribute("obj");
						}
						break;
					case "e":
						if (reader.Read()) {
							extraSceneData[currScene].exceptions.Add(reader.Value);
						}
						break;
					case "el":
						if (reader.Read()) {
							eList.Add(reader.Value);
						}
						break;
					// d elements pair up by id. Example: id 7 with text A, then id 7 with text B,
					// adds GetID(A) → Find(B) and GetID(B) → Find(A).
					case "d":
						string dupKey = null;
						if (dups.TryGetValue(reader.GetAttribute("id"), out dupKey) && reader.Read()) {
							duplicateObjects.Add(UtilityFunctions.GetID(dupKey), GameObject.Find(reader.Value));
							duplicateObjects.Add(UtilityFunctions.GetID(reader.Value), GameObject.Find(dupKey));
						} else {
							dupKey = reader.GetAttribute("id");
							if (reader.Read()) {
								dups.Add(dupKey, reader.Value);
							}
						}
						break;
					default:
						break;
					}
				}, reader => {
					// An l element moves the el texts gathered so far into one list for the
					// current scene and starts a fresh list.
					if (reader.Name == "l") {
						extraSceneData[currScene].exceptionLists.Add(eList);
						eList = new List<string>();
					}
				});
		}

		foreach (string exString in extraSceneData[scene].exceptions) {
			exceptionObjects.AddGroup(exString);
		}
		foreach (List<string> exList in extraSceneData[scene].exceptionLists) {
			exceptionObjects.AddList(exList);
		}

		// Removing the base entry after use leaves only extra scenes in extraSceneData.
		if (scene == string.Empty) {
			extraSceneData.Remove(string.Empty);
			System.GC.Collect();
		}
	}

	/// <summary>
	/// Each f or m element switches the target layer. Each o element after it names an object put
	/// on that layer, and names not found are skipped.
	/// </summary>
	private void InitializeMaleFemale() {
		int currLayer = -1;
		GameObject obj = null;

		UtilityFunctions.LoadXmlElementOnly("gender_data",
			reader => {
				switch(reader.Name) {
				case "f":
					currLayer = LayerMask.NameToLayer("FemaleLayer");
					break;
				case "m":
					currLayer = LayerMask.NameToLayer("MaleLayer");
					break;
				case "o":
					if (reader.Read()) {
						obj = GameObject.Find(reader.Value);
						if (obj != null) {
							obj.SetLayer(currLayer); //I know it's hacky, but it makes sure that all of the layers are correct
						}
					}
					break;
				default:
					break;
				}
			});
	}

	/// <summary>
	/// Only runs when an extra scene is loaded. The collections are cleared and the color counter
	/// rewound before the scene root, found by its objName, is destroyed.
	/// </summary>
	private void DestroyExtraScenes() {
		if (currExtraScene != string.Empty) {
			allRenderers.Clear();
			activeStructures.Clear();
			shaderHash.Clear();
			exceptionObjects.Clear();
			colorManager.Clear();

			Destroy(GameObject.Find(extraSceneData[currExtraScene].objName));
			Resources.UnloadUnusedAssets();
			currExtraScene = string.Empty;
		}
	}

	public void Unload() {
		DestroyExtraScenes();
		Main_VB.instance.SetCullingMask(0);
		Main_VB.instance.SetLights(false);
	}

	/// <summary>
	/// Requesting the current scene only reruns completion. An empty string unloads the extra scene
	/// without loading another.
	/// </summary>
	public Coroutine StartLoadExtraScene(string scene, Action onComplete = null) {
		return StartCoroutine(LoadExtraScene(scene, onComplete));
	}

	private IEnumerator LoadExtraScene(string scene, Action onComplete) {
		if (currExtraScene != scene) {
			DestroyExtraScenes();
			currExtraScene = scene;

			if (currExtraScene != string.Empty) {
			   	isLoadComplete = false;

				DontDestroyOnLoad(GameObject.Find("Occlusion Area"));
				Application.backgroundLoadingPriority = ThreadPriority.High;
				sceneLoader = Application.LoadLevelAdditiveAsync(scene + (ScaleFactor.retina ? string.Empty : "_no_tangents"));
				yield return sceneLoader;

				// If the root named in scene_data is missing, nothing is registered, but the load
				// still completes and onComplete runs.
				GameObject currExtraSceneObj = GameObject.Find(extraSceneData[scene].objName);
				if (currExtraSceneObj != null) {
					currExtraSceneObj.transform.parent = GameObject.Find("component").transform;

					allRenderers.Split();
					activeStructures.Split();
					shaderHash.Split();
					exceptionObjects.Split();
					colorManager.Split();

					AddToGamObjHash(currExtraSceneObj.transform);
					foreach(Transform t in currExtraSceneObj.transform) {
						BuildChildren(t);
					}

					allRenderers.AddRange(currExtraSceneObj.GetComponentsInChildren<Renderer>());

					Main_VB.instance.SetLights(true);
					// Only exceptions are applied here; duplicates come solely from the first,
					// empty-name parse.
					LoadExceptionsAndDuplicates(scene);
				}
			} 
		}

		isLoadComplete = true;

		if (onComplete != null) {
			onComplete();
		}
	}

	/// <summary>
	/// prefix is objID up to and including its last '/', e.g. 'a/b/123' gives 'a/b/'.
	/// </summary>
	public static string ReadDefinition(string objID) {
		string retVal = null;
		string prefix = string.Empty;
		if (objID.Contains("/")) {
			prefix = objID.Substring(0, objID.LastIndexOf("/") + 1);
		}

		UtilityFunctions.LoadXml(() => {
			// A missing file falls back to the default definition. A file whose trimmed text does
			// not end with '>' is read as the name of another file under the same prefix; only one
			// such redirect is followed.
			TextAsset textAsset = Resources.Load<TextAsset>("definitions/" +  objID);
			if (textAsset == null) {
				textAsset = Resources.Load<TextAsset>("definitions/" + defaultDefinitionID);
			} else if (!textAsset.text.Trim().EndsWith(">")) {
				textAsset = Resources.Load<TextAsset>("definitions/" + prefix + textAsset.text);
			}
			return textAsset;
		}, textReader => {
			//Finishes reading current definition file
			while (textReader.Read()) {
				// Stops at the first element named after Localizer.currentLanguage and takes the
				// value of the node after it.
				switch (textReader.NodeType) {
				case XmlNodeType.Element:
					if (
						textReader.Name == Localizer.currentLanguage &&
						textReader.Read()
					) {
						retVal = textReader.Value;
					}
					break;
				default:
					break;
				}

				if (retVal != null) {
					break;
				}
			}
		});

		retVal = retVal.Replace("[br]", "\n");
		retVal = retVal.Replace("[Br]", "\n");
		return retVal;
	}

	private void ReadLatin(string fileName) {
		latinHash = new Dictionary<string, string>();
		string objs = string.Empty;
		string term = string.Empty;
		int i = 0;

		UtilityFunctions.LoadXmlElementOnly(fileName, textReader => {
			term = textReader.GetAttribute("term");
			objs = textReader.GetAttribute("objs");
			if (objs != null) {
				string[] initObjs = objs.Split('|');
				for (i = 0; i < initObjs.Length; i++) {
					if (initObjs[i].IndexOf("@") != -1) {
						latinHash[initObjs[i].Substring(1)] = term;
					}
					latinHash[initObjs[i]] = term;
				}
			}
		});
	}

	#region Interface
	/// <summary>
	/// Runs action on each member of every group containing target, target included, so a member
	/// shared by two matching groups is visited twice.
	/// </summary>
	public void RunOnMatchingExceptions(GameObject target, Action<GameObject> action) {
		foreach (List<GameObject> exList in exceptionObjects) {
			if (exList.Contains(target)) {
				foreach (GameObject exRef in exList) {
					action(exRef);
				}
			}
		}
	}

	public void RunOnActiveRenderers(Action<Renderer> action) {
		foreach (Renderer r in allRenderers) {
			action(r);
		}
	}

	public GameObject GetDuplicate(string id) {
		return duplicateObjects[id];
	}

	public bool TryGetDuplicate(string id, out GameObject obj) {
		return duplicateObjects.TryGetValue(id, out obj);
	}
	public void RunOnDuplicates(Action<string, GameObject> action) {
		foreach (KeyValuePair<string, GameObject> keyValue in duplicateObjects) {
			action(keyValue.Key, keyValue.Value);
		}
	}
	#endregion

	#region Loading
	/// <summary>
	/// Skips parentless transforms and direct children of Body. shaderHash records, per material
	/// name, the legacy transparent diffuse → alpha secret, legacy diffuse and bumped diffuse →
	/// vertex-lit secret; other shaders are kept.
	/// </summary>
	private void AddToGamObjHash(Transform objectTransform) {
		if(objectTransform.parent != null && objectTransform.parent.name != "Body") {
			if(objectTransform.GetComponent<Renderer>() != null) {	//Master material list for all objects
				for(int i = 0; i < objectTransform.GetComponent<Renderer>().materials.Length; i++) {
					if (objectTransform.GetComponent<Renderer>().materials[i].shader.name == "Legacy Shaders/Transparent/Diffuse") {
						shaderHash.AddWithCheck(objectTransform.GetComponent<Renderer>().materials[i].name, Shader.Find("Secret-Alpha-VertexLit"));
					} else if (objectTransform.GetComponent<Renderer>().materials[i].shader.name == "Legacy Shaders/Diffuse" || objectTransform.GetComponent<Renderer>().materials[i].shader.name == "Legacy Shaders/Bumped Diffuse") {
						shaderHash.AddWithCheck(objectTransform.GetComponent<Renderer>().materials[i].name, Shader.Find("Secret-VertexLit"));
					} else {
						shaderHash.AddWithCheck(objectTransform.GetComponent<Renderer>().materials[i].name, objectTransform.GetComponent<Renderer>().materials[i].shader);
					}
				}
			}
			
			// Example: 'Veins#dummy~000365' gives key '000365', prefixed with '@' if the name
			// contains '@'. Names without '~' are not registered.
			string objectID = objectTransform.gameObject.name;
			int tildeIndex = objectID.IndexOf("~");
			if(tildeIndex != -1){
				string trimmedObjectID = ((objectID.Contains("@")) ? "@" : string.Empty) + objectID.Substring(tildeIndex+1, objectID.Length-(tildeIndex+1));
				activeStructures.Add(trimmedObjectID, objectTransform.gameObject);
			}
		}
	}
	private void BuildGroup(Transform buildNow) {
		AddToGamObjHash(buildNow);
	}

	private void BuildLeaf(Transform buildNow) {
		AddToGamObjHash(buildNow);
		buildNow.gameObject.tag = "xmlObject";
		InitIndividualColor(buildNow.gameObject);
	}

	private void BuildChildren(Transform node) {
		if(node.childCount>0) {
			BuildGroup(node);
			foreach(Transform child in node) {
				BuildChildren(child);
			}
		} else {
			BuildLeaf(node);
		}
	}

	/// <summary>
	/// A color is drawn even for leaves without a renderer, so the counter still advances. The last
	/// shader comes from shaderHash, which BuildLeaf fills for these material names just before.
	/// </summary>
	private void InitIndividualColor(GameObject obj) {
		Color myColor = colorManager.GetColor();
		if (obj.GetComponent<Renderer>() != null) {
			foreach (Material m in obj.GetComponent<Renderer>().materials) {
				m.shader = colorManager.revealSecretShader;
				m.SetColor("_SecretColor", myColor);
				
				m.shader = colorManager.transSecretShader;
				m.SetColor("_OrigColor", m.color);
				m.SetTexture("_OrigTex", m.mainTexture);
				
				m.shader = shaderHash[m.name];
				m.SetColor("_OrigColor", m.color);
				m.SetTexture("_OrigTex", m.mainTexture);
			}
			
			// Rendered leaves get keyed by their color and retagged secretObject, replacing
			// xmlObject.
			colorManager.GetKeyAndAdd(obj);
			obj.tag = "secretObject";
		}
	}
	#endregion
}
