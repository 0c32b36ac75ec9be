/*
 * Builds the course's topic lists in one forward pass over the course XML, then answers index
 * lookups over them. Load adds each section header to both the course and quiz lists and records
 * its position in each, so one section index finds its header in either list. Chapters go only to
 * the course list and quizzes only to the quiz list, and each remembers its own position there. A
 * system records the section it begins at, and every lookup from a system to a topic goes through
 * that section. UpdateQuizPadding rebuilds the quiz list's trailing rows on top of the count taken
 * right after loading.
 */
using System.Collections.Generic;
using System.Xml;
using AssetList;
using UnityEngine;

/// <summary>
/// Reads the course from Resources/course: systems, their sections, and each section's chapters and
/// quizzes. The course topics list every section header followed by its chapters, the quiz topics
/// every section header followed by its quizzes; a system starts at its first section's header.
/// </summary>
public class DataLoader : Singleton<DataLoader>
{
    public enum Orderings { Course, Quiz, Favorite }

    private const string courseFile = "course";

    /// <summary>
    /// Per-system data from the XML. firstSection indexes the section start lists, and chapterCount
    /// counts the views, images and movies read while this was the latest system.
    /// </summary>
    private class SystemData
    {
        public Header header;
        public string id;
        public string checklist;
        public int firstSection;
        public int chapterCount;
        public List<Header> sections = new List<Header>();
    }

    private readonly List<AssetListObject> courseTopics = new List<AssetListObject>();
    private readonly List<AssetListObject> quizTopics = new List<AssetListObject>();
    private readonly List<SystemData> systems = new List<SystemData>();
    /// <summary>
    /// For each section, the position of its header in courseTopics. quizSectionStarts holds the
    /// same for quizTopics, so one section index serves both lists.
    /// </summary>
    private readonly List<int> courseSectionStarts = new List<int>();
    private readonly List<int> quizSectionStarts = new List<int>();
    /// <summary>
    /// The quiz list's length without padding, so that padding rows can be cut off again.
    /// </summary>
    private int quizContentCount;

    public DataLoader()
    {
        Load();
        // Taken before any padding is added, so it counts only headers and quizzes.
        quizContentCount = quizTopics.Count;
    }

    public int systemCount { get { return systems.Count; } }

    public int sectionCount { get { return courseSectionStarts.Count; } }

    public List<AssetListObject> GetTopics(Orderings ordering)
    {
        switch (ordering)
        {
            case Orderings.Quiz:
                return quizTopics;
            case Orderings.Favorite:
                // Favorites come from FavoritesManager, not from the course file.
                return Singleton<FavoritesManager>.instance.favorites;
            default:
                return courseTopics;
        }
    }

    /// <summary>
    /// The topic index where the system starts; the favorites list has no systems and gives 0.
    /// </summary>
    public int GetSystem(Orderings ordering, int systemIndex)
    {
        return GetSection(ordering, systems[systemIndex].firstSection);
    }

    /// <summary>
    /// The topic index of the section's header; the favorites list has no sections and gives 0.
    /// </summary>
    public int GetSection(Orderings ordering, int sectionIndex)
    {
        switch (ordering)
        {
            case Orderings.Course:
                return courseSectionStarts[sectionIndex];
            case Orderings.Quiz:
                return quizSectionStarts[sectionIndex];
            default:
                return 0;
        }
    }

    /// <summary>
    /// The index of the system's first section.
    /// </summary>
    public int GetSectionMap(int systemIndex)
    {
        return systems[systemIndex].firstSection;
    }

    public string GetSystemIDByIndex(int systemIndex)
    {
        return systems[systemIndex].id;
    }

    public Header GetSystemHeader(int systemIndex)
    {
        return systems[systemIndex].header;
    }

    public List<Header> GetSectionHeadersForSystem(int systemIndex)
    {
        return systems[systemIndex].sections;
    }

