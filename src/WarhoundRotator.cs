/*
 * Copies the hound's rotation onto this object every physics step.
 */
using UnityEngine;

public class WarhoundRotator : MonoBehaviour
{

    [SerializeField] private GameObject hound;

    private void FixedUpdate()
    {
        transform.rotation = hound.transform.rotation;
    }
}
