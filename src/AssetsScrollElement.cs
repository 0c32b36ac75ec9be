/*
 * Binds one scroll-list row to an asset item by setting its name text, corner icon, thumbnail,
 * quiz score and click handlers. ResetForContentType must run before ResetWithContent, because the
 * side tab color, icon tint, quiz text and delete wiring all read the stored content type. In edit
 * mode the row button renames notecards and the delete button removes favorites. Otherwise the
 * button executes the item and animates to its target screen. After any edit, the static refresh
 * callback is invoked so the list can rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetsScrollElement : AssetListScrollRectElement<AssetList.AssetListObjectLoadable>
{
	[SerializeField] protected Image thumbnail;
	[SerializeField] protected Image icon;
	[SerializeField] protected Image sideTab;
	[SerializeField] protected Text quizCompletionText;
	[SerializeField] protected Button deleteButton;
	private Button btn;
	private DataLoader.Orderings currContentType;
	/// <summary>
	/// Item that the latest thumbnail request belongs to, compared in the async callback so a late
	/// load cannot overwrite a recycled row.
	/// </summary>
	private AssetList.AssetListObjectLoadable thumbnailFor;

	public static bool editModeEnabled = false;
	/// <summary>
	/// Only assignable from outside, and called after a rename, delete or unfavorite so the owning
	/// list redraws.
	/// </summary>
	public static System.Action refresh
	{
		private get;
		set;
	}

	public override float preferredHeight
	{
		get
		{
			return SingletonParam<AssetScrollParameters>.instance.height;
		}
	}

	public override float minHeight
	{
		get
		{
			return SingletonParam<AssetScrollParameters>.instance.height;
		}
	}

	public override float flexibleHeight
	{
		get
		{
			// In Unity's layout system, -1 means this element requests no flexible height, so rows
			// keep the fixed parameter height.
			return -1;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		btn = GetComponentInChildren<Button>();
	}

	public void ResetForContentType(DataLoader.Orderings contentType)
	{
		if (contentType == DataLoader.Orderings.Quiz)
		{
			sideTab.color = SingletonParam<AssetScrollParameters>.instance.quizObjTabColor;
		}
		else
		{
			sideTab.color = btn.targetGraphic.color;
			quizCompletionText.text = string.Empty;
		}

		currContentType = contentType;
	}

	private void CloseSectionsOnAnimationComplete()
	{
		MonoBehaviourSingleton<SectionsPopulator>.instance.SetInactive();
		MonoBehaviourSingleton<UIAnimator>.instance.onAnimationComplete.RemoveListener(CloseSectionsOnAnimationComplete);
	}

	public Text GetText()
	{
		return target;
	}

	public override void ResetWithContent(AssetList.AssetListObjectLoadable item, bool justText, bool useAsync = false)
	{
		if (target != null && item != null)
		{
			target.text = item.name;
		}

		if (justText)
		{
			return;
		}

		// A negative contentIconID means no corner icon, so the sprite is cleared and made
		// transparent. Any other value indexes cornerIcons.
		if (item.contentIconID < 0)
		{
			icon.sprite = null;
			icon.color = Color.clear;
		}
		else
		{
			icon.sprite = SingletonParam<AssetScrollParameters>.instance.cornerIcons[item.contentIconID];
			icon.color = currContentType == DataLoader.Orderings.Quiz ? SingletonParam<AssetScrollParameters>.instance.iconColorQuiz : SingletonParam<AssetScrollParameters>.instance.iconColorStandard;
		}

		// Clearing the sprite first keeps the previous item's image from showing while an async
		// load is pending.
		thumbnail.sprite = null;
		thumbnailFor = item;
		if (useAsync)
		{
			StartCoroutine(item.LoadThumbnailSprite((Sprite s) =>
			{
				// A load that ends after the row is bound to another item leaves its thumbnail.
				if (thumbnailFor == item)
				{
					thumbnail.sprite = s;
				}
			}));
		}
		else
		{
			thumbnail.sprite = item.LoadThumbnailSprite();
		}

		// Rows are recycled, so earlier handlers must be dropped or clicks would fire actions for
		// every item the row ever showed.
		btn.onClick.RemoveAllListeners();

		if (editModeEnabled)
		{
			// In edit mode only notecards get a click action, so other items' buttons do nothing.
			if (item is AssetList.Notecard)
			{
				btn.onClick.AddListener(() =>
				{
					DialogManager.PromptDialogWithText("rename_notecard", "enter_new_name", (item as AssetList.Notecard).baseName, "default_notecard_name", false, (string result) =>
					{
						// An empty entry falls back to the localized default name. Save, sort and
						// refresh run only when the name actually changed.
						if (result == string.Empty)
						{
							result = Localizer.Get("default_notecard_name");
						}
						if (result != (item as AssetList.Notecard).baseName)
						{
							(item as AssetList.Notecard).baseName = result;
							(item as AssetList.Notecard).Save();
							Singleton<FavoritesManager>.instance.Sort();
							AssetsScrollElement.refresh();
						}
					}, true);
				});
			}
		}
		else
		{
			btn.onClick.AddListener(() =>
			{
				StartCoroutine(item.Execute(() =>
				{
					// The listener is added only when sections are shown, and
					// CloseSectionsOnAnimationComplete removes itself, so it fires once per
					// transition.
					if (MonoBehaviourSingleton<SectionsPopulator>.instance.isPopulated)
					{
						MonoBehaviourSingleton<UIAnimator>.instance.onAnimationComplete.AddListener(CloseSectionsOnAnimationComplete);
					}
					MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition("home", item.animTarget);
					GUIMisc.RegisterBackFunction(item.BackButtonFunctionality);
				}));
			});
		}

		// Lets Unity free thumbnail sprites no longer referenced after the rebind.
		Resources.UnloadUnusedAssets();

		if (currContentType == DataLoader.Orderings.Quiz)
		{
			// For lastScore 7 and totalQs 10 this shows "7/10", then on a new line the
			// PercentToInt value in parentheses. Non-quiz types skip this because the cast would
			// give null.
			quizCompletionText.text = string.Empty + (item as AssetList.Quiz).lastScore + "/" + (item as AssetList.Quiz).totalQs + "\n(" + UtilityFunctions.PercentToInt((item as AssetList.Quiz).lastScore, (item as AssetList.Quiz).totalQs) + "%)";
		}

		// The delete button is visible for every content type in edit mode, but it only gets a
		// handler for favorites.
		deleteButton.gameObject.SetActive(editModeEnabled);
		deleteButton.onClick.RemoveAllListeners();
		if (currContentType == DataLoader.Orderings.Favorite && editModeEnabled)
		{
			deleteButton.onClick.AddListener(() =>
			{
				// Notecards are deleted only after a yes/no confirmation. Any other favorite is
				// treated as a Chapter and unfavorited at once, with no prompt.
				if (item is AssetList.Notecard)
				{
					DialogManager.MultiButtonDialog(Localizer.Format("deletefavorite", (item as AssetList.Notecard).baseName), string.Empty, new string[] { Localizer.Get("yes"), Localizer.Get("no") }, (string result) =>
					{
						if (result == Localizer.Get("yes"))
						{
							(item as AssetList.Notecard).Delete();
							AssetsScrollElement.refresh();
						}
					}, null, false);
				}
				else
				{
					Singleton<FavoritesManager>.instance.ToggleViewIsFavorite(item as AssetList.Chapter);
					AssetsScrollElement.refresh();
				}
			});
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();

		thumbnail.sprite = null;
		btn.onClick.RemoveAllListeners();
		deleteButton.gameObject.SetActive(false);

		// Hides every visual part together. Activate re-enables the same set before calling
		// base.Activate.
		thumbnail.enabled = icon.enabled = sideTab.enabled = quizCompletionText.enabled = target.enabled = btn.targetGraphic.enabled = false;

		Resources.UnloadUnusedAssets();
	}

	public override void Activate()
	{
		thumbnail.enabled = icon.enabled = sideTab.enabled = quizCompletionText.enabled = target.enabled = btn.targetGraphic.enabled = true;
		base.Activate();
	}
}