    public int GetSystemForChapter(Chapter chapter)
    {
        int system = 0;
        // Steps forward while the next system's first header is at or before the chapter. With
        // systems starting at topics 0, 5 and 12, a chapter at index 7 stops at system 1, since 5
        // <= 7 but 12 > 7.
        while (system < systems.Count - 1 && GetSystem(Orderings.Course, system + 1) <= chapter.index)
        {
            system++;
        }
        return system;
    }

    public string GetChecklistFile(int systemIndex)
    {
        return systems[systemIndex].checklist;
    }

    /// <summary>
    /// The quiz list ends with blank rows, enough of the given row height to fill the list's
    /// height, so that its last section can still be scrolled to the top.
    /// </summary>
    public void UpdateQuizPadding(float rowHeight)
    {
        // Drops the rows added by an earlier call first, so repeated calls replace the padding
        // instead of adding to it.
        quizTopics.RemoveRange(quizContentCount, quizTopics.Count - quizContentCount);
        // Rounded up so the rows cover at least the full height: a canvas 1920 high with rows of
        // 100 gives 20 rows.
        int rows = Mathf.CeilToInt(ScaleFactor.canvasSize.y / rowHeight);
        for (int i = 0; i < rows; i++)
        {
            quizTopics.Add(new Padding(rowHeight));
        }
    }

