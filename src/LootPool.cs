using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This function manages the card drop at the end of a level
/// It is on the LootPool empty GameObject
/// </summary>
public class LootPool : MonoBehaviour
{
    /// <summary>
    /// Card prefab cloned for every hero, tower, consumable and skin card; child 0 must hold the
    /// Renderer that shows the card face.
    /// </summary>
    [SerializeField]
    private GameObject cardBase; // Exemple of card gameObject
    [SerializeField]
    private GameObject txtObj; // the text prefab

    // Texture for card
    [SerializeField]
    private Texture[] HeroTextures; // texture of hero level cards
    [SerializeField]
    private Texture[] TowerTextures; // texture of tower level cards
    [SerializeField]
    private Texture[] ConsumableTextures; // texture od consumable cards

    //Door Stuff
    [SerializeField]
    private bool[] UnlockedHeros; // are the heroes unlocked
    public bool[] UnlockedTower; // are the tower unlocked

    
    [SerializeField]
    private Texture[] ScarlettSkinTexture;
    [SerializeField]
    private Texture[] RagnarSkinTexture;
    [SerializeField]
    private Texture[] AlariSkinTexture;
    [SerializeField]
    private Texture[] XterminateSkinTexture;
    [SerializeField]
    private Texture[] LarrySkinTexture;
    [SerializeField]
    private SkinUnlocker skinUnlocker;


    //Percentage range when drop heroes cards
    [SerializeField]
    private float cardPercentageMin = .2f;
    [SerializeField]
    private float cardPercentageMax = .5f;

    private Material cardFrontSideMat;

    //Return LootPool object card
    public GameObject GetSingleCard(int i)
    {
        //Create container
        GameObject card = new GameObject();

        //Card lootType is random
        switch (i)
        {
            //One Hero
            case 0:
                // Each case builds a one-card array and takes its only element. Any i other than
                // 0, 1 or 2 returns the empty GameObject made above.
                card = GetRandomHeroUpgrades(1)[0];
                break;
            //One Tower
            case 1:
                card = GetRandomTowerUpgrades(1)[0];
                break;
            //One Consumable
            case 2:
                card = GetRandomRandomLoot(1)[0];
                break;
        }
        // The card is returned inactive and stays hidden until something activates it.
        card.SetActive(false);
        return card;
    }

