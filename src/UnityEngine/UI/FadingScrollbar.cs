namespace UnityEngine.UI
{
    /// <summary>
    /// A scrollbar that shows only while its view scrolls: FadeInAndStartTimer fades its graphics in,
    /// and they fade out again once visibleTime has passed without another call. It starts hidden.
    /// </summary>
    public class FadingScrollbar : Scrollbar
    {
        [SerializeField] protected float m_VisibleTime = 1f;
        [SerializeField] protected float m_FadeTime = 0.25f;

        private float m_Timer;

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Timer = 0f;
            Fade(0f, 0f);
        }

        public void FadeInAndStartTimer()
        {
            Fade(1f, m_FadeTime);
            m_Timer = m_VisibleTime;
        }

        void Update()
        {
            if (m_Timer > 0f)
            {
                m_Timer -= Time.unscaledDeltaTime;
                if (m_Timer <= 0f)
                {
                    Fade(0f, m_FadeTime);
                }
            }
        }

        private void Fade(float alpha, float duration)
        {
            foreach (Graphic graphic in GetComponentsInChildren<Graphic>())
            {
                graphic.CrossFadeAlpha(alpha, duration, true);
            }
        }
    }
}
