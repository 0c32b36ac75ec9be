/*
 * Shows a localized loading screen, fits its logo and face to the screen width, then loads scene
 * index 2 in the background. The object is kept across the scene change so that its Start
 * coroutine can wait for the load, run the anatomy loading and launch onboarding before it
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingManager : ScaleFactor {

	public RawImage logo;
	public RectTransform face;
	[SerializeField]
	private Text versionText;

    protected override void Awake()
    {
        var scale = SetScale();
        logo.texture = Resources.Load<Texture2D> ("loading_title_" + Localizer.currentLanguage);

		if (logo.rectTransform.sizeDelta.x*scale > Screen.width)
		{
			// Shrinks the logo to the screen width and keeps the texture's aspect ratio. For
			// example, a 1080-pixel screen at scale 2 gives a width of 540, and a 1024x256 texture
			// then gives a height of 135.
			logo.rectTransform.sizeDelta = new Vector2(Screen.width / scale, (float)logo.texture.height / logo.texture.width * (Screen.width / scale));
		}
		if ((face.anchoredPosition.x + face.sizeDelta.x) * scale > Screen.width) 
		{
			face.sizeDelta = new Vector2 ((Screen.width/scale -face.anchoredPosition.x), face.sizeDelta.y);
		}
		DontDestroyOnLoad (this);
    }

	IEnumerator Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        versionText.text = AnalyticsWrapper.versionNumber;
		var loader = Application.LoadLevelAsync (2);
		// wait for the loader to finish loading
		yield return loader;
		yield return StartCoroutine(MonoBehaviourSingleton<SystemLoader>.instance.LoadAnatomy());
		GUIMisc.LaunchOnboarding ();
		Destroy (gameObject);
	}
}
