using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(CanvasScaler))]
public class ScaleFactor : MonoBehaviour
{
    static RectTransform instance;

    [SerializeField] protected float phoneScaleFactor;
    [SerializeField] protected float largePhoneScaleFactor;
    [SerializeField] protected float smallPhoneScaleFactor;

    public static float scale { get; private set; }
    public static Vector2 canvasSize { get { return instance.sizeDelta; } }

    public static bool retina
    {
        get
        {
            return (Screen.width > 1024 || Screen.height > 1024) && SystemInfo.graphicsMemorySize >= 256; // retina and better graphics card
        }
    }

    protected virtual void Awake()
    {
        instance = transform as RectTransform;
        scale = SetScale();
    }

    protected float SetScale()
    {
        var maxFullDimension = Mathf.Max(Screen.width, Screen.height);

#if UNITY_EDITOR
        Debug.Log("Full size = " + maxFullDimension.ToString());
#endif
        if (DeviceManager.isPhoneVersion)
        {
            if (maxFullDimension > 2048 || (maxFullDimension > 1850 && DeviceManager.screenSize < 6.9f))
            {
                GetComponent<CanvasScaler>().scaleFactor = largePhoneScaleFactor;
            }
            else if (maxFullDimension < 1136)
            {               
                GetComponent<CanvasScaler>().scaleFactor = smallPhoneScaleFactor;
            }
            else
            {
                GetComponent<CanvasScaler>().scaleFactor = phoneScaleFactor;
            }
        }
        else
        {
            if (Screen.width > 1024 && Screen.height > 1024)
                GetComponent<CanvasScaler>().scaleFactor = 2f;
        }

        return Mathf.Max(GetComponent<CanvasScaler>().scaleFactor, .0001f);
    }
}