    // Build the Pack that is called
    public GameObject[] BuildPack(BoxType type, int numberOfHeroUpgrades)
    {
            //access random functions
            GameObject[] HeroUpgrades = GetRandomHeroUpgrades(numberOfHeroUpgrades); // the heroes cards
            // These give card counts per box type, not stack sizes. A basic pack with one hero
            // upgrade holds 1 + 2..3 towers + 1..2 consumables, so 4 to 6 cards.
            GameObject[] TowerUpgrades = GetRandomTowerUpgrades(TowerStackSize(type));// towers cards
            GameObject[] ConsumablesObj = GetRandomRandomLoot(RandomStackSize(type)); //consumbale cards

            //Create a random final container based in all LootsCards 
            GameObject[] FinalPack;

          //sometimes legendary packs will have a skin card instead of a consumable
          //sometimes rare packs will have a skin card instead of a consumable
          //Creates a Pack based in all pack types below.
        if (type == BoxType.legendary && UnityEngine.Random.Range(1,100)>50) //legendary pack
        {
            //takes the skin card
            GameObject SkinObj = GetRandomSkin();

            //Create new array for a legendary pack
            FinalPack = new GameObject[HeroUpgrades.Length + TowerUpgrades.Length + ConsumablesObj.Length + 1];

            //copys all inside the new container
            HeroUpgrades.CopyTo(FinalPack, 0);
            // Towers start right after the heroes and consumables after both. With 1 hero, 3
            // towers and 2 consumables, towers fill 1..3, consumables 4..5 and the skin 6 of 7
            // slots.
            TowerUpgrades.CopyTo(FinalPack, HeroUpgrades.Length);
            ConsumablesObj.CopyTo(FinalPack, HeroUpgrades.Length + TowerUpgrades.Length);
            // The skin is an extra last slot, not a replaced consumable. Random.Range(1, 100)
            // gives 1..99, so 49 of 99 legendary rolls add a skin.
            FinalPack[FinalPack.Length - 1] = SkinObj;
        }
        else if (type == BoxType.rare && UnityEngine.Random.Range(1, 100) > 95) //rare pack
        {
            //takes the skin card
            GameObject SkinObj = GetRandomSkin();

            //Create new array for a rare pack
            FinalPack = new GameObject[HeroUpgrades.Length + TowerUpgrades.Length + ConsumablesObj.Length + 1];

            //copys all inside the new container
            HeroUpgrades.CopyTo(FinalPack, 0);
            TowerUpgrades.CopyTo(FinalPack, HeroUpgrades.Length);
            ConsumablesObj.CopyTo(FinalPack, HeroUpgrades.Length + TowerUpgrades.Length);
            // Only rolls 96..99 pass the test above, 4 of 99, so rare packs rarely carry a skin.
            FinalPack[FinalPack.Length - 1] = SkinObj;
        }
        else //normal pack
        {
            //Create new array
            FinalPack = new GameObject[HeroUpgrades.Length + TowerUpgrades.Length + ConsumablesObj.Length];

            //copys all inside the new container
            HeroUpgrades.CopyTo(FinalPack, 0);
            TowerUpgrades.CopyTo(FinalPack, HeroUpgrades.Length);
            ConsumablesObj.CopyTo(FinalPack, HeroUpgrades.Length + TowerUpgrades.Length);
        }

            //Randomize the loot's position
            System.Random rng = new System.Random();
            // Shuffles in place so hero cards are not always first when the pack is shown.
            rng.Shuffle<GameObject>(FinalPack);


            //place the container into the doors
            foreach (GameObject item in FinalPack)
            {
                // Every card starts hidden, including fallback consumables from the hero, tower or
                // skin draws.
                item.SetActive(false);
            }

            //Return final pack
            return FinalPack;
    }

    // take random Hero upgrade cards
    private GameObject[] GetRandomHeroUpgrades(int i)
    {
        // Must run before drawing so maxed heroes count as locked and get no upgrade card.
        UnlockHeroes(); //unlock hero from save

        //Variables
        //The container
        GameObject[] HeroUpgrades = new GameObject[i];

        //Fill the container
        for (int it = 0; it < HeroUpgrades.Length; it++)
        {
            // index for security 
            int index = 0;
            //takes a random number
            int HeroNumber = UnityEngine.Random.Range(0, HeroTextures.Length - index);

            // "Do while" to security // Make other random value until find one not maxed
            while (!HeroUnlockCheck(HeroNumber))
            {
                // Each retry redraws from the full range. With 5 textures the sixth failure falls
                // back.
                index++; //add 1 in index
                if (index > HeroTextures.Length)
                {
                    //Debug error
                    UnityEngine.Debug.LogError("There is no unlocked hero available! /nReturn RandomLoot instead /nIf all of your heroes aren't at max level you should check the LootPool Script");

                    //Return a Random Loot
                    HeroUpgrades[it] = GetSingleCard(2);
                    // The break leaves HeroNumber on a locked hero, so the check below skips hero
                    // setup for this slot.
                    break;
                }
                else
                {
                    HeroNumber = UnityEngine.Random.Range(0, HeroTextures.Length); // another random number
                }
            }

            //No hero available, the random loot stays
            if (!HeroUnlockCheck(HeroNumber))
            {
                // Keeps the fallback consumable card in this slot.
                continue;
            }


            //initialize the Hero card
            HeroUpgrades[it] = Instantiate(cardBase);
            //change its material
            HeroUpgrades[it].transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = HeroTextures[HeroNumber];


            //Obtain the name and the level needed
            int cardsNeeded = GetHero(HeroNumber, HeroUpgrades[it]);


            //send information to the card
            HeroUpgrades[it].GetComponent<cardBehaviourScript>().CardType = LootType.Hero; //card loot type
            // HeroRef is the texture index, so HeroTextures, UnlockedHeros and GetHero's cases (0
            // Scarlett to 4 Larry) must share one order.
            HeroUpgrades[it].GetComponent<cardBehaviourScript>().HeroRef = HeroNumber; // related hero number


            //Initialize containerand Fill cards amount
            int StackSize = Mathf.CeilToInt(UnityEngine.Random.Range(cardsNeeded * cardPercentageMin, cardsNeeded * cardPercentageMax));
            // Rounded up from cardsNeeded * 0.2..0.5 with the default range. For cardsNeeded 10
            // that is 2.0..5.0, giving 2 to 5 cards. A hero needing 0 cards gets a stack of 0.
            HeroUpgrades[it].GetComponent<cardBehaviourScript>().StackSize = StackSize;
        }

        //Return all settled containers
        return HeroUpgrades;
    }

