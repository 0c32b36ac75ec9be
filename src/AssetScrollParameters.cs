/*
 * Singleton of inspector-set styling for an asset scroll list: element height defaulting to
 * AssetsScroll.elemHeight, tab and icon colors, and corner sprites.
 */
using UnityEngine;
using ExtensionMethods;

[System.Serializable]
[ExecuteInEditMode]
public class AssetScrollParameters : SingletonParam<AssetScrollParameters> {
	[SerializeField]
	private float m_Height = AssetsScroll.elemHeight;
	public float height {
		get { return m_Height ;}
		set { m_Height = value; }
	}
	
	public Color quizObjTabColor;
	public Sprite[] cornerIcons;

	public Color iconColorStandard;
	public Color iconColorQuiz;
}
