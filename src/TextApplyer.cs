using UnityEngine;
using UnityEngine.UI;

public class TextApplyer : MonoBehaviour {
    [SerializeField] private Text txt;
    private Text ownTxt;
	// Use this for initialization
	void Start () {
        ownTxt = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
       // Mirrors txt every frame, assigning only when the text differs.
       if(ownTxt.text != txt.text)
            ownTxt.text = txt.text;
	}
}
