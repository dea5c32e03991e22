using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;   //this let's us use lists

public class Lootpack : ScriptableObject
{

    public Rarity rarity;

    private List<GameObject> contents = new List<GameObject>();

    // //which lootitem to puch in the list
    public GameObject lootItem;
    /// <summary>
    /// Adds the same lootItem reference amount times. A zero or negative amount adds nothing.
    /// </summary>
    public void addLoot(int amount)
    {
        for(int i = 0; i < amount; i++)
        {
            contents.Add(lootItem);
        }
        
    }
}
