using UnityEngine;

public class MoreComic : MonoBehaviour {

    public GameObject[] mySprites;

	// Use this for initialization
	void Start () 
    {
        // Destroys every listed object as soon as this component starts.
        foreach (GameObject i in mySprites)
        {
            Destroy(i);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        
	}
}