    // take random Tower upgrade cards
    private GameObject[] GetRandomTowerUpgrades(int i)
    {
        // Must run before drawing so maxed towers count as locked.
        UnlockTowers(); //unlock tower from save
        //Variables
        //The container
        GameObject[] Upgrades = new GameObject[i];

        //Fill the container
        for (int it = 0; it < Upgrades.Length; it++)
        {
            // index for security 
            int index = 0;
            //takes a random number
            int TowerNumber = UnityEngine.Random.Range(0, TowerTextures.Length - index);

            // "Do while" to security // Make other random value until find one not maxed
            while (!TowerUnlockCheck(TowerNumber))
            {
                // Same retry as the hero draw. Once index passes TowerTextures.Length, a
                // consumable takes the slot.
                index++; //add 1 in index
                if (index > TowerTextures.Length)
                {
                    //Debug error
                    UnityEngine.Debug.LogError("There is no unlocked tower available! /nReturn RandomLoot instead /nIf all of your towers aren't at max level you should check the LootPool Script");
                    //Return a Random Loot
                    Upgrades[it] = GetSingleCard(2);
                    break;
                }
                else
                {
                    TowerNumber = UnityEngine.Random.Range(0, TowerTextures.Length); // another random number
                }
            }

            //No tower available, the random loot stays
            if (!TowerUnlockCheck(TowerNumber))
            {
                // Keeps the fallback consumable card in this slot.
                continue;
            }


            //initialize the Tower card
            Upgrades[it] = Instantiate(cardBase);
            //change its material
            Upgrades[it].transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = TowerTextures[TowerNumber];


            //Obtain the name and the level needed
            int cardsNeeded = GetTower(TowerNumber, Upgrades[it]);


            //send information to the card
            Upgrades[it].GetComponent<cardBehaviourScript>().CardType = LootType.Tower; //card loot type
            // TowerRef is the texture index, so TowerTextures, UnlockedTower and GetTower's 20
            // cases must share one order.
            Upgrades[it].GetComponent<cardBehaviourScript>().TowerRef = TowerNumber; // related tower number


            //Initialize containerand Fill cards amount
            int StackSize = Mathf.CeilToInt(UnityEngine.Random.Range(cardsNeeded * cardPercentageMin, cardsNeeded * cardPercentageMax));
            // Every tower needs 5 cards, so the range is 1.0..2.5 and the stack is 1, 2 or 3.
            Upgrades[it].GetComponent<cardBehaviourScript>().StackSize = StackSize;
        }

        //Return all settled containers
        return Upgrades;
    }

    // take random loot
    private GameObject[] GetRandomRandomLoot(int i) 
    {
        //Variables
        //The container
        GameObject[] Loots = new GameObject[i];

        //Fill the container
        for (int it = 0; it < Loots.Length; it++)
        {
            // Any texture index past 3 gets amount 0 from GetConsumable and keeps the clone's
            // default name.
            int ConsumableNumber = UnityEngine.Random.Range(0, ConsumableTextures.Length);

            //initialize the cosumble card
            Loots[it] = Instantiate(cardBase);
            //change its material
            Loots[it].transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = ConsumableTextures[ConsumableNumber];


            //Obtain the name and the amount
            int stackSize = GetConsumable(ConsumableNumber, Loots[it]);


            //send information to the card
            Loots[it].GetComponent<cardBehaviourScript>().CardType = LootType.Consumable; // cards loot type
            Loots[it].GetComponent<cardBehaviourScript>().ConsumableRef = ConsumableNumber; // related card type number
            // Consumable stacks are the amount from GetConsumable, not scaled by cardPercentageMin
            // or cardPercentageMax.
            Loots[it].GetComponent<cardBehaviourScript>().StackSize = stackSize; // how many cards
        }

        //Return all settled containers
        return Loots;
    }

