using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This function is on a Gameobject that have a state of mutting button
/// It is on multiple scenes
/// It calls the save manager
/// The mute state is saved
/// </summary>
public class Mute : MonoBehaviour
{
    [SerializeField]
    private Image image; // the actual button sprite
    [SerializeField]
    private Sprite mute; // What the button says
    [SerializeField]
    private Sprite unMute; // What the button says


    // Start is called before the first frame update
    void Start()
    {
        //If already unmute
        if (mySave.save.volume == 1)
        {
            //Image and sound sets
            image.sprite = unMute;
            //Active sound
            AudioListener.volume = 1;
        }
        else
        {
            //Image and sound sets
            //Mute sound
            image.sprite = mute;
            // Only a saved volume of exactly 1 counts as unmuted here. Any other value mutes.
            // Start saves even when nothing changed.
            AudioListener.volume = 0;
        }
        //save in file
        mySave.save.Save();
    }

    //Go from mute to unmute and values for saving
    public void SetMuteState()
    {
        //creates a reference to the volume if the game is muted or unmuted
        if (mySave.save.volume == 0)
        {
            // Only 0 counts as muted when toggling. Any other value is switched to 0.
            image.sprite = unMute;
            AudioListener.volume = 1;
            mySave.save.volume = 1; //on
        }
        else
        {
            image.sprite = mute;
            AudioListener.volume = 0;
            mySave.save.volume = 0; //off
        }
        //Save in file
        mySave.save.Save();
    }
}
