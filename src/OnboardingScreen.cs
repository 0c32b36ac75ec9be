using UnityEngine;

/// <summary>
/// The first-run tutorial: its pages are shown one at a time, and finishing it records that it was
/// seen, so GUIMisc.LaunchOnboarding does not open it again.
/// </summary>
public class OnboardingScreen : MonoBehaviour
{
    public const string seenKey = "_onboarding_v3";

    [SerializeField] private GameObject[] pages;

    private int currentPage;

    public void Activate()
    {
        gameObject.SetActive(true);
        ShowPage(0);
        GUIMisc.RegisterBackFunction(Finish);
    }

    /// <summary>
    /// Moves to the next page; past the last page the tutorial finishes.
    /// </summary>
    public void NextPage()
    {
        if (currentPage + 1 < pages.Length)
        {
            ShowPage(currentPage + 1);
        }
        else
        {
            Finish();
        }
    }

    public void Finish()
    {
        PlayerPrefs.SetInt(seenKey, 1);
        GUIMisc.ClearBackFunction();
        gameObject.SetActive(false);
    }

    private void ShowPage(int index)
    {
        currentPage = index;
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == index);
        }
    }
}
