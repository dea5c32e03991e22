/*
 * Runs the orbital strike, which has up to 5 charges kept in the save, regains charges every
 * rechargeTimer minutes of real time, and has a game-time cooldown between strikes. Bombard starts
 * a path listener, and the listener calls StartBombardment with the chosen point. That method
 * spends a charge, places the rally point, starts one or two shell coroutines and begins the
 * cooldown. Start reads the upgrades once, adjusting the shell count, the cooldown length and the
 * extra barrage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using JetBrains.Annotations;

public class BombardmentManager : MonoBehaviour
{
    [Header("SETUP")]

    public int laserCount = 5;
    public Text laserCountText;

    public GameObject ralyPoint;

    long lastTimeStamp;

    public bool additionalRandomLaser = false;

    public GameObject BarrageProjectile;

    float cooldownCurrent;
    int rechargeTimer = 20;
    int barrageamount = 5;
    float cooldownBase = 40f;
    int numberOfShots = 1;
    float waitBetweenShells = 0.3f;

    bool ready = true;
    LaserTower lt;
    Image image;

    public bool noLasers = false;

    LevelPathEventListener levelPathEventListener;

    public void Start()
    {
        lt = FindObjectOfType<LaserTower>();

        levelPathEventListener = new LevelPathEventListener(StartBombardment);

        lastTimeStamp = mySave.save.LastBombardmentTimeStamp;

        // Negative saved ammo is clamped to 0 and written back to the save.
        laserCount = mySave.save.CurrentBombardmentAmmo;
        if (laserCount < 0)
        {
            laserCount = 0;
            mySave.save.CurrentBombardmentAmmo = 0;
        }
        // Upgrades adjust cooldownBase and the shot count before any strike can use them.
        CheckUpgrades();

        SetReady();
    }


    public void OnDisable()
    {
        mySave.save.CurrentBombardmentAmmo = laserCount;
    }

    public void Update()
    {
        // While a target is being picked, the laser tower follows the pointer.
        if (levelPathEventListener.IsListening)
        {
            lt.TrackPointer();
        }

        if (ready == false)
        {
            Cooldown();
        }

        lt.UpdateLaserText();

        if (laserCount != 5)
        {
            // Ticks divided by ticks per second and by 60 give whole minutes of UTC time. Recharge
            // is only checked while the count is not exactly 5.
            var currentTimeStamp = System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerSecond / 60;

            if ((currentTimeStamp - lastTimeStamp) >= rechargeTimer)
            {
                // With lastTimeStamp 1000, now 1045 and rechargeTimer 20, the 45 elapsed minutes
                // give 2 charges.
                var charges = (int)((currentTimeStamp - lastTimeStamp) / rechargeTimer);

                RechargeBarrage(charges);

                lt.UpdateLaserText();
            }
        }
    }

    void RechargeBarrage(int charges)
    {
        laserCount += charges;

        // The stamp jumps to now, so in that example the 5 leftover minutes do not count toward
        // the next charge.
        lastTimeStamp = System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerSecond / 60;

        mySave.save.LastBombardmentTimeStamp = lastTimeStamp;
        mySave.save.CurrentBombardmentAmmo = laserCount;

        // A full count is capped at 5 and the saved stamp is zeroed. Update then skips recharging
        // until a charge is spent.
        if (laserCount >= 5)
        {
            laserCount = 5;
            mySave.save.LastBombardmentTimeStamp = 0;
        }
    }

    public void Change()
    {
    }

    void SetReady()
    {
        ready = true;
        cooldownCurrent = 0;
    }

    void SetNotReady()
    {
        ready = false;
        cooldownCurrent = cooldownBase;
    }

    void Cooldown()
    {
        if (cooldownCurrent <= 0)
        {
            SetReady();
        }
        else
        {
            // The cooldown runs on scaled game time, so it stops while the game time scale is 0.
            cooldownCurrent -= Time.deltaTime * TimeManager.instance.GetSet_ScaleTimeGame;
        }
    }

    public void Bombard()
    {
        // A tap only arms the listener when the cooldown is over. Abort disarms it under the same
        // condition.
        if (ready == true)
            levelPathEventListener.StartListening();
    }

    public void Abort()
    {
        if (ready == true)
            levelPathEventListener.StopListening();
    }

    void StartBombardment(Vector3 position)
    {

        // With 0 or fewer charges nothing is fired and no cooldown starts.
        if (laserCount < 0)
        {
            laserCount = 0;
        }
        else if (laserCount != 0)
        {
            // Spending from a full count starts the recharge clock, because it had stopped at 5.
            if (laserCount == 5)
            {
                var timeStamp = System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerSecond / 60;
                mySave.save.LastBombardmentTimeStamp = timeStamp;
                lastTimeStamp = timeStamp;
            }

            laserCount--;
            lt.UpdateLaserText();

            TutorialBase.instance.EvaluateTutorial(TutorialStep.Ingame_OrbitalLaserPath);

            mySave.save.CurrentBombardmentAmmo = laserCount;

            ralyPoint.SetActive(true);
            ralyPoint.transform.position = position;

            var pos = position;

            StartCoroutine(Bombard(pos));

            if (additionalRandomLaser == true)
            {
                // The second coroutine targets the same point, which doubles the shells dropped
                // there.
                StartCoroutine(Bombard(pos));
            }
            // The strike cools down for cooldownBase seconds of game time before the next one.
            SetNotReady();

            GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.bombardmentOnStart);
        }
    }

    /// <summary>
    /// Drops barrageamount shells for each of numberOfShots (Improved Emitters adds to it), each
    /// within 1.5 units of the target, spaced by waitBetweenShells of game time.
    /// </summary>
    IEnumerator Bombard(Vector3 pTarget)
    {
        // With barrageamount 5 and numberOfShots 1 plus an emitter upgrade of 2, the loop drops 15
        // shells.
        for (var i = 0; i < barrageamount * numberOfShots; i++)
        {
            var shell = PoolingManager.spawn(BarrageProjectile).GetComponent<BombardmentShell>();
            var randomPos = Random.insideUnitCircle.X0Y();

            shell.Activate(pTarget + (randomPos * 1.5f));

            yield return new WaitForSecondsTimeManager(waitBetweenShells);
        }
        // With two coroutines running, the first to finish hides the rally point.
        ralyPoint.SetActive(false);
    }

    void CheckUpgrades()
    {
        CheckForImprovedEmitters();
        CheckForImprovedCoolingSystem();
        CheckForDevestatorTargettingSystem();

    }
    void CheckForImprovedEmitters()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.LAUp_ImprovedEmitters))
        {
            int upgradeAmount = UpgradeFunctions.GetUpgradeIntAmount(UpgradeType.LAUp_ImprovedEmitters);
            numberOfShots = numberOfShots + upgradeAmount;
        }
    }

    void CheckForImprovedCoolingSystem()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.LAUp_ImprovedCoolingSystems))
        {
            float upgradeAmount = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.LAUp_ImprovedCoolingSystems);
            // The upgrade is a percentage cut: 25 turns 40 seconds into 40 - 0.4 * 25 = 30.
            cooldownBase = cooldownBase - ((cooldownBase / 100) * upgradeAmount);
        }
    }


    void CheckForDevestatorTargettingSystem()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.LAUp_DevestatorTargettingSystem))
        {
            additionalRandomLaser = true;
        }
    }
}
