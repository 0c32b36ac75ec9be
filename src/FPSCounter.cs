using UnityEngine;

/// <summary>
/// Measures the frame rate over intervals of updateInterval seconds.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    [SerializeField] private float updateInterval = 0.5f;

    private float elapsed;
    private int frames;
    private float fps;

    void Update()
    {
        elapsed += Time.unscaledDeltaTime;
        frames++;
        if (elapsed >= updateInterval)
        {
            fps = frames / elapsed;
            elapsed = 0;
            frames = 0;
        }
    }

    /// <summary>
    /// The rate of the last full interval; before the first one ends, the rate so far.
    /// </summary>
    public float GetFPS()
    {
        if (fps > 0 || elapsed <= 0)
        {
            return fps;
        }
        return frames / elapsed;
    }
}