    //take random skin
    private GameObject GetRandomSkin()
    {
        // Redraws until it hits a skin not yet owned. The all-owned check only runs after a
        // redraw, so an unowned first draw skips it.
        GameObject SkinObj; // container

        // random int
        int i = UnityEngine.Random.Range(0, mySave.save.UnlockedSkins.Length);

        //Verify if the skin is available
        while (mySave.save.UnlockedSkins[i]) //until find a non obtained one
        {
            i = UnityEngine.Random.Range(0, mySave.save.UnlockedSkins.Length); // find another number

            bool allUnlock = true; //verify if all aren't unlocked
            for (int j = 0; j<mySave.save.UnlockedSkins.Length; j++) // verify
            {
                if (!mySave.save.UnlockedSkins[j])
                {
                    //there is a unlocked skin
                    allUnlock = false;
                }
                print(mySave.save.UnlockedSkins[j].ToString() + j);
            }
            //a skin was unlocked during the loot
            if (allUnlock)
            {
                //Debug error
                UnityEngine.Debug.LogError("There is no unlocked hero skin available! /nReturn RandomLoot instead /nIf you haven't unlocked every skin yet you should check the LootPool Script");
                    //Return a Random Loot
                SkinObj = GetSingleCard(2);
                // With every skin owned, a consumable card takes the skin's place in the pack.
                return SkinObj;
            }
        }

        // i indexes both UnlockedSkins and GetSkin's cases. The cases run in blocks of four per
        // hero, so 9 is Alari's second skin.
        SkinObj = Instantiate(cardBase);

        //change the mat
        SkinObj.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = GetSkin(i, SkinObj);

        // Skin cards get no StackSize or ref index. SkinRefs, set in GetSkin, identifies the skin.
        SkinObj.GetComponent<cardBehaviourScript>().CardType = LootType.Skin; // set the loot type

        SkinObj.GetComponent<cardBehaviourScript>().skinUnlocker = skinUnlocker;

        return SkinObj; // return skin that needs to be consumed
    }

    //Return Stack size based on the box type fot towers cards
    private int TowerStackSize(BoxType type)
    {
        // Unity's int Random.Range excludes its max: basic gives 2-3, rare 3-4 and legendary 8-9
        // tower cards. Any other type gives 0.
        int Numberofobj = 0;

        switch (type)
        {
            case BoxType.basic:
                Numberofobj = UnityEngine.Random.Range(2, 4);
                break;
            case BoxType.rare:
                Numberofobj = UnityEngine.Random.Range(3, 5);
                break;
            case BoxType.legendary:
                Numberofobj = UnityEngine.Random.Range(8, 10);
                break;
        }
        return Numberofobj;
    }
    //Return Stack size based on the box type fot consumables cards
    private int RandomStackSize(BoxType type)
    {
        // Max is exclusive: basic gives 1-2, rare 2-3 and legendary 3-4 consumable cards. Any
        // other type gives 0.
        int Numberofobj = 0;

        switch (type)
        {
            case BoxType.basic:
                Numberofobj = UnityEngine.Random.Range(1, 3);
                break;
            case BoxType.rare:
                Numberofobj = UnityEngine.Random.Range(2, 4);
                break;
            case BoxType.legendary:
                Numberofobj = UnityEngine.Random.Range(3, 5);
                break;
        }
        return Numberofobj;
    }

