/*
 * Runs one quiz from loading to results. LoadQuiz stores the quiz data, resets the score state,
 * picks the multiple-choice or selection sub-manager and wires the results screen's next-quiz
 * button, then runs the sub-manager's Init, whose completion callback loads the first question.
 * The submit button alternates its single listener between SubmitAnswer and LoadNextQuestion, so
 * each question is submitted once before moving on. After the last question, LoadNextQuestion
 * fills the results text and per-question details, reports the score and analytics, and animates
 * to the results view. Exit hands unloading to a one-shot listener on the UI animator.
 */
using AssetList;
using System.Collections;
using Object = UnityEngine.Object;

using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class QuizManager : MonoBehaviourSingleton<QuizManager>
{
    // UI elements
    [SerializeField] Text title, questionNum;
    [SerializeField] Text resultsText;
    [SerializeField] Button resultsNextQuizBtn;
    [SerializeField] Transform detailsContent;
    [SerializeField] GameObject detailsPrefab;
    [SerializeField] Sprite detailsCorrectSprite, detailsIncorrectSprite;
    [SerializeField] Color detailsCorrectColor, detailsIncorrectColor;

    [SerializeField] MCQuizManager multiChoiceManager;
    [SerializeField] SelectQuizManager selectionQuizManager;
    SubQuizManager currSubManager { get; set; }

    // service var
    string currQuizID;
    /// <summary>
    /// Current quiz; null outside a quiz, which makes the currQuestionNum setter blank the
    /// question-number label.
    /// </summary>
    AssetList.Quiz.QuizData currQuiz;
    int _currQuestionNum;
    /// <summary>
    /// Zero-based index whose setter also refreshes the visible label: index 0 of a 5-question quiz
    /// is formatted with 1 and 5.
    /// </summary>
    int currQuestionNum
    {
        get { return _currQuestionNum; }
        set
        {
            _currQuestionNum = value;
            if (currQuiz == null)
            {
                questionNum.text = string.Empty;
            }
            else
            {
                //Update Question Number
                string questionNumString = Localizer.Format("quiz_question_num", value + 1, currQuiz.questions.Count);
                questionNum.text = questionNumString;
                // The sub-manager's alternate label is updated only once a sub-manager has been
                // chosen.
                if (currSubManager != null)
                {
                    currSubManager.altQuestionNum.text = questionNumString;
                }
            }
        }
    }

    /// <summary>
    /// Valid only after LoadNextQuestion has moved the index off its starting value of -1.
    /// </summary>
    AssetList.Quiz.Question currQuestion { get { return currQuiz.questions[currQuestionNum]; } }
    /// <summary>
    /// Indices of correctly answered questions; being a set, its Count is the number of correct
    /// questions.
    /// </summary>
    HashSet<int> correctAnswers;

    /// <summary>
    /// Receives the correct-answer count when the quiz ends.
    /// </summary>
    Action<float> SetScore;

    public Color correctColor { get { return detailsCorrectColor; } }
    public Color incorrectColor { get { return detailsIncorrectColor; } }

    public IEnumerator LoadQuiz(string id, int quizIndex, string quizName, bool isSelectQuiz, bool isLastQuiz, Action<float> scoreSetter, AssetList.Quiz.QuizData qdata)
    {
        currQuiz = qdata;
        currQuizID = id;
        if (isSelectQuiz)
            currSubManager = selectionQuizManager;
        else
            currSubManager = multiChoiceManager;

        title.text = quizName;
        // Written through the backing field so the label is not refreshed yet; the first
        // LoadNextQuestion increments it to 0.
        _currQuestionNum = -1;
        correctAnswers = new HashSet<int>();
        SetScore = scoreSetter;

        // results next quiz button
        resultsNextQuizBtn.onClick.RemoveAllListeners();
        if (isLastQuiz)
            resultsNextQuizBtn.interactable = false;
        else
        {
            resultsNextQuizBtn.interactable = true;
            int nextQuizIndex = quizIndex + 1;
            // Each click advances past entries in the quiz ordering that aren't quizzes, runs the
            // next quiz and animates from the results view to it; nextQuizIndex is captured, so
            // its value carries over between clicks.
            resultsNextQuizBtn.onClick.AddListener(() =>
            {
                // quiz has to be next in the list. Find the next quiz
                while (nextQuizIndex < DataLoader.instance.GetTopics(DataLoader.Orderings.Quiz).Count && !(DataLoader.instance.GetTopics(DataLoader.Orderings.Quiz)[nextQuizIndex] is AssetList.Quiz))
                    nextQuizIndex++;

                var nextQuiz = DataLoader.instance.GetTopics(DataLoader.Orderings.Quiz)[nextQuizIndex] as AssetList.Quiz;
                StartCoroutine(nextQuiz.Execute(() =>
                {
                    MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition("quizResults", nextQuiz.animTarget);
                }));
            });
        }
        // Init runs on the SystemLoader instance and is waited for; passing
        // LoadNextQuestionInstant makes the first question appear without a fade.
        yield return SystemLoader.instance.StartCoroutine(currSubManager.Init(currQuiz, LoadNextQuestionInstant));
    }

    public void SubmitAnswer()
    {
        // The index is recorded only on a correct answer; the button is then rewired so its next
        // press advances instead of submitting again.
        if (currSubManager.SubmitAnswer(currQuestion))
            correctAnswers.Add(currQuestionNum);

        currSubManager.submitButton.onClick.RemoveAllListeners();
        currSubManager.submitButton.onClick.AddListener(LoadNextQuestion);
    }

    public void ShowCorrect(bool isOn)
    {
        // Reacts only when the toggle turns on.
        if (!isOn)
            return;

        currSubManager.ShowCorrect(currQuestion);
    }

    public void LoadNextQuestionInstant()
    {
        LoadNextQuestion(true);
    }

    public void LoadNextQuestion()
    {
        LoadNextQuestion(false);
    }

    protected void LoadNextQuestion(bool instant)
    {
        // Puts the submit button back to submitting before the next question is shown.
        currSubManager.submitButton.onClick.RemoveAllListeners();
        currSubManager.submitButton.onClick.AddListener(SubmitAnswer);

        // Advances while questions remain; at the last index this falls through to the results.
        if (currQuestionNum < currQuiz.questions.Count - 1)
        {
            currQuestionNum++;
            // Instant loads skip the fade; otherwise the question loads in the animator's middle
            // step while the group's alpha follows the animation progress.
            if (instant)
                SystemLoader.instance.StartCoroutine(currSubManager.LoadQuestion(currQuestion));
            else
                StartCoroutine(MonoBehaviourSingleton<UIAnimator>.instance.AnimateWithMiddleStep(currSubManager.LoadQuestion(currQuestion), (percent, fadingOut) =>
                {
                    currSubManager.fadeGroup.alpha = percent;
                }));
        }
        else
        {
            // display results
            resultsText.text = Localizer.Format("quiz_results", correctAnswers.Count, currQuiz.questions.Count, UtilityFunctions.PercentToInt(correctAnswers.Count, currQuiz.questions.Count));
            // The score handed back is the raw correct count, not the percentage shown in the
            // text.
            SetScore(correctAnswers.Count);

            // display detail results
            foreach (Transform t in detailsContent)
                GameObject.Destroy(t.gameObject);

            // Previous detail rows were destroyed above; one row is built per question and marked
            // from the recorded correct set.
            for (int i = 0; i < currQuiz.questions.Count; ++i)
            {
                var detailItem = Object.Instantiate(detailsPrefab);
                
                // The prompt and correct answer are joined directly, with no separator added here.
                detailItem.GetComponent<Text>().text = currQuiz.questions[i].prompt + currQuiz.questions[i].correctAnswer;
                var detailIcon = detailItem.GetComponentInChildren<Image>();
                if (correctAnswers.Contains(i))
                {
                    // correct
                    detailIcon.sprite = detailsCorrectSprite;
                    detailIcon.color = detailsCorrectColor;
                }
                else
                {
                    // incorrect
                    detailIcon.sprite = detailsIncorrectSprite;
                    detailIcon.color = detailsIncorrectColor;
                }
                detailItem.transform.SetParent(detailsContent, false);
            }

            currSubManager.QuizTypeAnalytics();
            AnalyticsWrapper.SendQuizEvent("Quiz completed", currQuizID);
            // Buckets: 2 of 4 (0.5) reports "<= 50%", 3 of 4 (0.75) reports "50% - 75%", 4 of 5
            // (0.8) reports "75% - 90%", and 9 of 10 (0.9) reaches ">= 90%".
            float percent = (float)correctAnswers.Count / currQuiz.questions.Count;
            if (percent <= 0.5f)
                AnalyticsWrapper.SendQuizEvent("Quiz completed with <= 50%", currQuizID);
            else if (percent <= 0.75f)
                AnalyticsWrapper.SendQuizEvent("Quiz completed with 50% - 75%", currQuizID);
            else if (percent < 0.9f)
                AnalyticsWrapper.SendQuizEvent("Quiz completed with 75% - 90%", currQuizID);
            else
                AnalyticsWrapper.SendQuizEvent("Quiz completed with >= 90%", currQuizID);

            currSubManager.animator.AnimateTo("quizResults");
        }
    }

    public void Exit()
    {
        // Unloading waits until the transition to home completes.
        MonoBehaviourSingleton<UIAnimator>.instance.onAnimationComplete.AddListener(UnloadOnAnimationComplete);
        MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition("quizNoBG", "home");
        GUIMisc.ClearBackFunction();
    }

    void UnloadOnAnimationComplete()
    {
        foreach (Transform t in detailsContent)
            GameObject.Destroy(t.gameObject);

        currQuiz = null;

        // The sub-manager unloads before references are dropped, so unused assets can then be
        // released and a collection forced to free the quiz's memory.
        currSubManager.Unload();
        currSubManager = null;

        Resources.UnloadUnusedAssets();
        GC.Collect();

        // Removed here so the handler runs once per Exit.
        MonoBehaviourSingleton<UIAnimator>.instance.onAnimationComplete.RemoveListener(UnloadOnAnimationComplete);
    }
}

