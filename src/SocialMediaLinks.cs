/*
 * Opens a fixed web page for the name given; any other name does nothing.
 */
using UnityEngine;

public class SocialMediaLinks : MonoBehaviour {

	public void OpenURL(string s){
		switch (s) {
		case "Twitter":
			Application.OpenURL ("https://twitter.com/ExampleTowerGame");
			break;
		case "Facebook":
			Application.OpenURL ("https://www.facebook.com/ExampleTowerGame/");
			break;
		}
	}
}
