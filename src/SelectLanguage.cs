/*
 * Shows the sprite of the language stored in the save data and lets a button store a new choice.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Assets.Scripts.Localization.SimpleLocalization;

public class SelectLanguage : MonoBehaviour {

	[SerializeField] private Image selectedLanguage;
	[SerializeField] private Button backButton;
	[SerializeField] private Sprite[] languages;

	void OnEnable () {
		// ChosenLanguage indexes languages directly, so it must be a valid index into that array.
		selectedLanguage.sprite = languages [mySave.save.ChosenLanguage];
	}

	public void ChangeLanguage(int language){
		selectedLanguage.sprite = languages [language];
		mySave.save.ChosenLanguage = language;
		Debug.LogError ("Localization isn't set up properly right now!");
		// Runs the back button's click listeners right after the choice is saved.
		backButton.onClick.Invoke ();
	}
}
