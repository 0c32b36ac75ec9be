using UnityEngine;

public class RightBarResizer : MonoBehaviour {

    [SerializeField] private RectTransform[] rects;
    [SerializeField] private UIAnimationLinkBase[] animLinks;
	void Awake () {
        if (DeviceManager.isPhoneVersion)
        {
            // need to set size of bar heights for large phones that use the edges too much
            foreach (var rect in rects)
            {
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, ScaleFactor.canvasSize.y);
                rect.anchoredPosition = new Vector2(0f, -ScaleFactor.canvasSize.y * (1f - rect.pivot.y));
            }
            // On phones, bars are made full canvas height and pushed down by height times (1 -
            // pivot.y), e.g. 1000 high with pivot 0.5 sits at -500.
            foreach (var link in animLinks)
                link.currIn = ScaleFactor.canvasSize.y;
        }
	}

}