/// <summary>
/// Holds the UI and flow shared by each quiz type: QuizManager calls Init, LoadQuestion,
/// SubmitAnswer and ShowCorrect, and subclasses supply the type-specific parts. Serializable, so
/// instances keep their scene references as fields of QuizManager.
/// </summary>
[Serializable]
public abstract class SubQuizManager
{
    public Text altQuestionNum;
    public CanvasGroup fadeGroup;
    /// <summary>
    /// Looked up through the prompt's parents on every access.
    /// </summary>
    public UIAnimation animator { get { return prompt.GetComponentInParent<UIAnimation>(); } }

    [SerializeField] protected Text prompt, feedbackText;

    public Button submitButton;
    [SerializeField] protected LocalizedText submitButtonText; // to set after the submit button subst. keeping a reference to prevent extraneous GetComponents at runtime (particularly in Update)
    [SerializeField] protected ToggleBase showAnswerButton;

    public abstract void ShowCorrect(AssetList.Quiz.Question question);
    public abstract bool SubmitAnswer(AssetList.Quiz.Question question);
    public abstract void QuizTypeAnalytics();

    public abstract IEnumerator Init(AssetList.Quiz.QuizData data, Action OnComplete);

    public IEnumerator LoadQuestion(AssetList.Quiz.Question question)
    {
        // Waits one frame before resetting the fields.
        yield return null;
        prompt.text = question.prompt;
        feedbackText.text = string.Empty;
        submitButtonText.text = "submit";

        // The show-answer toggle stays hidden until a wrong answer is submitted.
        showAnswerButton.gameObject.SetActive(false);

        LoadQuestionAddl(question);
    }