    //Hero card varables & Objet name
    private int GetHero(int heroNumber, GameObject card)
    {
        //needed card amount
        int Cardsneeded = 0;
        // Card counts come from the save. An index past 4 returns 0 and leaves the clone's name.
        switch (heroNumber)
        {
            case 0:
                
                Cardsneeded = mySave.save.ScarlettCardsNeeded;
                card.name = "ScarlettUpgrade";
                break;
            case 1:

                Cardsneeded =  mySave.save.RagnarCardsNeeded;
                card.name = "RagnarUpgrade"; 
                break;
            case 2:
                Cardsneeded =  mySave.save.AlariCardsNeeded;
                card.name = "AlariUpgrade";
                break;
            case 3:
                Cardsneeded = mySave.save.XterminateCardsNeeded;
                card.name = "XterminateUpgrade";
                break;
            case 4:
                Cardsneeded = mySave.save.LarryCardsNeeded;
                card.name = "LarryUpgrade";
                break;
        }


        //return card needed
        return Cardsneeded;
    }

    //Tower card varables & Objet name
    private int GetTower(int towerNumber, GameObject card)
    {
        int Cardsneeded = 0;
        // Every tower needs 5 cards. An index past 19 returns 0 and leaves the name.
        switch (towerNumber)
        {
            case 0:
                Cardsneeded = 5;
                card.name = "Barracks1Upgrade";
                break;
            case 1:
                Cardsneeded = 5;
                card.name = "Barracks2Upgrade";
                break;
            case 2:
                Cardsneeded = 5;
                card.name = "Barracks3Upgrade";
                break;
            case 3:
                Cardsneeded = 5;
                card.name = "Barracks4AUpgrade";
                break;
            case 4:
                Cardsneeded = 5;
                card.name = "Barracks4BUpgrade";
                break;
            case 5:
                Cardsneeded = 5;
                card.name = "GunTower1Upgrade";
                break;
            case 6:
                Cardsneeded = 5;
                card.name = "GunTower2Upgrade";
                break;
            case 7:
                Cardsneeded = 5;
                card.name = "GunTower3Upgrade";
                break;
            case 8:
                Cardsneeded = 5;
                card.name = "GunTower4AUpgrade";
                break;
            case 9:
                Cardsneeded = 5;
                card.name = "GunTower4BUpgrade";
                break;
            case 10:
                Cardsneeded = 5;
                card.name = "RocketTower1Upgrade";
                break;
            case 11:
                Cardsneeded = 5;
                card.name = "RocketTower2Upgrade";
                break;
            case 12:
                Cardsneeded = 5;
                card.name = "RocketTower3Upgrade";
                break;
            case 13:
                Cardsneeded = 5;
                card.name = "RocketTower4AUpgrade";
                break;
            case 14:
                Cardsneeded = 5;
                card.name = "RocketTower4BUpgrade";
                break;
            case 15:
                Cardsneeded = 5;
                card.name = "Technomancer1Upgrade";
                break;
            case 16:
                Cardsneeded = 5;
                card.name = "Technomancer2Upgrade";
                break;
            case 17:
                Cardsneeded = 5;
                card.name = "Technomancer3Upgrade";
                break;
            case 18:
                Cardsneeded = 5;
                card.name = "Technomancer4AUpgrade";
                break;
            case 19:
                Cardsneeded = 5;
                card.name = "Technomancer4BUpgrade";
                break;
        }
        //return card needed
        return Cardsneeded;
    }

    // Consumable card varables & Objet name
    private int GetConsumable(int consumableNumber, GameObject card)
    {
        int amount = 0;
        // Max is exclusive: Energy and Reinforcements give 1-2, ImperialCredits 200-999,
        // PirateCoins 5-19.
        switch (consumableNumber)
        {
            case 0:
                amount = UnityEngine.Random.Range(1, 3);
                card.name = "Energy";
                break;
            case 1:
                amount = UnityEngine.Random.Range(1, 3);
                card.name = "Reinforcements";
                break;
            case 2:
                amount = UnityEngine.Random.Range(200, 1000);
                card.name = "ImperialCredits";
                break;
            case 3:
                amount = UnityEngine.Random.Range(5, 20);
                card.name = "PirateCoins";
                break;
        }
        //return card amount
        return amount;
    }