    private void Load()
    {
        // Parse state carried between elements: each section joins the latest system, each subview
        // the latest view, each question the latest quiz and each answer the latest question.
        SystemData system = null;
        Chapter lastChapter = null;
        // The position in quizTopics of the current section's first quiz, or -1 while the section
        // has none.
        int sectionQuiz = -1;
        Quiz quiz = null;
        Quiz.Question question = null;
        View view = null;

        UtilityFunctions.LoadXml(courseFile, reader =>
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // On a section's closing tag, its last chapter learns where that section's
                    // first quiz is, or gets -1 if the section had no quiz.
                    if (reader.Name == "section" && lastChapter != null)
                    {
                        lastChapter.lastInSection = sectionQuiz;
                    }
                    continue;
                }
                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                switch (reader.Name)
                {
                    case "system":
                        // firstSection is the number of sections read so far, which is the index
                        // the system's next section will get.
                        system = new SystemData
                        {
                            header = new Header(reader.GetAttribute("name")),
                            id = reader.GetAttribute("id"),
                            checklist = reader.GetAttribute("checklist"),
                            firstSection = courseSectionStarts.Count
                        };
                        systems.Add(system);
                        SystemsPopulator.names.Add(system.header.name);
                        break;
                    case "section":
                        Header header = new Header(reader.GetAttribute("name"));
                        system.sections.Add(header);
                        // Recorded before the header is added, so each start is the header's own
                        // index.
                        courseSectionStarts.Add(courseTopics.Count);
                        courseTopics.Add(header);
                        quizSectionStarts.Add(quizTopics.Count);
                        quizTopics.Add(header);
                        // Reset so that a section's closing tag only touches chapters of that same
                        // section.
                        lastChapter = null;
                        sectionQuiz = -1;
                        break;
                    case "view":
                        view = new View
                        {
                            scene = reader.GetAttribute("scene") ?? string.Empty,
                            male = reader.GetAttribute("male") == "true",
                            timeline = reader.GetAttribute("timeline") ?? string.Empty
                        };
                        lastChapter = AddChapter(view, reader, system);
                        break;
                    case "subview":
                        string definition = reader.GetAttribute("definition");
                        View.Subview subview = new View.Subview { name = reader.GetAttribute("name"), timeline = reader.GetAttribute("timeline") };
                        // Only subviews with a definition attribute change the asset description
                        // when selected.
                        if (definition != null)
                        {
                            subview.onSelect = () => MonoBehaviourSingleton<AssetViewerManager>.instance.assetDescription = SystemLoader.ReadDefinition(definition);
                        }
                        view.subviews.Add(subview);
                        break;
                    case "image":
                        lastChapter = AddChapter(new ImageChapter { image = reader.GetAttribute("image") }, reader, system);
                        break;
                    case "movie":
                        lastChapter = AddChapter(new MovieChapter { movie = reader.GetAttribute("movie") }, reader, system);
                        break;
                    case "mcquiz":
                        quiz = new MCQuiz { data = new Quiz.QuizData() };
                        AddQuiz(quiz, reader, ref sectionQuiz);
                        break;
                    case "selectquiz":
                        quiz = new SelectionQuiz
                        {
                            data = new SelectionQuiz.QuizData
                            {
                                scene = reader.GetAttribute("scene") ?? string.Empty,
                                male = reader.GetAttribute("male") == "true",
                                timeline = reader.GetAttribute("timeline") ?? string.Empty
                            }
                        };
                        AddQuiz(quiz, reader, ref sectionQuiz);
                        break;
                    case "question":
                        // For a multiple-choice question, correct is the zero-based index of the
                        // right answer among its a elements; a missing attribute converts to 0.
                        question = quiz is MCQuiz ? new MCQuiz.Question { correct = System.Convert.ToInt32(reader.GetAttribute("correct")) } : new Quiz.Question();
                        question.prompt = reader.GetAttribute("prompt");
                        question.correctAnswer = reader.GetAttribute("answer");
                        quiz.data.questions.Add(question);
                        break;
                    case "a":
                        // Moves to the element's text node, whose value is the answer text.
                        if (reader.Read())
                        {
                            question.answers.Add(reader.Value);
                        }
                        // When the question has no answer attribute, the answer whose index
                        // matches correct becomes the correct answer, with a leading newline;
                        // correct 2 is matched by the third a element.
                        if (question is MCQuiz.Question && question.correctAnswer == null && question.answers.Count - 1 == (question as MCQuiz.Question).correct)
                        {
                            question.correctAnswer = "\n" + reader.Value;
                        }
                        break;
                }
            }
        });

        // Only the last quiz of the whole list is marked, not the last of each section.
        for (int i = quizTopics.Count - 1; i >= 0; i--)
        {
            if (quizTopics[i] is Quiz)
            {
                (quizTopics[i] as Quiz).isLastQuiz = true;
                break;
            }
        }

        foreach (SystemData s in systems)
        {
            // One character per chapter of the system, for AnalyticsWrapper's seen-asset tracking.
            if (!PlayerPrefs.HasKey(AnalyticsWrapper.assetsTrackerKey + s.id))
            {
                PlayerPrefs.SetString(AnalyticsWrapper.assetsTrackerKey + s.id, new string('0', s.chapterCount));
            }
        }
    }

    private Chapter AddChapter(Chapter chapter, XmlReader reader, SystemData system)
    {
        ReadLoadable(chapter, reader);
        chapter.id = reader.GetAttribute("id");
        chapter.numberID = reader.GetAttribute("number");
        chapter.definition = reader.GetAttribute("definition");
        // The chapter's position in courseTopics, which GetSystemForChapter compares against the
        // systems' starts.
        chapter.index = courseTopics.Count;
        courseTopics.Add(chapter);
        system.chapterCount++;
        return chapter;
    }

    private void AddQuiz(Quiz quiz, XmlReader reader, ref int sectionQuiz)
    {
        ReadLoadable(quiz, reader);
        quiz.id = reader.GetAttribute("id");
        quiz.index = quizTopics.Count;
        // The first quiz of a section fixes sectionQuiz, and later quizzes in the same section
        // leave it unchanged.
        if (sectionQuiz < 0)
        {
            sectionQuiz = quiz.index;
        }
        quizTopics.Add(quiz);
    }

    private static void ReadLoadable(AssetListObjectLoadable item, XmlReader reader)
    {
        // These attributes are read the same way for chapters and quizzes.
        item.name = reader.GetAttribute("name");
        item.thumbnail = reader.GetAttribute("thumb");
    }
}
