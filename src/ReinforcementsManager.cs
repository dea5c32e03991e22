using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Calls reinforcements. GameController's reinforcement button starts waiting for a tap on the
/// path; the tap spends one reinforcement from the saved stock and drops the units there, two of
/// them, three and four with the unit upgrades, each living for its template's duration. Then the
/// call cools down, less with the fast recall upgrade. Units are kept and brought back by the next
/// call, since a dead reinforcement only deactivates itself.
/// </summary>
public class ReinforcementsManager : MonoBehaviour
{
    public GameObject reinforcementPrefab;
    public Text reinforceCountText;
    public Image cooldownImage;

    public float cooldownBase = 30f;
    /// <summary>
    /// Distance of each unit from the tapped point.
    /// </summary>
    public float unitSpacing = 0.8f;

    private int numberOfUnits = 2;
    private float cooldownCurrent;
    private bool ready = true;
    private readonly List<Reinforcement> units = new List<Reinforcement>();

    private LevelPathEventListener levelPathEventListener;

    private void Start()
    {
        levelPathEventListener = new LevelPathEventListener(CallReinforcements);
        GameController.instance.reinforcementButton.onClick.AddListener(Reinforce);

        CheckUpgrades();
        UpdateCountText();
    }

    private void Update()
    {
        if (ready)
        {
            return;
        }

        cooldownCurrent -= Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame;
        if (cooldownCurrent <= 0)
        {
            cooldownCurrent = 0;
            ready = true;
        }

        if (cooldownImage != null)
        {
            cooldownImage.fillAmount = cooldownCurrent / cooldownBase;
        }
    }

    /// <summary>
    /// The reinforcement button: waits for the tap on the path, if a call is ready and in stock.
    /// </summary>
    public void Reinforce()
    {
        if (ready && mySave.save.currentReinforceNumber > 0)
        {
            levelPathEventListener.StartListening();
        }
    }

    /// <summary>
    /// A tap on the interface cancelled picking a point: no call is made.
    /// </summary>
    public void Change()
    {
        levelPathEventListener.StopListening();
    }

    private void CallReinforcements(Vector3 position)
    {
        if (!ready || mySave.save.currentReinforceNumber <= 0)
        {
            return;
        }

        mySave.save.currentReinforceNumber--;
        UpdateCountText();

        for (int i = 0; i < numberOfUnits; i++)
        {
            // The units stand evenly round the tapped point.
            Vector3 unitPosition = position + Quaternion.Euler(0, 360f / numberOfUnits * i, 0) * Vector3.forward * unitSpacing;
            PlaceUnit(i, unitPosition);
        }

        ready = false;
        cooldownCurrent = cooldownBase;
    }

    /// <summary>
    /// A unit still standing from the last call is taken off and placed anew, which restores its
    /// health and lifetime.
    /// </summary>
    private void PlaceUnit(int index, Vector3 position)
    {
        Reinforcement unit;
        if (index < units.Count)
        {
            unit = units[index];
            unit.gameObject.SetActive(false);
            unit.transform.position = position;
            unit.rallyPoint = position;
            unit.gameObject.SetActive(true);
        }
        else
        {
            unit = Instantiate(reinforcementPrefab, position, Quaternion.identity).GetComponent<Reinforcement>();
            unit.rallyPoint = position;
            units.Add(unit);
        }
    }

    private void UpdateCountText()
    {
        if (reinforceCountText != null)
        {
            reinforceCountText.text = mySave.save.currentReinforceNumber.ToString();
        }
    }

    private void CheckUpgrades()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.REUp_ThirdUnit))
        {
            numberOfUnits = 3;
        }
        if (UpgradeFunctions.CheckIfBought(UpgradeType.REUp_FourthUnit))
        {
            numberOfUnits = 4;
        }
        if (UpgradeFunctions.CheckIfBought(UpgradeType.REUp_FastRecall))
        {
            // Percent reduction: 30 s with a 20 upgrade gives 24 s.
            float upgradeAmount = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.REUp_FastRecall);
            cooldownBase = cooldownBase - ((cooldownBase / 100) * upgradeAmount);
        }
    }
}
