using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the app's dialogs in the dialog panel, one at a time in the order they were asked for.
/// Titles, messages and button labels are keys, localized unless the caller says otherwise, and a
/// button's callback receives the label shown on it. A cancelable dialog closes on the back key;
/// one that cannot be cancelled takes the key and stays.
/// </summary>
public class DialogManager : MonoBehaviourSingleton<DialogManager>
{
    private const string registerShownKey = "_register_dialog_shown";
    private const string registerDoneKey = "_register_dialog_done";
    private const string reviewPageURL = "market://details?id=com.vendor.example.anatomy";

    private class Request
    {
        public string title, message, text, placeholder;
        public bool hasInput, cancelable, localize;
        public string[] buttons;
        public Action<string> onButton;
        public Action onCancel;

        public string Label(string key)
        {
            return localize ? Localizer.Get(key) : key;
        }
    }

    [SerializeField] private GameObject panel;
    [SerializeField] private Text titleText;
    [SerializeField] private Text messageText;
    [SerializeField] private InputField inputField;
    [SerializeField] private Text placeholderText;
    [SerializeField] private Transform buttonContainer;
    [SerializeField] private Button buttonPrefab;

    /// <summary>
    /// Requests made before the panel's manager has woken wait here.
    /// </summary>
    private static readonly Queue<Request> pending = new Queue<Request>();
    private Request current;

    public bool isShowing { get { return current != null; } }

    protected override void Awake()
    {
        base.Awake();
        current = null;
        panel.SetActive(false);
        ShowNext();
    }

    public static void MultiButtonDialog(string title, string message, string[] buttons, Action<string> onResult, Action onCancel = null, bool localize = true)
    {
        Enqueue(new Request { title = title, message = message, buttons = buttons, onButton = onResult, onCancel = onCancel, cancelable = true, localize = localize });
    }

    /// <summary>
    /// Asks for a line of text; "ok" passes the entered text to onResult and "cancel" closes.
    /// </summary>
    public static void PromptDialogWithText(string title, string message, string text, string placeholder, bool cancelable, Action<string> onResult, bool localize)
    {
        Request r = new Request { title = title, message = message, text = text, placeholder = placeholder, hasInput = true, cancelable = cancelable, localize = localize };
        r.buttons = new[] { "cancel", "ok" };
        r.onButton = label =>
        {
            if (label == r.Label("ok"))
            {
                onResult(instance.inputField.text);
            }
        };
        Enqueue(r);
    }

    /// <summary>
    /// Asks for the user's email address, at most maxShows times and never again once the user has
    /// registered or declined.
    /// </summary>
    public static void ShowRegisterDialog(string title, string message, string text, bool cancelable, Action<string> onRegister, bool localize, int maxShows, string declineButton, string registerButton)
    {
        int shown = PlayerPrefs.GetInt(registerShownKey, 0);
        if (PlayerPrefs.GetInt(registerDoneKey, 0) == 1 || shown >= maxShows)
        {
            return;
        }
        PlayerPrefs.SetInt(registerShownKey, shown + 1);

        Request r = new Request { title = title, message = message, text = text, placeholder = string.Empty, hasInput = true, cancelable = cancelable, localize = localize };
        r.buttons = new[] { declineButton, registerButton };
        r.onButton = label =>
        {
            PlayerPrefs.SetInt(registerDoneKey, 1);
            if (label == r.Label(registerButton))
            {
                onRegister(instance.inputField.text);
            }
        };
        Enqueue(r);
    }

    public static void OpenAppStoreReviewPage()
    {
        Application.OpenURL(reviewPageURL);
    }

    private static void Enqueue(Request r)
    {
        pending.Enqueue(r);
        if (instance != null && !instance.isShowing)
        {
            instance.ShowNext();
        }
    }

    private void ShowNext()
    {
        if (pending.Count == 0)
        {
            return;
        }
        current = pending.Dequeue();

        titleText.text = current.Label(current.title);
        messageText.text = current.Label(current.message);
        inputField.gameObject.SetActive(current.hasInput);
        inputField.text = current.text ?? string.Empty;
        placeholderText.text = current.Label(current.placeholder ?? string.Empty);

        foreach (Transform child in buttonContainer)
        {
            Destroy(child.gameObject);
        }
        foreach (string key in current.buttons)
        {
            Button b = Instantiate(buttonPrefab);
            string label = current.Label(key);
            b.GetComponentInChildren<Text>().text = label;
            b.onClick.AddListener(() => Close(label));
            b.transform.SetParent(buttonContainer, false);
        }

        panel.SetActive(true);
        // A dialog that cannot be cancelled takes the back key too, and stays.
        GUIMisc.RegisterBackFunction(current.cancelable ? Cancel : (Action)delegate { });
    }

    private void Close(string label)
    {
        Request closing = current;
        Hide();
        if (closing.onButton != null)
        {
            closing.onButton(label);
        }
        ShowNext();
    }

    private void Cancel()
    {
        Request closing = current;
        Hide();
        if (closing.onCancel != null)
        {
            closing.onCancel();
        }
        ShowNext();
    }

    private void Hide()
    {
        GUIMisc.ClearBackFunction();
        current = null;
        panel.SetActive(false);
    }
}