    //find skin texture from the right char and skin type
    private Texture GetSkin(int i, GameObject skin)
    {
        Texture skinTexture = null;

        // The chained assignment gives the object name and SkinRefs the same string. An index past
        // 19 returns a null texture.
        switch (i)
        {
            case 0:
                skinTexture = ScarlettSkinTexture[0];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "ScarlettGoldSkin";
                break;
            case 1:
                skinTexture = ScarlettSkinTexture[1];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "ScarlettMercenarySkin";
                break;
            case 2:
                skinTexture = ScarlettSkinTexture[2];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "ScarlettVoidSkin";
                break;
            case 3:
                skinTexture = ScarlettSkinTexture[3];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "ScarlettTruePirateSkin";
                break;
            case 4:
                skinTexture = RagnarSkinTexture[0];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "RagnarGoldSkin";
                break;
            case 5:
                skinTexture = RagnarSkinTexture[1];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "RagnarMercenarySkin";
                break;
            case 6:
                skinTexture = RagnarSkinTexture[2];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "RagnarVoidSkin";
                break;
            case 7:
                skinTexture = RagnarSkinTexture[3];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "RagnarTruePirateSkin";
                break;
            case 8:
                skinTexture = AlariSkinTexture[0];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "AlariGoldSkin";
                break;
            case 9:
                skinTexture = AlariSkinTexture[1];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "AlariMercenarySkin";
                break;
            case 10:
                skinTexture = AlariSkinTexture[2];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "AlariVoidSkin";
                break;
            case 11:
                skinTexture = AlariSkinTexture[3];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "AlariTruePirateSkin";
                break;
            case 12:
                skinTexture = XterminateSkinTexture[0];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "XterminateGoldSkin";
                break;
            case 13:
                skinTexture = XterminateSkinTexture[1];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "XterminateMercenarySkin";
                break;
            case 14:
                skinTexture = XterminateSkinTexture[2];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "XterminateVoidSkin";
                break;
            case 15:
                skinTexture = XterminateSkinTexture[3];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "XterminateTruePirateSkin";
                break;
            case 16:
                skinTexture = LarrySkinTexture[0];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "LarryGoldSkin";
                break;
            case 17:
                skinTexture = LarrySkinTexture[1];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "LarryMercenarySkin";
                break;
            case 18:
                skinTexture = LarrySkinTexture[2];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "LarryVoidSkin";
                break;
            case 19:
                skinTexture = LarrySkinTexture[3];
                skin.name = skin.GetComponent<cardBehaviourScript>().SkinRefs = "LarryTruePirateSkin";
                break;
        }

        //return skin texture
        return skinTexture;
    }

    // is the hero unlocked
    private bool HeroUnlockCheck(int i)
    {
        // UnlockedHeros must be at least as long as HeroTextures, or a drawn index throws here.
        if (UnlockedHeros[i])
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    // is the tower unlocked
    private bool TowerUnlockCheck(int i)
    {
        // UnlockedTower must be at least as long as TowerTextures, or a drawn index throws here.
        if (UnlockedTower[i])
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    // unlock all heroes and lock those that are maxed
    private void UnlockHeroes()
    {
        //take save container 
        UnlockedHeros = (bool[])mySave.save.UnlockedHeroes.Clone();
        //put the maxed ones as locked
        for (int i = 0; i < UnlockedHeros.Length; i++)
        {
            // Maxed heroes are marked locked so the draw skips them.
            if (mySave.save.HeroMaxLevel(i))
            {
                UnlockedHeros[i] = false;

            }
        }
    }

    // unlock all towers and lock those that are maxed
    private void UnlockTowers()
    {
        //take save container
        UnlockedTower = (bool[])mySave.save.UnlockedTowers.Clone();
        //put the maxed ones as locked
        for (int i = 0; i < UnlockedTower.Length; i++)
        {
            // Maxed towers are marked locked so the draw skips them.
            if (mySave.save.TowerMaxLevel(i))
            {
                UnlockedTower[i] = false;
            }
        }
    }
}
