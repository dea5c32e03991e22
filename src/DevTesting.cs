/*
 * A developer tool object that survives scene loads and can wire debug Text labels from its child
 * canvas. Each frame it reads keyboard shortcuts. Return logs whether the level number typed into
 * the input field is unlocked. When devTestingActive and Menu are both on, F1 adds cards to the
 * per-character counters and F5 sends them to mySave.save.DevSave. Holding Space and pressing N
 * clears the saved level and card data.
 */
using System;
using Assets.Scripts.Localization.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;


public class DevTesting : MonoBehaviour
{
    [SerializeField]
    bool devTestingActive = false;

    public bool Menu = false;
    public bool towerTesting = false;

    public int scarlettCards = 0;
    public int ragnarCards = 0;
    public int alariCards = 0;
    public int xterminateCards = 0;
    public int larryCards = 0;

    bool toggle;

    [Header("Text UI")]
    public bool enableText = false;

    [SerializeField]
    Text text;
    [SerializeField]
    Text text2;
    [SerializeField]
    Text text3;

    [SerializeField]
    InputField inputField;

    GunTower gT;

    Canvas canv;

    bool timeToggle;



    void Start()
    {
        var inputs = inputField.GetComponentInChildren<InputField>();
        // Keeps this object and its children, including the canvas and counters, alive across
        // scene loads.
        DontDestroyOnLoad(this.gameObject);

        canv = GetComponentInChildren<Canvas>();

        if (towerTesting || Menu == true)
        {

            if (devTestingActive == true)
            {

                if (enableText == true)
                {
                    try
                    {
                        // transform.Find returns null for a missing child, so GetComponent throws
                        // and the catch logs it. Labels assigned earlier in the try keep their new
                        // values.
                        text = canv.transform.Find("Text").GetComponent<Text>();
                        text2 = canv.transform.Find("Text2").GetComponent<Text>();
                        text3 = canv.transform.Find("Text3").GetComponent<Text>();
                    }
                    catch
                    {
                        Debug.Log("Text objects from canvas could not be found");
                    }
                }
                else
                {
                    SetAllTexts(false);
                }
            }
        }

    }

    void SetAllTexts(bool condition)
    {
        text.gameObject.SetActive(condition);
        text2.gameObject.SetActive(condition);
        text3.gameObject.SetActive(condition);
    }

    void LvlUnlockTest()
    {
        // int.Parse throws on empty or non-numeric text, for example when Return is pressed with
        // an empty field.
        Debug.Log(GameGlobals.PlayerProfile.uniqueGameData.campaignProgress.isLevelUnlocked(int.Parse(inputField.text)));
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            LvlUnlockTest();
        }

        // The card and save commands work while menu testing is switched on.
        if (devTestingActive && Menu)
        {
            MainMenu();
        }
    }

    static void ClearConsole()
    {
        // This simply does "LogEntries.Clear()" the long way:
        var logEntries = System.Type.GetType("UnityEditorInternal.LogEntries,UnityEditor.dll");
        // The type is resolved by name from the editor assembly, so it can only be found while
        // running inside the Unity editor.
        var clearMethod = logEntries.GetMethod("Clear", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
        clearMethod.Invoke(null, null);
    }

    void MainMenu()
    {

        if (Input.GetKeyDown(KeyCode.F1))
        {
            // Example: pressing F1 three times leaves each counter at 150 until F5 saves them.
            scarlettCards += 50;
            ragnarCards += 50;
            alariCards += 50;
            xterminateCards += 50;
            larryCards += 50;
        }


        if (Input.GetKeyDown(KeyCode.F5))
        {
            mySave.save.DevSave(scarlettCards, ragnarCards, alariCards, xterminateCards, larryCards);
            // Counters go back to 0 after each save, so the next F5 sends only cards added after
            // this one.
            scarlettCards = 0;
            ragnarCards = 0;
            alariCards = 0;
            xterminateCards = 0;
            larryCards = 0;
        }

        // GetKey is true while Space is held and GetKeyDown only on the frame N goes down, so N
        // must be pressed while Space is held.
        if(Input.GetKey(KeyCode.Space) && Input.GetKeyDown(KeyCode.N))
        {
            ResetSaveCards();
        }
    }

    private void ResetSaveCards()
    {
        print("Resetting saved cards to 0...");
        scarlettCards = 0;
        ragnarCards = 0;
        alariCards = 0;
        xterminateCards = 0;
        // The saved level data is reset first, then zero cards are written for all five
        // characters.
        mySave.save.ResetLevel();
        mySave.save.DevSave(0, 0, 0, 0, 0);
    }

    void MassacreLevel15()
    {
        transform.LookAt(Input.mousePosition);
    }

}