    protected abstract void LoadQuestionAddl(AssetList.Quiz.Question question);
    public virtual void Unload() { }

    /// <summary>
    /// Switches the button label to the next-question key and colours the feedback from
    /// QuizManager; a wrong answer also reveals the show-answer toggle, off and clickable. Returns
    /// isCorrect unchanged.
    /// </summary>
    protected bool SubmitAnswerBase(bool isCorrect)
    {
        submitButtonText.text = "next_question";
        if (isCorrect)
        {
            feedbackText.text = Localizer.Get("correct");
            feedbackText.color = MonoBehaviourSingleton<QuizManager>.instance.correctColor;
        }
        else
        {
            feedbackText.text = Localizer.Get("incorrect");
            feedbackText.color = MonoBehaviourSingleton<QuizManager>.instance.incorrectColor;

            // show show correct checkbox when needed
            showAnswerButton.gameObject.SetActive(true);
            showAnswerButton.isOn = false;
            showAnswerButton.interactable = true;
        }

        MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition(submitButton.GetComponent<UIAnimation>(), true);
        return isCorrect;
    }

    protected void ShowCorrectBase()
    {
        // Made non-interactable so the answer is revealed once per question.
        showAnswerButton.interactable = false;
        feedbackText.text = string.Empty;
    }

    protected void QuizTypeAnalytics(string key)
    {
        AnalyticsWrapper.SendQuizEvent("Quiz completed by type", key);
    }
}

/// <summary>
/// Multiple-choice quiz on a fixed pool of option toggles, one per answer, with surplus toggles
/// hidden.
/// </summary>
[Serializable]
public class MCQuizManager : SubQuizManager
{
    [SerializeField] ToggleBase[] options;
    [SerializeField] Color baseTextColor;

    public override IEnumerator Init(AssetList.Quiz.QuizData data, Action OnComplete)
    {
        foreach (var option in options)
            option.targetGraphic.color = baseTextColor;

        // Calls back before its first yield, so the first question loads during Init.
        OnComplete();
        yield return null;
    }

    public override bool SubmitAnswer(AssetList.Quiz.Question question)
    {
        // Locks every shown option and colours only the chosen ones; the result is whether the
        // correct option is on.
        for (int i = 0; i < question.answers.Count; ++i)
        {
            options[i].interactable = false;
            if (options[i].isOn)
            {
                if (i == Correct(question))
                    options[i].targetGraphic.color = MonoBehaviourSingleton<QuizManager>.instance.correctColor;
                else
                    options[i].targetGraphic.color = MonoBehaviourSingleton<QuizManager>.instance.incorrectColor;
            }
        }

        return SubmitAnswerBase(options[Correct(question)].isOn);
    }

