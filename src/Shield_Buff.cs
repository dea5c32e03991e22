/*
 * Shield whose ShieldAmount absorbs incoming damage through Shield, and which despawns itself
 * through PoolingManager in the first Update after the amount reaches zero or below. Awake stores
 * the inspector amount as the full value and hides all three visuals. SetReady refills the amount
 * and shows the small, medium or large visual chosen by enemy type.
 */
using UnityEngine;


public class Shield_Buff : MonoBehaviour {

    [SerializeField]
    GameObject SmallShield;
    [SerializeField]
    GameObject MediumShield;
    [SerializeField]
    GameObject LargeShield;


    /// <summary>
    /// This holds the inspector value at Awake; at runtime it is the remaining amount, which Shield
    /// lowers and Update checks.
    /// </summary>
    public int ShieldAmount = 100;

    private int m_fullAmount;

    void Awake()
    {
        // The value is captured before any damage lands, so SetReady can refill to it.
        m_fullAmount = ShieldAmount;
        SmallShield.SetActive(false);
        MediumShield.SetActive(false);
        LargeShield.SetActive(false);
    }

    void Update()
    {
        if (ShieldAmount <= 0)
            PoolingManager.despawn(this.gameObject);
    }

    public void SetReady(EnemyType type)
    {
        // A pooled shield comes back spent: each cast starts full.
        ShieldAmount = m_fullAmount;

        // Each case only switches one visual on; hiding happens in Awake alone.
        switch (type)
        {
            // Spider bots get the small shield, Angelus, Warfront and Prime types get the large
            // one, and the other listed types get the medium one, in both the plain and the Epic
            // variants.
            case EnemyType.ElysianSpiderBot:
                SmallShield.SetActive(true);
                break;
            case EnemyType.ElysianDefender:
                MediumShield.SetActive(true);
                break;
            case EnemyType.ElysianSentry:
                MediumShield.SetActive(true);
                break;
            case EnemyType.ElysianBattlemaster:
                MediumShield.SetActive(true);
                break;
            case EnemyType.ElysianOverseer:
                MediumShield.SetActive(true);
                break;
            case EnemyType.ElysianAngelus:
                LargeShield.SetActive(true);
                break;
            case EnemyType.EylsianWarfront:
                LargeShield.SetActive(true);
                break;
            case EnemyType.ElysianPrime:
                LargeShield.SetActive(true);
                break;
            case EnemyType.ElysianShieldRelay:
                MediumShield.SetActive(true);
                break;
            case EnemyType.ElysianSentinelDrone:
                MediumShield.SetActive(true);
                break;
            case EnemyType.ElysianEmperorDrone:
                MediumShield.SetActive(true);
                break;
            case EnemyType.EpicElysianSpiderbot:
                SmallShield.SetActive(true);
                break;
            case EnemyType.EpicElysianDefender:
                MediumShield.SetActive(true);
                break;
            case EnemyType.EpicElysianSentry:
                MediumShield.SetActive(true);
                break;
            case EnemyType.EpicElysianBattlemaster:
                MediumShield.SetActive(true);
                break;
            case EnemyType.EpicElysianOverseer:
                MediumShield.SetActive(true);
                break;
            case EnemyType.EpicElysianAngelus:
                LargeShield.SetActive(true);
                break;
            case EnemyType.EpicElysianWarfront:
                LargeShield.SetActive(true);
                break;
            case EnemyType.EpicElysianPrime:
                LargeShield.SetActive(true);
                break;
            case EnemyType.EpicElysianShieldRelay:
                MediumShield.SetActive(true);
                break;
            case EnemyType.EpicElysianSentileDrone:
                MediumShield.SetActive(true);
                break;
            case EnemyType.EpicElysianEmperorDrone:
                MediumShield.SetActive(true);
                break;
            // Any type not listed above gets the medium shield.
            default:
                MediumShield.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Returns the damage left over after the shield. For example, ShieldAmount 30 and damage 50
    /// returns 20 and leaves ShieldAmount at -20; fully absorbed damage returns 0. A spent shield
    /// passes every later hit on whole.
    /// </summary>
    public int Shield(int damage)
    {
        if (ShieldAmount <= 0)
        {
            return damage;
        }

        // ShieldAmount can go negative here. That negative value is both the overflow returned
        // below and what Update treats as a spent shield.
        ShieldAmount -= damage;

        if (ShieldAmount < 0)
        {
            return ShieldAmount * -1;
        }

        return 0;
    }
}
