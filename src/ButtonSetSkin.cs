using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On each skin button: its check image shows which skin is chosen.
/// </summary>
public class ButtonSetSkin : MonoBehaviour {
	public Image ImageCheck;
	public int Number;

	void Start () {
		// The saved skin shows its check when the menu opens.
		ImageCheck.enabled = PlayerPrefs.GetInt ("NumSelectSkin") == Number;
	}

	public void SetSelectThis()
	{
		ImageCheck.enabled = true;
	}
}
