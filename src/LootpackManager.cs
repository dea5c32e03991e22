/*
 * Holds pack count, price and rarity settings, and can send a GameSparks "lootDrop" event with
 * amount 1 while ignoring the response.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class LootpackManager : MonoBehaviour
{
    public int unopenedPacks;

    public float packPrice;

    public Rarity rarity;
    string jsonString;
    void Start()
    {
    }

    void Update()
    {

    }
    /// <summary>
    /// Can be run from the component's context menu in the editor.
    /// </summary>
    [ContextMenu("get Loot")]
    public void getLoot()
    {
        new GameSparks.Api.Requests.LogEventRequest().SetEventKey("lootDrop")
            .SetEventAttribute("amount", 1)
            .Send((response) =>
            {
            });
    }
    void returnLoot()
    {

    }
}
