/*
 * Text component whose ToggleBold(bool) sets the font bold or normal.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleBoldText : Text {

	public ToggleBoldText()
	{

	}

	public void ToggleBold(bool isOn)
	{
        this.fontStyle = isOn ? FontStyle.Bold : FontStyle.Normal;
	}
}
