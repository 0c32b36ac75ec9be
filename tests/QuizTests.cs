/*
 * UI tests of the quiz flow. They open quizzes from the Quiz tab or from the end of a viewer
 * section, answer multiple-choice and model-selection questions, read the results and follow Next
 * Quiz. They also check the analytics hits sent and the scores kept across restarts. The helpers
 * find quiz UI by paths under QuizManager's transform. Every Press clicks through EngineHost and
 * then calls Settle, and Pick clicks a model part at the centre of its projected bounds.
 */
using System.Linq;
using AssetList;
using GoogleUniversalAnalytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestApp;

public class QuizTests
{
    static Transform quiz { get { return QuizManager.instance.transform; } }

    /// <summary>
    /// Transform.Find resolves the path under the quiz even when that child is inactive.
    /// </summary>
    static string Txt(string path) { return quiz.Find(path).GetComponent<Text>().text; }

    /// <summary>
    /// GameObject.Find finds only active objects, so this reports whether the path is active in the
    /// hierarchy.
    /// </summary>
    static bool Shown(string path) { return GameObject.Find(path) != null; }

    /// <summary>
    /// Each option's label is the Text used as its target graphic.
    /// </summary>
    static string Label(ToggleBase t) { return ((Text)t.targetGraphic).text; }

    /// <summary>
    /// Single throws unless exactly one quiz in the quiz ordering has this id.
    /// </summary>
    static Quiz FindQuiz(string id) { return DataLoader.instance.GetTopics(DataLoader.Orderings.Quiz).OfType<Quiz>().Single(q => q.id == id); }

    static void Press(GameObject target)
    {
        Assert.True(EngineHost.Click(target));
        Settle();
    }

    static void Press(string quizPath) { Press(quiz.Find(quizPath).gameObject); }

    static Transform Row(string name)
    {
        // Returns the parent of the first matching Text under the list content, which is the row
        // that gets pressed.
        return GameObject.Find("Home/Assets/Content").GetComponentsInChildren<Text>().First(t => t.text == name).transform.parent;
    }

    /// <summary>
    /// Starts the app and declines the register dialog.
    /// </summary>
    static void Start(string dataPath = null)
    {
        TestApp.Start(dataPath);
        // The dialog is dismissed only when DialogManager reports it showing.
        if (DialogManager.instance.isShowing)
        {
            Press(GameObject.Find("Dialog/Panel/Buttons").GetComponentsInChildren<Text>().Single(t => t.text == "Don't ask again").gameObject);
        }
    }

    static void OpenFromList(string name)
    {
        Press(GameObject.Find("Home/Tabs/Quiz"));
        Press(Row(name).gameObject);
    }

    /// <summary>
    /// Clicks the part on the model with the mouse.
    /// </summary>
    static void Pick(string name)
    {
        Vector3 p = Main_VB.instance.mainCamera.WorldToScreenPoint(GameObject.Find(name).GetComponent<Renderer>().bounds.center);
        EngineHost.MoveMouse(new Vector2(p.x, p.y));
        EngineHost.PressMouse(0);
        EngineHost.Step();
        EngineHost.ReleaseMouse(0);
        EngineHost.Step(3);
        Assert.True(EngineHost.RunUntil(() => GUIMisc.interactable));
    }

    static string[] selected { get { return SelectionFunctions.instance.selectedObjects.Select(g => g.name).ToArray(); } }

    static string[] QuizHits(int from)
    {
        // Takes the hits sent after index from in event category "Quiz", each as "action|label".
        return Analytics.gua.sentHits.Skip(from).Where(h => h.fields["ec"] == "Quiz").Select(h => h.fields["ea"] + "|" + h.fields["el"]).ToArray();
    }

