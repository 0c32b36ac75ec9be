using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The items of the course, quiz and favorites lists. Headers mark sections; the loadable items
/// open their content (viewer or quiz) through Execute.
/// </summary>
namespace AssetList
{
    public abstract class AssetListObject
    {
        public string name;
    }

    /// <summary>
    /// A section (or system) title; in the lists each section starts with its header.
    /// </summary>
    public class Header : AssetListObject
    {
        public Header(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// A blank header row of a set height; the quiz list ends with these.
    /// </summary>
    public class Padding : Header
    {
        public float height;

        public Padding(float height) : base(string.Empty)
        {
            this.height = height;
        }
    }

    public abstract class AssetListObjectLoadable : AssetListObject
    {
        private const string thumbnailFolder = "thumbnails/";

        /// <summary>
        /// Resources name of the thumbnail image, without the folder.
        /// </summary>
        public string thumbnail;

        /// <summary>
        /// Index into the scroll's corner icons; negative shows no icon.
        /// </summary>
        public abstract int contentIconID { get; }

        /// <summary>
        /// The UIAnimator key of the panel that shows this item.
        /// </summary>
        public abstract string animTarget { get; }

        public Sprite LoadThumbnailSprite()
        {
            return Resources.Load<Sprite>(thumbnailFolder + thumbnail);
        }

        /// <summary>
        /// Loads the thumbnail a frame later, so a list of rows does not load every image at once.
        /// </summary>
        public IEnumerator LoadThumbnailSprite(Action<Sprite> onLoaded)
        {
            yield return null;
            onLoaded(LoadThumbnailSprite());
        }

        /// <summary>
        /// Opens the item's content, then calls onComplete.
        /// </summary>
        public abstract IEnumerator Execute(Action onComplete);

        /// <summary>
        /// What the back key does while the item is open.
        /// </summary>
        public abstract void BackButtonFunctionality();
    }

    /// <summary>
    /// A course item opened in the asset viewer.
    /// </summary>
    public abstract class Chapter : AssetListObjectLoadable
    {
        /// <summary>
        /// Position in the course topics.
        /// </summary>
        public int index;
        public string id;
        /// <summary>
        /// The number shown for the chapter, e.g. "1.3".
        /// </summary>
        public string numberID;
        /// <summary>
        /// -2 when another chapter follows in the section, -1 for the section's last chapter when
        /// the section has no quiz, else the index of the section's quiz in the quiz topics.
        /// </summary>
        public int lastInSection = -2;
        /// <summary>
        /// The definitions file shown as the chapter's description.
        /// </summary>
        public string definition;

        public override IEnumerator Execute(Action onComplete)
        {
            MonoBehaviourSingleton<AssetViewerManager>.instance.Init(this);
            yield return LoadContent();
            MonoBehaviourSingleton<AssetViewerManager>.instance.assetDescription = SystemLoader.ReadDefinition(definition);
            AnalyticsWrapper.SendAssectSelectEvent(this);

            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Puts the chapter's own content into the viewer.
        /// </summary>
        protected abstract IEnumerator LoadContent();

        /// <summary>
        /// Returns home from the viewer's open panel, which is another chapter's when the viewer
        /// moved on from this one.
        /// </summary>
        public override void BackButtonFunctionality()
        {
            MonoBehaviourSingleton<AssetViewerManager>.instance.OnReturnHome();
            MonoBehaviourSingleton<AssetViewerManager>.instance.GetComponent<UIAnimationCopySource>().AnimateFromActiveChildTo("home");
        }
    }

    /// <summary>
    /// A 3D view: an extra scene for one gender, a timeline, and links to its subviews.
    /// </summary>
    public class View : Chapter
    {
        public class Subview
        {
            public string name;
            public string timeline;
            /// <summary>
            /// Set for subviews with their own description, which it shows in the viewer.
            /// </summary>
            public Action onSelect;

            public void Execute()
            {
                MonoBehaviourSingleton<TimelineManagerFunctions>.instance.StartInitTimeline(timeline, true, true);
            }
        }

        /// <summary>
        /// The timeline of the view opened last, replayed when all of its subviews are turned off.
        /// </summary>
        public static string cachedTimeline;

        public string scene = string.Empty;
        public bool male;
        public string timeline = string.Empty;
        public List<Subview> subviews = new List<Subview>();

        public override int contentIconID { get { return (int)ContentType.View; } }

        public override string animTarget { get { return subviews.Count > 0 ? "landmarkViewer" : "anatomyViewer"; } }

        protected override IEnumerator LoadContent()
        {
            yield return MonoBehaviourSingleton<SystemLoader>.instance.StartLoadExtraScene(scene);
            MonoBehaviourSingleton<Main_VB>.instance.SetCullingMask(male ? "MaleLayer" : "FemaleLayer");
            cachedTimeline = timeline;
            yield return MonoBehaviourSingleton<TimelineManagerFunctions>.instance.StartInitTimeline(timeline, true, true);
            foreach (Subview subview in subviews)
            {
                MonoBehaviourSingleton<AssetViewerManager>.instance.AddLink(subview);
            }
        }
    }

    public class ImageChapter : Chapter
    {
        private const string imageFolder = "images/";

        public string image;

        public override int contentIconID { get { return (int)ContentType.Image; } }

        public override string animTarget { get { return "imageViewer"; } }

        protected override IEnumerator LoadContent()
        {
            MonoBehaviourSingleton<AssetViewerManager>.instance.imageViewSprite = Resources.Load<Sprite>(imageFolder + image);
            yield break;
        }
    }

    public class MovieChapter : Chapter
    {
        /// <summary>
        /// The movie file's name without its extension.
        /// </summary>
        public string movie;

        public override int contentIconID { get { return (int)ContentType.Movie; } }

        public override string animTarget { get { return "movieViewer"; } }

        protected override IEnumerator LoadContent()
        {
            MonoBehaviourSingleton<AssetViewerManager>.instance.movieScreenSprite = LoadThumbnailSprite();
            MonoBehaviourSingleton<AssetViewerManager>.instance.SetupMovieData(movie);
            yield break;
        }
    }

    public abstract class Quiz : AssetListObjectLoadable
    {
        private const string scoreKey = "_quiz_score_v1_";

        public class Question
        {
            public string prompt;
            /// <summary>
            /// The answer as shown in the results details.
            /// </summary>
            public string correctAnswer;
            public List<string> answers = new List<string>();
        }

        public class QuizData
        {
            public List<Question> questions = new List<Question>();
        }

        /// <summary>
        /// Position in the quiz topics.
        /// </summary>
        public int index;
        public string id;
        public QuizData data;
        /// <summary>
        /// True when no quiz follows this one in the quiz topics.
        /// </summary>
        public bool isLastQuiz;

        /// <summary>
        /// The number of correct answers of the last completed run, kept across starts.
        /// </summary>
        public int lastScore
        {
            get { return PlayerPrefs.GetInt(scoreKey + id, 0); }
            private set { PlayerPrefs.SetInt(scoreKey + id, value); }
        }

        public int totalQs { get { return data.questions.Count; } }

        public override IEnumerator Execute(Action onComplete)
        {
            // The quiz panel opens on this quiz's own page whichever way it is entered: the quiz
            // list (to animTarget), the results (next quiz) or the viewer ("quizFromViewer"). Showing
            // it first also ends what waits for a transition (the viewer unloads its models), before
            // the quiz loads its own scene.
            UIAnimator animator = MonoBehaviourSingleton<UIAnimator>.instance;
            animator.AnimateTransition(animator.GetAnimation<UIAnimation>(animTarget), true);
            yield return MonoBehaviourSingleton<QuizManager>.instance.LoadQuiz(
                id, index, name, this is SelectionQuiz, isLastQuiz, score => lastScore = (int)score, data);

            if (onComplete != null)
            {
                onComplete();
            }
        }

        public override void BackButtonFunctionality()
        {
            MonoBehaviourSingleton<QuizManager>.instance.Exit();
        }
    }

    public class MCQuiz : Quiz
    {
        public new class Question : Quiz.Question
        {
            /// <summary>
            /// Index of the correct answer.
            /// </summary>
            public int correct;
        }

        public override int contentIconID { get { return (int)ContentType.MCQuiz; } }

        public override string animTarget { get { return "mcQuiz"; } }
    }

    /// <summary>
    /// A dissection quiz: the answer is a part selected on the model; answers are part IDs.
    /// </summary>
    public class SelectionQuiz : Quiz
    {
        public new class QuizData : Quiz.QuizData
        {
            public string scene = string.Empty;
            public bool male;
            public string timeline = string.Empty;
        }

        public override int contentIconID { get { return (int)ContentType.SelectQuiz; } }

        public override string animTarget { get { return "selectQuiz"; } }
    }
}
