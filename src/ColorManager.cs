/*
 * Hands out a run of distinct colors, one per GetColor call, and maps each color's 0–255
 * components to the object registered right after it with GetKeyAndAdd. Init must run first. Split
 * stops the clear point from moving, so Clear rewinds the counter to the last value issued before
 * Split.
 */
using UnityEngine;

[System.Serializable]
public class ColorManager {
	public Shader revealSecretShader				{ get; private set; }
	public Shader transSecretShader					{ get; private set; }

	[SerializeField]
	private float m_TransLevel								= 0.5f;
	public float transLevel 								{ get { return m_TransLevel; } } 

	private bool isInitializingStartPoint					= true;
	private int colorCount;
	private float redComponent, blueComponent, greenComponent;
	private float redFloat, blueFloat, greenFloat;

	private int clearStartPoint;
	private ReplacementDict<Vector3, GameObject> colorHash;

	public GameObject this[Vector3 key]						{ get { return colorHash[key]; } }

	public bool ContainsKey(Vector3 key) {
		return colorHash.ContainsKey(key);
	}

	public bool TryGetValue(Vector3 key, out GameObject value) {
		return colorHash.TryGetValue(key, out value);
	}

	public void Split() {
		colorHash.Split();
		isInitializingStartPoint = false;
	}

	public void Clear() {
		colorHash.Clear();
		isInitializingStartPoint = true;
		colorCount = clearStartPoint;
	}

	public void Init() {
		colorCount = 10;
		colorHash = new ReplacementDict<Vector3, GameObject>();
		if (ScaleFactor.retina) {
			transSecretShader = Shader.Find("Matcap/Super MatCap Alpha");
		} else {
			transSecretShader = Shader.Find("Secret-Alpha-VertexLit");
		}
		revealSecretShader = Shader.Find("Secret-Shader");
	}

	/// <summary>
	/// Example: after Init the first call uses count 11, giving red 165 (0.647059), green and blue
	/// 0. Count 20 gives red 45 and green 15, since the integer divisions by 17 and 289 step the
	/// other channels.
	/// </summary>
	public Color GetColor() {
		colorCount++;

		if (isInitializingStartPoint) {
			clearStartPoint = colorCount;
		}

		redComponent = 15 * colorCount % 255;
		greenComponent = 15 * Mathf.Floor(colorCount/17) % 255;
		blueComponent = 15 * Mathf.Floor(colorCount/289) % 255;
		redFloat = Mathf.Round(redComponent/255*1000000) / 1000000;
		greenFloat = Mathf.Round(greenComponent/255*1000000) / 1000000;
		blueFloat = Mathf.Round(blueComponent/255*1000000) / 1000000;
		return new Color(redFloat, greenFloat, blueFloat);
	}

	/// <summary>
	/// Uses the components left by the latest GetColor call, so it must follow that call for the
	/// same object.
	/// </summary>
	public void GetKeyAndAdd(GameObject obj) {
		colorHash.Add(new Vector3(redComponent, greenComponent, blueComponent), obj);
	}
}
