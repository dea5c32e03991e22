using UnityEngine;
using UnityEngine.UI;



/*
 * This class is attached to the Looting Menu GameObject.
 * It holds the Looting Menu buttons and loot values.
 */
public class Looting : MonoBehaviour
{
    /*
     * Static reference to a Looting instance.
     */
    public static Looting myLooting;
    
    // Looting Timer.
    public float lootboxTimer = 4f;
    
    /// <summary>
    /// Each hero has its own card target. The default is 122, and the Inspector may change it.
    /// </summary>
    public int AlariCardsNeeded = 122;
    public int ScarlettCardsNeeded = 122;
    public int RagnarCardsNeeded = 122;

    // Reinforce Upgrade Prices
    public int reinforceX3Price = 25; 
    /// <summary>
    /// Three price tiers for the x3, x7 and x15 purchases. They are Inspector-editable like the
    /// energy prices below.
    /// </summary>
    public int reinforceX7Price = 60; 
    public int reinforceX15Price = 100;

    // Energy Upgrade Prices
    public int energyX3Price = 25; 
    public int energyX7Price = 60; 
    public int energyX15Price = 100;
    public UnityEngine.UI.Button buyCheap;
    public UnityEngine.UI.Button buyMiddle;
    public UnityEngine.UI.Button buyExpensive;
    public int AlariCards;
    public int RagnarCards;
    public int ReinforceLeft;
    public int EnergyLeft;
    public int newCredits;
    void Start()
    {
       
    }

    

}
