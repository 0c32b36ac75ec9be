/*
 * Builds the checklist screen for one system from an XML resource, creating a header per section
 * and a toggle row per bullet. It keeps checked counts per section and overall. InitWithContent
 * streams the XML and works by element name. A section element opens a header and a
 * CompletionPair, a bullet element records its id, and an element named after the current language
 * builds a ChecklistElement from numbered attribute pairs. An l element adds a chapter link, and
 * closing tags create rows and update counts. Toggle callbacks feed UpdateCompletionValue so
 * header percentages and the total stay live.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.IO;

public class ChecklistContent : MonoBehaviourSingleton<ChecklistContent>
{
	/// <summary>
	/// Per-section tally. total grows only through Add while parsing, but numChecked also moves up
	/// and down as toggles flip.
	/// </summary>
	private class CompletionPair
	{
		public int numChecked = 0;

		public int total
		{
			get;
			private set;
		}

		public void Add(bool isChecked)
		{
			total++;
			if (isChecked)
			{
				numChecked++;
			}
		}
	}

	public const string totalCheckedKey = "_total_checked_v1";

	[SerializeField]
	ChecklistScrollParameters childParams;

	[SerializeField] protected GameObject headerPrefab;
	[SerializeField] protected GameObject checkPrefab;
	[SerializeField] ToggleGroupOverride systemsToggleGroup;
	[SerializeField] Selectable[] searchElements;

	[SerializeField] protected ScrollRect checklistScroll;
	[SerializeField] protected Text titleText;
	[SerializeField] protected Text completedPercentText;

	/// <summary>
	/// -1 marks a value not yet loaded. Both statics load lazily on first get.
	/// </summary>
	private static int m_totalChecklistItems = -1;
	private static int m_totalCheckedItems = -1;
	public static int totalChecklistItems
	{
		get
		{
			if (m_totalChecklistItems < 0)
			{
				// The resource text must parse as an integer, otherwise Convert.ToInt32 throws.
				m_totalChecklistItems = System.Convert.ToInt32(Resources.Load<TextAsset>("dataXMLs/total_chk").text);
				Resources.UnloadUnusedAssets();
			}
			return m_totalChecklistItems;
		}
	}

	public static int totalCheckedItems
	{
		get
		{
			if (m_totalCheckedItems < 0)
			{
				m_totalCheckedItems = PlayerPrefs.GetInt(totalCheckedKey, 0);
			}
			return m_totalCheckedItems;
		}
		set
		{
			// Only increases are stored. With 12 stored, setting 10 is ignored, while setting 15
			// sends an analytics event with 12 and 15 and saves 15. If the getter was never read,
			// the comparison and the event use -1.
			if (value > m_totalCheckedItems)
			{
				AnalyticsWrapper.SendChecklistEvent(m_totalCheckedItems, value);
				m_totalCheckedItems = value;
				PlayerPrefs.SetInt(totalCheckedKey, value);
			}
		}
	}

	List<string> headerNames;
	List<CompletionPair> completionElements;
	int currElements = 0, currCheckedElements = 0;
	int currLoadedContent = -1;

	protected override void Awake()
	{
		base.Awake();

		for (int i = 0; i < systemsToggleGroup.transform.childCount; i++)
		{
			// Copies the loop index so each toggle's closure loads its own system rather than the
			// final value of i.
			int currInd = i;
			systemsToggleGroup.transform.GetChild(i).GetComponent<ToggleBase>().onValueChanged.AddListener((bool isSelected) =>
			{
				if (isSelected && MonoBehaviourSingleton<HomeScreenAnimator>.instance.currCheckState)
				{
					InitWithContent(currInd);
					SplitScreenManager.CloseHomeScreenBar();
				}
			});
		}
	}

	/// <summary>
	/// Adds to the last CompletionPair, so a section must already have been opened when a bullet
	/// closes.
	/// </summary>
	void AddCompletionValue(bool isChecked)
	{
		currElements++;
		completionElements[completionElements.Count - 1].Add(isChecked);
		if (isChecked)
		{
			currCheckedElements++;
		}
	}

	void UpdateCompletionValue(int index, bool isChecked)
	{
		if (isChecked)
		{
			currCheckedElements++;
			completionElements[index].numChecked++;
		}
		else
		{
			currCheckedElements--;
			completionElements[index].numChecked--;
		}
	}

	void UpdateCompletionText(Text sectionHeader, int sectionIndex)
	{
		sectionHeader.text = Localizer.Format("checklist_secn_header", headerNames[sectionIndex], UtilityFunctions.PercentToInt(completionElements[sectionIndex].numChecked, completionElements[sectionIndex].total).ToString());
	}

	void UpdateTotalText()
	{
		completedPercentText.text = Localizer.Format("checklist_sub_header", currCheckedElements, currElements, UtilityFunctions.PercentToInt(currCheckedElements, currElements));
	}

	/// <summary>
	/// Search controls are disabled while the checklist is shown. Turning it off resets
	/// currLoadedContent so the next open reloads even for the same system.
	/// </summary>
	public void OnSwitchToChecklist(bool isOn)
	{
		foreach (var element in searchElements)
		{
			element.interactable = !isOn;
		}

		if (isOn)
		{
			// The sibling index of the first active toggle serves as the system ID.
			InitWithContent(systemsToggleGroup.ActiveToggles().First().transform.GetSiblingIndex());
		}
		else
		{
			currLoadedContent = -1;
		}
	}

	public static string GenerateID(string bulletID)
	{
		return "_checkist_state_v1_" + bulletID;
	}

	public void InitWithContent(int systemID)
	{
		// Skips reloading the system already shown. A missing resource leaves the previous content
		// and currLoadedContent untouched.
		if (systemID == currLoadedContent)
		{
			return;
		}

		var textAsset = Resources.Load<TextAsset>("dataXMLs/" + Singleton<DataLoader>.instance.GetChecklistFile(systemID));
		if (textAsset == null)
		{
			return;
		}

		currLoadedContent = systemID;
		currElements = 0;
		currCheckedElements = 0;
		headerNames = Singleton<DataLoader>.instance.GetSectionHeadersForSystem(systemID).Select(x => x.name).ToList();
		completionElements = new List<CompletionPair>();
		// Destroy is deferred to the end of the frame, so old rows stay in the content until then.
		foreach (Transform child in checklistScroll.content)
		{
			Destroy(child.gameObject);
		}

		ChecklistElement currElement = null;
		int currSection = 0;
		// Offset that converts a checklist section index into the course section index used by
		// GetLink.
		int linkSectionOffset = Singleton<DataLoader>.instance.GetSectionMap(systemID);

		string currID = null;
		Text currSectionText = null;
		using (var reader = new StringReader(textAsset.text))
		{
			using (System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(reader))
			{
				// Stops the reader from resolving external DTDs or entities.
				xmlReader.XmlResolver = null;
				while (xmlReader.Read())
				{
					switch (xmlReader.NodeType)
					{
						case XmlNodeType.Element:
							if (xmlReader.Name == Localizer.currentLanguage)
							{
								var bullets = new List<KeyValuePair<string, string>>();
								// Reads t1/b1, t2/b2 and so on until the first missing t
								// attribute, so bullets must be numbered consecutively from 1.
								for (int i = 1; xmlReader.GetAttribute("t" + i) != null; i++)
								{
									bullets.Add(new KeyValuePair<string, string>(xmlReader.GetAttribute("b" + i), xmlReader.GetAttribute("t" + i)));
								}
								currElement = new ChecklistElement(ChecklistContent.GenerateID(currID), bullets, null);
							}
							else
							{
								switch (xmlReader.Name)
								{
									case "section":
										currSectionText = CreateHeader();
										completionElements.Add(new CompletionPair());
										break;
									case "bullet":
										currID = xmlReader.GetAttribute("id");
										break;
									case "l":
										// Advances to the text node inside l, whose value is the
										// chapter id to link.
										if (xmlReader.Read())
										{
											currElement.links.Add(GetLink(currSection + linkSectionOffset, xmlReader.Value));
										}
										break;
									default:
										break;
								}
							}
							break;
						case XmlNodeType.EndElement:
							switch (xmlReader.Name)
							{
								case "bullet":
									// Uses the element built from the language tag inside this
									// bullet. A bullet without one would reuse the previous
									// element.
									CreateElement(currElement, currSectionText, currSection);
									AddCompletionValue(currElement.isChecked);
									break;
								case "section":
									// Writes the section's final percentage before moving on to
									// the next section index.
									UpdateCompletionText(currSectionText, currSection);
									currSection++;
									break;
								default:
									break;
							}
							break;
					}
				}
			}
		}
		titleText.text = Localizer.Format("checklist_header", Singleton<DataLoader>.instance.GetSystemHeader(systemID).name);
		UpdateTotalText();
		Resources.UnloadAsset(textAsset);
	}

	/// <summary>
	/// Scans course topics starting just after the section's entry and continues while entries are
	/// Chapters, so the search stops at the next non-chapter entry. If no id matches, it logs an
	/// error and returns null.
	/// </summary>
	public AssetList.Chapter GetLink(int currSection, string id)
	{
		for (int i = Singleton<DataLoader>.instance.GetSection(DataLoader.Orderings.Course, currSection) + 1; Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course)[i] is AssetList.Chapter; i++)
		{
			if ((Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course)[i] as AssetList.Chapter).id == id)
			{
				return Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course)[i] as AssetList.Chapter;
			}
		}
		Debug.LogError("No object with id " + id + " in section " + currSection);
		return null;
	}

	Text CreateHeader()
	{
		var header = Instantiate(headerPrefab).transform;
		header.SetParent(checklistScroll.content, false);
		return header.GetComponentInChildren<Text>();
	}

	void CreateElement(ChecklistElement element, Text currSectionText, int currSection)
	{
		var currScrollElement = Instantiate(checkPrefab).GetComponent<ChecklistScrollElement>();
		currScrollElement.text = element.text;
		// The key and section index are captured so each row's toggle updates its own saved state,
		// its section header and the total.
		string currKey = element.playerPrefsKey;
		currScrollElement.InitToggle(element.isChecked, (bool state) =>
		{
			ChecklistElement.SetCheckedState(currKey, state);
			UpdateCompletionValue(currSection, state);
			UpdateCompletionText(currSectionText, currSection);
			UpdateTotalText();
		});

		currScrollElement.transform.SetParent(checklistScroll.content, false);
		currScrollElement.GenerateLinks(element);
	}
}
