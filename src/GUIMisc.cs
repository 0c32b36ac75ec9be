/*
 * Tracks the scene's EventSystem in statics so that static callers can block input, detect UI
 * touches and launch onboarding. It also keeps a stack of back-button handlers. Escape runs the
 * top handler, or asks to quit when the stack is empty. Awake must run before any static member is
 * used.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(EventSystem))]
public class GUIMisc : MonoBehaviour
{
	/// <summary>
	/// Update peeks without popping, so a handler stays active until ClearBackFunction removes it.
	/// </summary>
	private static Stack<Action> overrideBackButtonFunctionality;
	public static bool interactable
	{
		get { return currentEventSystem.enabled; }
		set { currentEventSystem.enabled = value; }
	}

	static EventSystem currentEventSystem;

	[SerializeField]
	OnboardingScreen m_Onboarding;
	static OnboardingScreen onboarding;

	protected void Awake()
	{
		// Created only once, so a later instance's Awake keeps the registered handlers while
		// replacing the event system and onboarding references.
		if (overrideBackButtonFunctionality == null)
		{
			overrideBackButtonFunctionality = new Stack<Action>();
		}

		onboarding = m_Onboarding;
		currentEventSystem = GetComponent<EventSystem>();

		// On register, the entered address, fixed fields and the current language are posted as a
		// form; the response is not read.
		DialogManager.ShowRegisterDialog(string.Empty, "register_email", string.Empty, false, delegate (string emailAddress) {
			WWWForm form = new WWWForm();
			form.AddField("email", emailAddress);
			form.AddField("serial_number", "0");
			form.AddField("opt_in", "True");
			form.AddField("anatomy_physiology_for_android", "True");
			form.AddField("languagepreference", Localizer.fullnameLanguage);
			new WWW("https://forms.hubspot.com/uploads/form/v2/PORTAL_ID/FORM_GUID", form);
		}, true, 2, "dont_ask_again", "register");
	}


	public static void LaunchOnboarding()
	{
		// GetInt defaults to 0, so onboarding runs unless that key is set to nonzero and split
		// screen is off; otherwise its object is destroyed.
		if (!ScreenAspectManager.IsSplitScreenMode() && PlayerPrefs.GetInt("_onboarding_v3", 0) == 0)
		{
			onboarding.Activate();
		}
		else
		{
			Destroy(onboarding.gameObject);
		}
	}

	public static bool CheckTouch()
	{
		// Touch counts as consumed when input is disabled, a notecard is active, or pointer ID 0
		// is over UI.
		return (!currentEventSystem.enabled || MonoBehaviourSingleton<NotecardManager>.instance.isActive || currentEventSystem.IsPointerOverGameObject(0));
	}

	public static void RegisterBackFunction(Action newFunction)
	{
		if (overrideBackButtonFunctionality.Count > 0)
		{
			// Delegate inequality compares target and method, so re-registering the handler
			// already on top is ignored.
			if (overrideBackButtonFunctionality.Peek() != newFunction)
			{
				overrideBackButtonFunctionality.Push(newFunction);
			}
		}
		else
		{
			overrideBackButtonFunctionality.Push(newFunction);
		}
	}

	public static void ClearBackFunction()
	{
		Debug.Log("Called ClearBackFunction!");
		if (overrideBackButtonFunctionality.Count > 0)
		{
			overrideBackButtonFunctionality.Pop();
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && interactable)
		{
			if (overrideBackButtonFunctionality.Count > 0)
			{
				overrideBackButtonFunctionality.Peek()();
			}
			else
			{
				DialogManager.MultiButtonDialog("", "quit_msg", new string[] { "yes", "no" }, delegate (string result) {
					if (result == Localizer.Get("yes"))
					{
						Application.Quit();
					}
				});
			}
		}
	}
}