    [Fact]
    public void MultipleChoiceQuizFromTheListRunsToItsResultsAndKeepsItsScore()
    {
        // A fresh data path, reused for the restart below to show that the score is stored.
        string data = TestApp.NewDataPath();
        Start(data);
        Press(GameObject.Find("Home/Tabs/Quiz"));
        Assert.Equal("0/2\n(0%)", Row("The Skeleton Quiz").Find("Score").GetComponent<Text>().text);
        int hits = Analytics.gua.sentHits.Count;
        Press(Row("The Skeleton Quiz").gameObject);

        Assert.False(Shown("Home") || Shown("Quiz/SelectQuiz") || Shown("Quiz/Results"));
        Assert.Equal(new[] { "The Skeleton Quiz", "Question 1 of 2", "Question 1 of 2", "Which bone protects the brain?", "Submit" },
            new[] { Txt("Title"), Txt("QuestionNum"), Txt("MCQuiz/Question/QuestionNum"), Txt("MCQuiz/Question/Prompt"), Txt("MCQuiz/Submit/Text") });
        ToggleBase[] options = quiz.Find("MCQuiz/Question/Options").GetComponentsInChildren<ToggleBase>();
        Assert.Equal(new[] { "Skull", "Femur", "Patella" }, options.Select(Label));
        Text feedback = quiz.Find("MCQuiz/Question/Feedback").GetComponent<Text>();
        Color correct = QuizManager.instance.correctColor, incorrect = QuizManager.instance.incorrectColor;

        // A wrong answer: marked, then the correct one shown on request.
        Press(options[1].gameObject);
        Press("MCQuiz/Submit");
        Assert.Equal(("Incorrect", incorrect, incorrect, "Next Question"), (feedback.text, feedback.color, options[1].targetGraphic.color, Txt("MCQuiz/Submit/Text")));
        Assert.False(options[0].interactable);
        Press("MCQuiz/Question/ShowCorrect");
        Assert.True(options[0].isOn && !options[1].isOn);
        Assert.Equal((correct, Color.black, ""), (options[0].targetGraphic.color, options[1].targetGraphic.color, feedback.text));
        Assert.False(quiz.Find("MCQuiz/Question/ShowCorrect").GetComponent<ToggleBase>().interactable);

        // The second question reuses the option objects, so options[1] is Femur again, and the
        // previous choice is cleared.
        Press("MCQuiz/Submit");
        Assert.Equal(("Question 2 of 2", "Which is the longest bone?", ""), (Txt("QuestionNum"), Txt("MCQuiz/Question/Prompt"), feedback.text));
        Assert.Equal(new[] { "Skull", "Femur" }, quiz.Find("MCQuiz/Question/Options").GetComponentsInChildren<ToggleBase>().Select(Label));
        Assert.False(options[0].isOn);
        Press(options[1].gameObject);
        Press("MCQuiz/Submit");
        Assert.Equal(("Correct!", correct, correct), (feedback.text, feedback.color, options[1].targetGraphic.color));
        Assert.False(Shown("Quiz/MCQuiz/Question/ShowCorrect"));

        // One of two correct gives 50%. Each detail shows the prompt with the correct answer and a
        // sprite named after the result. The 50% score lands in the "<= 50%" analytics hit, and
        // lastScore becomes 1.
        Press("MCQuiz/Submit");
        Assert.True(Shown("Quiz/Results") && !Shown("Quiz/MCQuiz"));
        Assert.Equal("You answered 1 of 2 questions correctly (50%).", Txt("Results/ResultsText"));
        Assert.Equal(new[] { "Which bone protects the brain?\nSkull incorrect", "Which is the longest bone?\nFemur correct" },
            quiz.Find("Results/Details").Cast<Transform>().Select(t => t.GetComponent<Text>().text + " " + t.GetComponentInChildren<Image>().sprite.name));
        Assert.Equal(new[] { incorrect, correct }, quiz.Find("Results/Details").GetComponentsInChildren<Image>().Select(i => i.color));
        Assert.Equal(new[] { "Quiz completed by type|Multiple choice", "Quiz completed|q101", "Quiz completed with <= 50%|q101" }, QuizHits(hits));
        Assert.Equal(1, FindQuiz("q101").lastScore);

        // The next quiz opens on its own page; Exit goes home and empties the results.
        Press("Results/NextQuiz");
        Assert.True(Shown("Quiz/SelectQuiz") && !Shown("Quiz/Results"));
        Assert.Equal(("Find the Bones", "Question 1 of 2"), (Txt("Title"), Txt("QuestionNum")));
        Press("Exit");
        Assert.True(Shown("Home") && !quiz.gameObject.activeSelf);
        Assert.Equal(0, quiz.Find("Results/Details").childCount);
        Assert.Equal("1/2\n(50%)", Row("The Skeleton Quiz").Find("Score").GetComponent<Text>().text);

        Start(data);
        Press(GameObject.Find("Home/Tabs/Quiz"));
        Assert.Equal("1/2\n(50%)", Row("The Skeleton Quiz").Find("Score").GetComponent<Text>().text);
    }

