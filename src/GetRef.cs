/*
 * Exposes a public Invoke that resets saved progress through mySave.save.
 */
using UnityEngine;

public class GetRef : MonoBehaviour
{
    public void Invoke()
    {
        mySave.save.ResetProgress();
    }
}
