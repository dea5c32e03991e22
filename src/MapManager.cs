/*
 * Shows one of three world objects, chosen by a wrapping index. The index is stored in
 * mySave.save.CurrentWorld and saved whenever the arrow buttons change it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapManager : MonoBehaviour
{
    public GameObject FirstWorld;
    public GameObject SecondWorld;
    public GameObject ThirdWorld;

    public GameObject MapImage;

    public GameObject[] MapImages;

    public int currentIndex;

    private void Start()
    {
        // At start the saved world wins, but SwitchWorld runs only when it differs from the
        // inspector index; otherwise the worlds stay as the scene set them.
        if (currentIndex != mySave.save.CurrentWorld)
        {
            currentIndex = mySave.save.CurrentWorld;
            SwitchWorld(currentIndex);
        }
    }
    public void OnButtonRightDown()
    {
        // The index wraps over 0..2: right from 2 goes to 0, and left from 0 goes to 2.
        if (currentIndex < 2)
        {
            currentIndex++;
        }
        else
        {
            currentIndex = 0;
        }
        mySave.save.CurrentWorld = currentIndex;
        mySave.save.Save();
        SwitchWorld(currentIndex);
    }

    public void OnButtonLeftDown()
    {
        if (currentIndex > 0)
        {
            currentIndex--;
        }
        else
        {
            currentIndex = 2;
        }
        mySave.save.CurrentWorld = currentIndex;
        mySave.save.Save();
        SwitchWorld(currentIndex);
    }

    public void SwitchWorld(int currentIndex)
    {
        switch (currentIndex)
        {
            // Any other index leaves all three worlds as they are.
            default:
                break;

            case 0:
                FirstWorld.SetActive(true);
                SecondWorld.SetActive(false);
                ThirdWorld.SetActive(false);
                break;

            case 1:
                FirstWorld.SetActive(false);
                SecondWorld.SetActive(true);
                ThirdWorld.SetActive(false);
                break;

            case 2:
                FirstWorld.SetActive(false);
                SecondWorld.SetActive(false);
                ThirdWorld.SetActive(true);
                break;
        }
    }


}
