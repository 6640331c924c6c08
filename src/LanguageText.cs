/*
 * Sets the Text component once at Start: the RUS string for Russian or Ukrainian systems and the
 * ENG string otherwise, with no later updates.
 */
using UnityEngine;
using UnityEngine.UI;
public class LanguageText : MonoBehaviour {
	public string TextENG;
	public string TextRUS;
	void Start () {
		if (Application.systemLanguage == SystemLanguage.Russian|| Application.systemLanguage == SystemLanguage.Ukrainian) {//mach RUSIAN
			GetComponent<Text> ().text = TextRUS;
		} else {//Mach ENG
			GetComponent<Text> ().text = TextENG;//if ENG
		}
	}

	void Update () {
	
	}
}
