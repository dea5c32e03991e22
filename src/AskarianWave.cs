using UnityEngine;
/// <summary>
/// This is part of Askarian's main game behaviuor
/// It returns him above the player's area at the end of the game
/// </summary>
public class AskarianWave : MonoBehaviour
{
    /// <summary>
    /// Found once in Start. Update assumes a Waves object exists in the scene.
    /// </summary>
    private Waves wavecontroller;
    private bool startTeleport;
    // Start is called before the first frame update
    void Start()
    {
        //Lets Askarian finds the wave related script easily
        wavecontroller = FindObjectOfType<Waves>();
    }

    // Update is called once per frame
    void Update()
    {
        //Lets Askarian goes into a static position for the remainder of the game
        if (wavecontroller.currentWaveNumber == wavecontroller.wavesToWin && !startTeleport)
        {
            TeleportAskarian();
            // The wave test stays true every later frame, so this flag keeps the teleport to a
            // single call.
            startTeleport = true;
        }
    }

    /// <summary>
    /// Calls the boss behaviour script of Askarian
    /// </summary>
    public void TeleportAskarian()
    {
        gameObject.GetComponent<AskarianBoss>().Teleport();
    }
}
