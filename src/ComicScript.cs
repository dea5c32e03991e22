using UnityEngine;

/// <summary>
/// Has no behaviour yet.
/// </summary>
public class ComicScript : MonoBehaviour {
    private Animation myAnimation;
    private Animator myAnimator;
    

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
