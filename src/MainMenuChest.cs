using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a random inactive bonus card on a timer, drawing only from worlds the current level has
/// unlocked, within a total and a per-world cap.
/// </summary>
public class MainMenuChest : MonoBehaviour
{
    [SerializeField]
    private int coolDownTime;
    [SerializeField]
    private int maxCardCount = 5;
    [SerializeField]
    private int maxCardCountPerWorld = 2;
    public List<GameObject> cards = new List<GameObject>();
    public List<GameObject> world1Cards = new List<GameObject>();
    public List<GameObject> world2Cards = new List<GameObject>();
    public List<GameObject> world3Cards = new List<GameObject>();
    private int unlockedWorlds = 1;

    void Update()
    {
        // ReadyToSpawn runs first and restarts the timer whenever the cooldown has passed, even if
        // the total cap then blocks the spawn.
        if (ReadyToSpawn(DateTime.UtcNow) && !MaxCardCountReached())
        {
            // The world count is refreshed just before spawning, so a level reached since the last
            // spawn takes effect.
            CheckUnlockedWorlds();
            SpawnCard();
        }
    }

    private bool MaxCardCountReached()
    {
        bool result = true;
        if (GetActiveCards(cards, maxCardCount) < maxCardCount)
        {
            result = false;
        }
        return result;
    }

    private void CheckUnlockedWorlds()
    {
        // Level 21 and up unlocks three worlds, 11 to 20 two, anything lower one.
        int currentLevel = mySave.save.currentLevel;
        if (currentLevel >= 21)
        {
            unlockedWorlds = 3;
            return;
        }
        if (currentLevel >= 11)
        {
            unlockedWorlds = 2;
            return;
        }
        unlockedWorlds = 1;
    }

    private int GetActiveCards(List<GameObject> list, int maxCount)
    {
        int num = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (cards[i].activeSelf)
            {
                num++;
                // Counting stops at the cap because the caller only needs to know whether it is
                // reached.
                if (num >= maxCount)
                {
                    return num;
                }
            }
        }
        return num;
    }

    private bool ReadyToSpawn(DateTime currentTime)
    {
        bool result = false;
        TimeSpan timeSpan = currentTime - mySave.save.LastCardSpawn;
        // coolDownTime is in hours; with 4, a card may spawn once 4 hours have passed since the
        // stored UTC time.
        if (timeSpan.TotalHours >= coolDownTime)
        {
            result = true;
            mySave.save.LastCardSpawn = DateTime.UtcNow;
        }
        return result;
    }

    private void SpawnCard()
    {
        switch (unlockedWorlds)
        {
            case 1:
                ActivateCard(world1Cards);
                break;
            case 2:
                ActivateCard(world1Cards, world2Cards);
                break;
            case 3:
                ActivateCard(world1Cards, world2Cards, world3Cards);
                break;
        }
    }

    /// <summary>
    /// If this world already shows maxCardCountPerWorld cards, nothing is activated.
    /// </summary>
    private void ActivateCard(List<GameObject> list)
    {
        List<GameObject> list2 = new List<GameObject>();
        int num = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].activeSelf)
            {
                list2.Add(list[i]);
            }
            else
            {
                num++;
            }
            if (num >= maxCardCountPerWorld)
            {
                return;
            }
        }
        if (list2.Count == 0)
        {
            return;
        }
        // Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can be
        // picked.
        list2[UnityEngine.Random.Range(0, list2.Count)].SetActive(true);
    }

    /// <summary>
    /// A world already at its per-world cap contributes no candidates; with a cap of 2 and two
    /// world-1 cards active, only world-2 cards can appear.
    /// </summary>
    private void ActivateCard(List<GameObject> list1, List<GameObject> list2)
    {
        List<GameObject> list3 = new List<GameObject>();
        int num = 0;
        for (int i = 0; i < list1.Count; i++)
        {
            if (!list1[i].activeSelf)
            {
                list3.Add(list1[i]);
            }
            else
            {
                num++;
            }
            // Reaching the cap drops every card of this world already added as a candidate.
            if (num >= maxCardCountPerWorld)
            {
                for (int j = 0; j < list1.Count; j++)
                {
                    if (list3.Contains(list1[j]))
                    {
                        list3.Remove(list1[j]);
                    }
                }
                break;
            }
        }
        int num2 = 0;
        for (int k = 0; k < list2.Count; k++)
        {
            if (!list2[k].activeSelf)
            {
                list3.Add(list2[k]);
            }
            else
            {
                num2++;
            }
            if (num2 >= maxCardCountPerWorld)
            {
                for (int l = 0; l < list2.Count; l++)
                {
                    if (list3.Contains(list2[l]))
                    {
                        list3.Remove(list2[l]);
                    }
                }
                break;
            }
        }
        // Nothing happens when every world is at its cap or all cards are active.
        if (list3.Count == 0)
        {
            return;
        }
        list3[UnityEngine.Random.Range(0, list3.Count)].SetActive(true);
    }

    /// <summary>
    /// Same rule as the two-world version, applied to three worlds.
    /// </summary>
    private void ActivateCard(List<GameObject> list1, List<GameObject> list2, List<GameObject> list3)
    {
        List<GameObject> list4 = new List<GameObject>();
        int num = 0;
        for (int i = 0; i < list1.Count; i++)
        {
            if (!list1[i].activeSelf)
            {
                list4.Add(list1[i]);
            }
            else
            {
                num++;
            }
            if (num >= maxCardCountPerWorld)
            {
                for (int j = 0; j < list1.Count; j++)
                {
                    if (list4.Contains(list1[j]))
                    {
                        list4.Remove(list1[j]);
                    }
                }
                break;
            }
        }
        int num2 = 0;
        for (int k = 0; k < list2.Count; k++)
        {
            if (!list2[k].activeSelf)
            {
                list4.Add(list2[k]);
            }
            else
            {
                num2++;
            }
            if (num2 >= maxCardCountPerWorld)
            {
                for (int l = 0; l < list2.Count; l++)
                {
                    if (list4.Contains(list2[l]))
                    {
                        list4.Remove(list2[l]);
                    }
                }
                break;
            }
        }
        int num3 = 0;
        for (int m = 0; m < list3.Count; m++)
        {
            if (!list3[m].activeSelf)
            {
                list4.Add(list3[m]);
            }
            else
            {
                num3++;
            }
            if (num3 >= maxCardCountPerWorld)
            {
                for (int n = 0; n < list3.Count; n++)
                {
                    if (list4.Contains(list3[n]))
                    {
                        list4.Remove(list3[n]);
                    }
                }
                break;
            }
        }
        if (list4.Count == 0)
        {
            return;
        }
        list4[UnityEngine.Random.Range(0, list4.Count)].SetActive(true);
    }
}
