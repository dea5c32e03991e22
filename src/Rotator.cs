using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField]
    private float speed = 0; // speed of rotation
    [SerializeField]
    private bool clockwise = false; // direction of the rotation

    // Update is called once per frame
    void Update()
    {
        // Speed 1 turns 60 degrees per second. The default speed 0 means no spin.
        if (clockwise)
        {
            //rotate clockwise
            transform.Rotate(0,0, 60 * Time.deltaTime * speed);
        }
        else
        {
            //rotate other way
            transform.Rotate(0,0, -60 * Time.deltaTime * speed);
        }

    }
}
