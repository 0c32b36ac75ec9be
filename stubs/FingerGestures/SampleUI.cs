// Stand-in for the FingerGestures plugin's sample UI: it only holds the help and status texts that
// the samples set; nothing is drawn.
using UnityEngine;

public class SampleUI : MonoBehaviour
{
    public string helpText = string.Empty;
    public string StatusText { get; set; }
}
