using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the heroes chosen for a level: the hero at list position i becomes a child of
/// heroSpawnPoints[i] (the points are tagged HeroOne and HeroTwo, which tells each hero its
/// buttons), takes slot i and is linked to that slot's hero button. None entries leave their slot
/// empty.
/// </summary>
public static class HeroSpawner
{
    public static void SpawnHeros(List<HeroName> selectedHeroes, GameObject scarlettPrefab, GameObject ragnarPrefab,
        GameObject alariPrefab, GameObject xTerminatePrefab, GameObject LarryPrefab, Transform[] heroSpawnPoints)
    {
        if (selectedHeroes == null)
        {
            return;
        }

        for (int slot = 0; slot < selectedHeroes.Count && slot < heroSpawnPoints.Length; slot++)
        {
            GameObject prefab;
            switch (selectedHeroes[slot])
            {
                case HeroName.Scarlett:
                    prefab = scarlettPrefab;
                    break;
                case HeroName.Ragnar:
                    prefab = ragnarPrefab;
                    break;
                case HeroName.Alari:
                    prefab = alariPrefab;
                    break;
                case HeroName.XTerminate:
                    prefab = xTerminatePrefab;
                    break;
                case HeroName.Larry:
                    prefab = LarryPrefab;
                    break;
                default:
                    continue;
            }

            Transform spawnPoint = heroSpawnPoints[slot];
            GameObject heroObject = Object.Instantiate(prefab, spawnPoint.position, spawnPoint.rotation, spawnPoint);
            HeroBase hero = heroObject.GetComponent<HeroBase>();
            hero.m_heroIngameSlot = slot;

            HeroIngameManager manager = Singleton<HeroIngameManager>.instance;
            if (slot == 0)
            {
                manager.m_firstHero = new HeroRefs { heroClass = hero, heroPotrait = manager.m_heroFirst };
            }
            else
            {
                manager.m_secoundHero = new HeroRefs { heroClass = hero, heroPotrait = manager.m_heroSec };
            }
        }
    }
}
