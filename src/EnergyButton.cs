/*
 * Shows the saved energy pack count. Each click while packs remain collects a bounty of 300
 * through GameController, lowers both the local and saved counts by one, saves, and updates the
 * label.
 */
using UnityEngine;
using UnityEngine.UI;


public class EnergyButton : MonoBehaviour
{

    public static EnergyButton energyButton;

    public int EnergyPacks = 15;
    public Text countText;

    private void OnEnable()
    {
        // Read again on every enable, so the label always matches the saved count.
        EnergyPacks = mySave.save.currentEnergyNumber;
        countText.text = EnergyPacks.ToString();
    }
    public void EnergyButtons()
    {
        if (EnergyPacks != 0)
        {
            GameController.instance.CollectBounty(300, 0, false);
            EnergyPacks--;
            mySave.save.currentEnergyNumber--;
            mySave.save.Save();
            countText.text = EnergyPacks.ToString();
        }
    }
}