    public override void ShowCorrect(AssetList.Quiz.Question question)
    {
        ShowCorrectBase();
        // Resets the colour of any picked option in the group, then turns on and highlights the
        // correct one.
        foreach (var option in options[0].group.ActiveToggles())
            option.targetGraphic.color = baseTextColor;
        options[Correct(question)].isOn = true;
        options[Correct(question)].targetGraphic.color = MonoBehaviourSingleton<QuizManager>.instance.correctColor;
    }

    protected override void LoadQuestionAddl(AssetList.Quiz.Question question)
    {
        for (int i = 0; i < question.answers.Count; ++i)
        {
            options[i].gameObject.SetActive(true);
            options[i].isOn = false;
            options[i].interactable = true;
            options[i].targetGraphic.color = baseTextColor;

            (options[i].targetGraphic as Text).text = question.answers[i];
        }

        // Example: 3 answers with 5 options leave options 0-2 shown and clear and hide options
        // 3-4.
        for (int i = question.answers.Count; i < options.Length; ++i)
        {
            options[i].isOn = false;
            options[i].targetGraphic.color = baseTextColor;

            options[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Needs the question to be an MCQuiz.Question; its correct field is the index of the right
    /// option.
    /// </summary>
    int Correct(AssetList.Quiz.Question q)
    {
        return (q as MCQuiz.Question).correct;
    }

    public override void QuizTypeAnalytics()
    {
        QuizTypeAnalytics("Multiple choice");
    }
}

/// <summary>
/// Selection quiz: the answer is the object picked in a scene loaded for the quiz, checked by that
/// object's ID.
/// </summary>
[Serializable]
public class SelectQuizManager : SubQuizManager
{
    [SerializeField] VisibilityButtons showFadeHideButtons;

    protected override void LoadQuestionAddl(AssetList.Quiz.Question question)
    {
        // Re-enables the controls disabled on submit, then refreshes the timeline.
        UtilityFunctions.EnableControls();
        TimelineManagerFunctions.instance.Refresh();
    }

    public override IEnumerator Init(AssetList.Quiz.QuizData data, Action OnComplete)
    {
        // Loads the quiz's scene, then sets the culling layer from the male flag, initialises the
        // timeline and turns multi-select off before signalling completion.
        yield return SystemLoader.instance.StartLoadExtraScene((data as SelectionQuiz.QuizData).scene);

        // have to add gender-specific models to default scene -- this is 
        // a quick hack to get around not sending gender with the data to Main_VB functions
        if ((data as SelectionQuiz.QuizData).male)
            Main_VB.instance.SetCullingMask("MaleLayer");
        else
            Main_VB.instance.SetCullingMask("FemaleLayer");

        yield return TimelineManagerFunctions.instance.StartInitTimeline((data as SelectionQuiz.QuizData).timeline, true, true);

        SelectionFunctions.instance.multiSelectOn = false;

        // Visibility buttons are shown only where the current scene allows hiding.
        showFadeHideButtons.gameObject.SetActive(VisibilityButtons.CurrentSceneAllowsHiding());

        OnComplete();
    }

    public override bool SubmitAnswer(AssetList.Quiz.Question question)
    {
        UtilityFunctions.DisableControls();
        // Correct when the ID of the last selected object is one of the question's answers.
        return SubmitAnswerBase(question.answers.Contains(UtilityFunctions.GetID(SelectionFunctions.instance.lastSelectedObject)));
    }

    public override void ShowCorrect(AssetList.Quiz.Question question)
    {
        ShowCorrectBase();

        // Clears the selection, makes visible parts transparent where hiding is allowed, shows and
        // selects each answer ID, then fires the selection callbacks once for the last object.
        SelectionFunctions.instance.DeselectAll(false, false);

        //Show select version (if this is a hidden group, show all only)
        if (VisibilityButtons.CurrentSceneAllowsHiding())
        {
            Singleton<VisibilityFunctions>.instance.TransparentAllVisible();
        }

        foreach (string answerID in question.answers)
        {
            //Show select version (if this is a hidden group, show all only)
            if (VisibilityButtons.CurrentSceneAllowsHiding())
            {
                Singleton<VisibilityFunctions>.instance.ShowObjectByID(answerID);
            }

            SelectionFunctions.instance.SelectObjectByID(answerID, false);
        }
        SelectionFunctions.instance.InvokeSelectCallbacksWithLastObj();
    }

    public override void Unload()
    {
        // Clears the selection before SystemLoader.Unload runs.
        SelectionFunctions.instance.DeselectAll(true, false);
        SystemLoader.instance.Unload();
    }

    public override void QuizTypeAnalytics()
    {
        QuizTypeAnalytics("Dissection");
    }
}