    [Fact]
    public void DissectionQuizFromTheViewerJudgesThePartSelectedOnTheModel()
    {
        Start();
        // Opens Circulatory System, then The Heartbeat, and presses the viewer's nextButton to
        // reach the section's end. Multi-select is turned on first to show that the quiz turns it
        // off.
        Press(GameObject.Find("Home/Systems").GetComponentsInChildren<Text>().Single(t => t.text == "Circulatory System").transform.parent.gameObject);
        Press(Row("The Heartbeat").gameObject);
        Press(((Button)EngineHost.Get(AssetViewerManager.instance, "nextButton")).gameObject);
        SelectionFunctions.instance.multiSelectOn = true;
        int hits = Analytics.gua.sentHits.Count;
        Press(GameObject.Find("Viewer Info/Section Complete/To Quiz"));
        Assert.True(EngineHost.RunUntil(() => quiz.gameObject.activeInHierarchy));
        Settle();

        Assert.True(Shown("Quiz/SelectQuiz") && !Shown("Quiz/MCQuiz"));
        Assert.Equal(("Find the Chambers", "Question 1 of 1", "Select the left ventricle."), (Txt("Title"), Txt("SelectQuiz/Question/QuestionNum"), Txt("SelectQuiz/Question/Prompt")));
        // The quiz loads the "heart" scene, parents the chambers under "component", culls to the
        // female layer plus layer 0, and caches a timeline that fades the heart.
        Assert.Equal("heart", SystemLoader.instance.currExtraScene);
        Assert.Equal("component", GameObject.Find("Heart chambers#dummy~000900").transform.parent.name);
        Assert.Equal(1 << LayerMask.NameToLayer("FemaleLayer") | 1, Main_VB.instance.mainCamera.cullingMask);
        Assert.Equal("{0|0|t|Heart#organ~000002}", EngineHost.Get(TimelineManagerFunctions.instance, "cachedTimeline"));
        Assert.False(SelectionFunctions.instance.multiSelectOn);

        // The last part selected is the answer.
        Pick("Left ventricle#organ~000901");
        Pick("Right ventricle#organ~000902");
        Assert.Equal(new[] { "Right ventricle#organ~000902" }, selected);
        Press("SelectQuiz/Submit");
        Text feedback = quiz.Find("SelectQuiz/Question/Feedback").GetComponent<Text>();
        Assert.Equal(("Incorrect", QuizManager.instance.incorrectColor), (feedback.text, feedback.color));
        Assert.False(Main_VB.instance.navigation);
        Press("SelectQuiz/Question/ShowCorrect");
        Assert.Equal(new[] { "Left ventricle#organ~000901" }, selected);

        Press("SelectQuiz/Submit");
        Assert.Equal("You answered 0 of 1 questions correctly (0%).", Txt("Results/ResultsText"));
        // The detail pairs the prompt with the correct part's name.
        Assert.Equal("Select the left ventricle.\nLeft ventricle", quiz.Find("Results/Details").GetComponentInChildren<Text>().text);
        Assert.Equal(new[] { "Quiz completed by type|Dissection", "Quiz completed|q301", "Quiz completed with <= 50%|q301" }, QuizHits(hits));

        // The back key leaves the quiz and unloads its scene.
        EngineHost.PressKey(KeyCode.Escape);
        Settle();
        Assert.True(Shown("Home") && !quiz.gameObject.activeSelf);
        Assert.Equal(("", 0), (SystemLoader.instance.currExtraScene, Main_VB.instance.mainCamera.cullingMask));
        Assert.Null(GameObject.Find("Heart chambers#dummy~000900"));
        Assert.Empty(selected);
    }

