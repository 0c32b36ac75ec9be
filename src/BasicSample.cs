/*
 * Gives the base sample inspector-set help text and, after the base Start, sets the UI status
 * text.
 */
using UnityEngine;

public class BasicSample : SampleBase 
{
	public string helpText = "Help text here";
	public string statusText = string.Empty;
		
	protected override string GetHelpText()
	{
		return helpText;
	}

	// Use this for initialization
	protected override void Start() {
		base.Start();
		UI.StatusText = statusText;
	}
}
