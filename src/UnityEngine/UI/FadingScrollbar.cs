namespace UnityEngine.UI
{
    /// <summary>
    /// A scrollbar that fades out when scrolling stops. TODO(UI framework issue).
    /// </summary>
    public class FadingScrollbar : Scrollbar
    {
        public void FadeInAndStartTimer() { }
    }
}