    [Fact]
    public void NextQuizSkipsSectionsWithoutAQuizAndTheLastQuizHasNone()
    {
        Start();
        int hits = Analytics.gua.sentHits.Count;
        OpenFromList("Arm Muscles Quiz");
        // The third option is the correct one. One of one gives 100%, which lands in the ">= 90%"
        // hit.
        Press(quiz.Find("MCQuiz/Question/Options").GetComponentsInChildren<ToggleBase>()[2].gameObject);
        Press("MCQuiz/Submit");
        Press("MCQuiz/Submit");
        Assert.Equal("You answered 1 of 1 questions correctly (100%).", Txt("Results/ResultsText"));
        Assert.Equal("Quiz completed with >= 90%|q201", QuizHits(hits).Last());

        // Past "Muscles of the Shoulder" (no quiz) and the next section's header.
        Press("Results/NextQuiz");
        Assert.Equal("Find the Chambers", Txt("Title"));
        Assert.True(Shown("Quiz/SelectQuiz") && !Shown("Quiz/MCQuiz"));
        Press("SelectQuiz/Submit");
        Press("SelectQuiz/Submit");
        Press("Results/NextQuiz");
        Assert.Equal("Vessels Quiz", Txt("Title"));
        Assert.True(Shown("Quiz/MCQuiz") && !Shown("Quiz/SelectQuiz"));
        Press("MCQuiz/Submit");
        Press("MCQuiz/Submit");
        Assert.Equal("You answered 0 of 1 questions correctly (0%).", Txt("Results/ResultsText"));
        Assert.False(quiz.Find("Results/NextQuiz").GetComponent<Button>().interactable);
    }

    [Fact]
    public void SelectionTakesAnyAnswerOfTheLastSelectedPartAfterAQuizLeftMidway()
    {
        Start();
        // Opening and leaving the skeleton quiz first means Find the Bones starts after a quiz
        // left midway. It opens at question 1 and culls to the male layer.
        OpenFromList("The Skeleton Quiz");
        Press("Exit");
        OpenFromList("Find the Bones");
        Assert.True(Shown("Quiz/SelectQuiz") && !Shown("Quiz/MCQuiz"));
        Assert.Equal(("Question 1 of 2", "Select the skull."), (Txt("QuestionNum"), Txt("SelectQuiz/Question/Prompt")));
        Assert.Equal(1 << LayerMask.NameToLayer("MaleLayer") | 1, Main_VB.instance.mainCamera.cullingMask);

        Text feedback = quiz.Find("SelectQuiz/Question/Feedback").GetComponent<Text>();
        // The femur is picked first, but the skull, picked last, is what gets judged.
        Pick("Femur left#bone~000102");
        Pick("Skull#bone~000101");
        Press("SelectQuiz/Submit");
        Assert.Equal("Correct!", feedback.text);
        Press("SelectQuiz/Submit");
        // Navigation is back on for the second question, which accepts the right femur. The stored
        // score becomes 2.
        Assert.True(Main_VB.instance.navigation);
        Pick("Femur right#bone~000103");
        Press("SelectQuiz/Submit");
        Assert.Equal("Correct!", feedback.text);
        Press("SelectQuiz/Submit");
        Assert.Equal("You answered 2 of 2 questions correctly (100%).", Txt("Results/ResultsText"));
        Assert.Equal(2, FindQuiz("q102").lastScore);
    }
}
