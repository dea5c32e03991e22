/*
 * On Awake, turns on one of the serialized layout objects, chosen by the width-to-height aspect
 * ratio of the first camera found.
 */
using UnityEngine;
using UnityEngine.UI;

public class Comic_Aspect_Picker : MonoBehaviour {

    private Camera cam;

    [SerializeField]
    GameObject[] DifferentAspects;

    // Use this for initialization
    void Awake () {

        cam = FindObjectOfType<Camera>();

        // Bounds are checked in rising order, so 4:3 (1.33) enables index 0, 3:2 (1.5) index 1,
        // 16:10 (1.6) index 2 and 16:9 (1.78) index 4. Anything wider than 2.1 falls back to index
        // 0.
        if (cam.aspect <= 1.4f)
        {
            DifferentAspects[0].SetActive(true);
        }
        else if (cam.aspect <= 1.51f)
        {
            DifferentAspects[1].SetActive(true);
        }
        else if (cam.aspect <= 1.61f)
        {
            DifferentAspects[2].SetActive(true);
        }
        else if (cam.aspect <= 1.71f)
        {
            DifferentAspects[3].SetActive(true);
        }
        else if (cam.aspect <= 1.8f)
        {
            DifferentAspects[4].SetActive(true);
        }
        else if (cam.aspect <= 2.1f)
        {
            DifferentAspects[5].SetActive(true);
        }
        else
        {
            DifferentAspects[0].SetActive(true);
        }
	}
}
