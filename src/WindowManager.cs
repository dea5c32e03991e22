using UnityEngine;

public class WindowManager : MonoBehaviour {
    public GameObject scoreBoard;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Each Tab press flips the scoreboard between shown and hidden.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            scoreBoard.SetActive(!scoreBoard.activeSelf);
        }
	}
}
