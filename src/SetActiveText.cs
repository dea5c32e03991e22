/*
 * Activates this object's second child, which must exist.
 */
using UnityEngine;

public class SetActiveText : MonoBehaviour {

	public void ActivateCardText(){
		transform.GetChild (1).gameObject.SetActive (true);
	}
}
