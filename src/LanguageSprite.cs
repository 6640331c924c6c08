/*
 * Picks the Image sprite once at Start from the system language: the RUS sprite for Russian or
 * Ukrainian, and the ENG sprite for every other language.
 */
using UnityEngine;
using UnityEngine.UI;
public class LanguageSprite : MonoBehaviour {

	public Sprite SprireENG;
	public Sprite SpriteRUS;
	void Start () {
		if (Application.systemLanguage == SystemLanguage.Russian|| Application.systemLanguage == SystemLanguage.Ukrainian) {//mach RUSIAN
			GetComponent<Image> ().sprite = SpriteRUS;
		} else {//Mach ENG
			GetComponent<Image> ().sprite = SprireENG;//if ENG
		}
	}
	

	void Update () {
	
	}

}
