/*
 * Shows or hides the given object: PopDown activates it, PopUp deactivates it.
 */
using UnityEngine;

public class ButtonPopUp : MonoBehaviour {

	public void PopDown(GameObject textToPopUp){
		textToPopUp.SetActive (true);
	}
	public void PopUp(GameObject textToPopUp){
		textToPopUp.SetActive (false);
	}
}
