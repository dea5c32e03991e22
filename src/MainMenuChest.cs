/*
 * Turns on hidden card objects in the main menu on a timer. Every coolDownTime hours, if fewer
 * than maxCardCount cards are active, one inactive card is picked at random and shown. The pool
 * grows with mySave.save.currentLevel, adding world 2 and then world 3 cards, and each world may
 * hold at most maxCardCountPerWorld active cards. The last spawn time is kept in
 * mySave.save.LastCardSpawn, so the timer carries across sessions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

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
        // ReadyToSpawn runs first and resets the stored spawn time whenever the cooldown has
        // passed. So a tick that finds the maximum already reached still starts a new cooldown,
        // without spawning anything.
        if (ReadyToSpawn(DateTime.UtcNow) && !MaxCardCountReached())
        {
            CheckUnlockedWorlds();
            SpawnCard();
        }
    }

    /// <summary>
    /// Returns false only when fewer than maxCardCount entries of cards are active.
    /// </summary>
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
        // Level 10 gives one world, levels 11 to 20 give two, and level 21 or higher gives three.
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

    /// <summary>
    /// Counting stops at maxCount because callers only compare against that limit, so the result
    /// never goes above it.
    /// </summary>
    private int GetActiveCards(List<GameObject> list, int maxCount)
    {
        int activeCount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (cards[i].activeSelf)
            {
                activeCount++;
                if (activeCount >= maxCount)
                {
                    return activeCount;
                }
            }
        }
        return activeCount;
    }

    private bool ReadyToSpawn(DateTime currentTime)
    {
        bool result = false;
        // With coolDownTime 4 and a last spawn 5 hours ago, TotalHours is 5, which is at least 4.
        // The call returns true and moves the stored time to now.
        TimeSpan timeSpan = currentTime - mySave.save.LastCardSpawn;
        if (timeSpan.TotalHours >= coolDownTime)
        {
            result = true;
            mySave.save.LastCardSpawn = DateTime.UtcNow;
        }
        return result;
    }

    private void SpawnCard()
    {
        // unlockedWorlds is refreshed just before this call, so it is always 1, 2 or 3 here.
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
    /// With one world, the whole spawn is cancelled once the active count reaches
    /// maxCardCountPerWorld. For example, with a limit of 2 and cards [active, inactive, active,
    /// inactive], it returns at the third card and shows nothing.
    /// </summary>
    private void ActivateCard(List<GameObject> worldCards)
    {
        List<GameObject> candidates = new List<GameObject>();
        int activeCount = 0;
        for (int i = 0; i < worldCards.Count; i++)
        {
            if (!worldCards[i].activeSelf)
            {
                candidates.Add(worldCards[i]);
            }
            else
            {
                activeCount++;
            }
            if (activeCount >= maxCardCountPerWorld)
            {
                return;
            }
        }
        // No inactive card means nothing to show this time.
        if (candidates.Count == 0)
        {
            return;
        }
        // The int overload of Random.Range excludes its upper bound, so the index stays within the
        // list.
        candidates[UnityEngine.Random.Range(0, candidates.Count)].SetActive(true);
    }

    /// <summary>
    /// A world that reaches its limit does not stop the spawn. Its cards gathered so far are
    /// removed and the scan moves on to the next world. The pick is uniform over all remaining
    /// candidates, so a world with more inactive cards is more likely to be chosen.
    /// </summary>
    private void ActivateCard(List<GameObject> world1Cards, List<GameObject> world2Cards)
    {
        List<GameObject> candidates = new List<GameObject>();
        int world1ActiveCount = 0;
        for (int i = 0; i < world1Cards.Count; i++)
        {
            if (!world1Cards[i].activeSelf)
            {
                candidates.Add(world1Cards[i]);
            }
            else
            {
                world1ActiveCount++;
            }
            if (world1ActiveCount >= maxCardCountPerWorld)
            {
                // Drops any of this world's cards already added before the limit was found; the
                // break skips the rest of this world.
                for (int j = 0; j < world1Cards.Count; j++)
                {
                    if (candidates.Contains(world1Cards[j]))
                    {
                        candidates.Remove(world1Cards[j]);
                    }
                }
                break;
            }
        }
        int world2ActiveCount = 0;
        for (int k = 0; k < world2Cards.Count; k++)
        {
            if (!world2Cards[k].activeSelf)
            {
                candidates.Add(world2Cards[k]);
            }
            else
            {
                world2ActiveCount++;
            }
            if (world2ActiveCount >= maxCardCountPerWorld)
            {
                for (int l = 0; l < world2Cards.Count; l++)
                {
                    if (candidates.Contains(world2Cards[l]))
                    {
                        candidates.Remove(world2Cards[l]);
                    }
                }
                break;
            }
        }
        if (candidates.Count == 0)
        {
            return;
        }
        candidates[UnityEngine.Random.Range(0, candidates.Count)].SetActive(true);
    }

    /// <summary>
    /// The same per-world rule as the two-world version, applied to three lists in turn, with one
    /// random pick from the combined candidates.
    /// </summary>
    private void ActivateCard(List<GameObject> world1Cards, List<GameObject> world2Cards, List<GameObject> world3Cards)
    {
        List<GameObject> candidates = new List<GameObject>();
        int world1ActiveCount = 0;
        for (int i = 0; i < world1Cards.Count; i++)
        {
            if (!world1Cards[i].activeSelf)
            {
                candidates.Add(world1Cards[i]);
            }
            else
            {
                world1ActiveCount++;
            }
            if (world1ActiveCount >= maxCardCountPerWorld)
            {
                for (int j = 0; j < world1Cards.Count; j++)
                {
                    if (candidates.Contains(world1Cards[j]))
                    {
                        candidates.Remove(world1Cards[j]);
                    }
                }
                break;
            }
        }
        int world2ActiveCount = 0;
        for (int k = 0; k < world2Cards.Count; k++)
        {
            if (!world2Cards[k].activeSelf)
            {
                candidates.Add(world2Cards[k]);
            }
            else
            {
                world2ActiveCount++;
            }
            if (world2ActiveCount >= maxCardCountPerWorld)
            {
                for (int l = 0; l < world2Cards.Count; l++)
                {
                    if (candidates.Contains(world2Cards[l]))
                    {
                        candidates.Remove(world2Cards[l]);
                    }
                }
                break;
            }
        }
        int world3ActiveCount = 0;
        for (int m = 0; m < world3Cards.Count; m++)
        {
            if (!world3Cards[m].activeSelf)
            {
                candidates.Add(world3Cards[m]);
            }
            else
            {
                world3ActiveCount++;
            }
            if (world3ActiveCount >= maxCardCountPerWorld)
            {
                for (int n = 0; n < world3Cards.Count; n++)
                {
                    if (candidates.Contains(world3Cards[n]))
                    {
                        candidates.Remove(world3Cards[n]);
                    }
                }
                break;
            }
        }
        if (candidates.Count == 0)
        {
            return;
        }
        candidates[UnityEngine.Random.Range(0, candidates.Count)].SetActive(true);
    }
}
