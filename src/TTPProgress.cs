/*
 * Serializable set of three progress counters, which the constructor sets to zero.
 */
using UnityEngine;

[System.Serializable]
public class TTPProgress
{
    public int tutorialProgress;
    public int tipProgress;
    public int popUpProgress;

    public TTPProgress()
    {
        tutorialProgress = 0;
        tipProgress = 0;
        popUpProgress = 0;
    }
}
