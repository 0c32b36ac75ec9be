using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The quiz screen of the first scene: QuizManager on the quiz panel ("quizNoBG", entered from the
/// viewer as "quizFromViewer") with the header, the multiple-choice ("mcQuiz"), selection
/// ("selectQuiz") and results ("quizResults") pages.
/// </summary>
public static partial class StartScene
{
    static partial void BuildQuiz(Transform gui)
    {
        GameObject quiz = QuizPanel("Quiz", gui, "quizNoBG", 0, 0, 1, 1);
        QuizAnimation(quiz, "quizFromViewer", false);
        QuizManager manager = quiz.AddComponent<QuizManager>();
        Text title = Place(MakeText("Title", quiz.transform), 0, 0.92f, 0.85f, 1);
        Text questionNum = Place(MakeText("QuestionNum", quiz.transform), 0, 0.86f, 1, 0.92f);
        Button exit = QuizButton("Exit", quiz.transform, "done", 0.85f, 0.92f, 1, 1);
        exit.onClick.AddListener(manager.Exit);

        // The multiple-choice page covers the model; its options are one switch-off group.
        GameObject mcPage = QuizPanel("MCQuiz", quiz.transform, "mcQuiz", 0, 0, 1, 0.86f);
        mcPage.AddComponent<Image>();
        MCQuizManager mc = QuizSubManager(new MCQuizManager(), mcPage, manager);
        Transform options = Place(Make("Options", mc.fadeGroup.transform, typeof(RectTransform)).transform, 0.1f, 0.3f, 0.9f, 0.75f);
        ToggleGroupOverride group = Add<ToggleGroupOverride>(options.gameObject, ("m_AllowSwitchOff", true));
        ToggleBase[] toggles = new ToggleBase[4];
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i] = QuizToggle("Option " + (i + 1), options, 0, 0.75f - 0.25f * i, 1, 1 - 0.25f * i);
            EngineHost.Set(toggles[i], "m_Group", group);
        }
        EngineHost.Set(mc, "options", toggles);
        EngineHost.Set(mc, "baseTextColor", Color.black);

        // The selection page is a bar at the bottom, so the model stays free for picking. Its own
        // (plain) fade/hide group: the model tools' group is built after the GUI screens.
        GameObject selectPage = QuizPanel("SelectQuiz", quiz.transform, "selectQuiz", 0, 0, 1, 0.2f);
        SelectQuizManager select = QuizSubManager(new SelectQuizManager(), selectPage, manager);
        EngineHost.Set(select, "showFadeHideButtons", Make("FadeHideButtons", selectPage.transform, typeof(RectTransform)).AddComponent<VisibilityButtons>());

        GameObject results = QuizPanel("Results", quiz.transform, "quizResults", 0, 0, 1, 0.86f);
        Transform details = Place(Make("Details", results.transform, typeof(RectTransform)).transform, 0, 0.2f, 1, 0.8f);
        Text detail = MakeText("QuizDetail", EngineHost.Prefab("QuizPrefabs", true).transform);
        Make("Icon", detail.transform, typeof(RectTransform)).AddComponent<Image>();
        Add<QuizManager>(quiz, ("title", title), ("questionNum", questionNum),
            ("resultsText", Place(MakeText("ResultsText", results.transform), 0, 0.8f, 1, 1)),
            ("resultsNextQuizBtn", QuizButton("NextQuiz", results.transform, "next_quiz", 0.6f, 0, 1, 0.15f)),
            ("detailsContent", details), ("detailsPrefab", detail.gameObject),
            ("detailsCorrectSprite", QuizSprite("correct")), ("detailsIncorrectSprite", QuizSprite("incorrect")),
            ("detailsCorrectColor", new Color(0.2f, 0.7f, 0.3f, 1f)), ("detailsIncorrectColor", new Color(0.85f, 0.2f, 0.2f, 1f)),
            ("multiChoiceManager", mc), ("selectionQuizManager", select));

        // Entering a page shows the quiz panel; leaving the panel closes its pages, so the next quiz
        // opens on its own page only.
        foreach (GameObject page in new[] { mcPage, selectPage })
        {
            QuizEvent(page, UIAnimationEvent.Type.EnterStart, () => quiz.SetActive(true));
        }
        QuizEvent(quiz, UIAnimationEvent.Type.ExitEnd, () =>
        {
            mcPage.SetActive(false);
            selectPage.SetActive(false);
            results.SetActive(false);
        });
    }

    /// <summary>
    /// The parts every quiz page has: the fading question (number, prompt, feedback, show-correct
    /// toggle) and the submit button with its label and the UIAnimation an answer shows it with.
    /// </summary>
    static T QuizSubManager<T>(T subManager, GameObject page, QuizManager manager) where T : SubQuizManager
    {
        Transform content = Place(Make("Question", page.transform, typeof(RectTransform)).transform, 0, 0.2f, 1, 1);
        subManager.fadeGroup = content.gameObject.AddComponent<CanvasGroup>();
        subManager.altQuestionNum = Place(MakeText("QuestionNum", content), 0, 0.9f, 0.3f, 1);
        EngineHost.Set(subManager, "prompt", Place(MakeText("Prompt", content), 0.3f, 0.75f, 1, 1));
        EngineHost.Set(subManager, "feedbackText", Place(MakeText("Feedback", content), 0, 0, 0.6f, 0.25f));
        ToggleOverride showCorrect = QuizToggle("ShowCorrect", content, 0.6f, 0, 1, 0.25f);
        ((Text)showCorrect.targetGraphic).text = Localizer.Get("show_correct");
        showCorrect.onValueChanged.AddListener(manager.ShowCorrect);
        EngineHost.Set(subManager, "showAnswerButton", showCorrect);
        subManager.submitButton = QuizButton("Submit", page.transform, "submit", 0.7f, 0, 1, 0.2f);
        QuizAnimation(subManager.submitButton.gameObject, string.Empty, true);
        EngineHost.Set(subManager, "submitButtonText", subManager.submitButton.GetComponentInChildren<LocalizedText>());
        return subManager;
    }

    static GameObject QuizPanel(string name, Transform parent, string key, float x0, float y0, float x1, float y1)
    {
        GameObject g = Make(name, parent, typeof(RectTransform));
        Place(g.transform, x0, y0, x1, y1);
        QuizAnimation(g, key, false);
        return g;
    }

    static void QuizAnimation(GameObject g, string key, bool startEnabled)
    {
        BasicUIAnimation a = g.AddComponent<BasicUIAnimation>();
        EngineHost.Set(a, "key", key);
        EngineHost.Set(a, "m_StartEnabled", startEnabled);
    }

    /// <summary>
    /// A scene-set entry of the object's UIAnimationEvent.
    /// </summary>
    static void QuizEvent(GameObject g, UIAnimationEvent.Type id, UnityAction call)
    {
        UIAnimationEvent events = g.GetComponent<UIAnimationEvent>() ?? g.AddComponent<UIAnimationEvent>();
        events.delegates = events.delegates ?? new List<UIAnimationEvent.Entry>();
        UIAnimationEvent.Entry entry = new UIAnimationEvent.Entry { eventID = id };
        entry.callback.AddListener(call);
        events.delegates.Add(entry);
    }

    /// <summary>
    /// A toggle whose label is its target graphic, with a check mark.
    /// </summary>
    static ToggleOverride QuizToggle(string name, Transform parent, float x0, float y0, float x1, float y1)
    {
        GameObject g = Make(name, parent, typeof(RectTransform));
        Place(g.transform, x0, y0, x1, y1);
        Image check = Make("Check", g.transform, typeof(RectTransform)).AddComponent<Image>();
        return Add<ToggleOverride>(g, ("graphic", check), ("m_TargetGraphic", MakeText("Label", g.transform)));
    }

    static Button QuizButton(string name, Transform parent, string labelKey, float x0, float y0, float x1, float y1)
    {
        GameObject g = Make(name, parent, typeof(RectTransform));
        Place(g.transform, x0, y0, x1, y1);
        Button b = g.AddComponent<Button>();
        b.targetGraphic = g.AddComponent<Image>();
        // The scene holds the key; LocalizedText turns it into the string as it wakes.
        EngineHost.Set(Make("Text", g.transform, typeof(RectTransform)).AddComponent<LocalizedText>(), "m_Text", labelKey);
        return b;
    }

    static Sprite QuizSprite(string name)
    {
        Sprite s = Sprite.Create(null, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

}
