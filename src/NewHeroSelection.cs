/*
 * Lets the player pick heroes with three toggles, allowing at most two to be on at once. When the
 * play button is clicked, selectedHeroes is rebuilt from the toggles and handed to
 * GameGlobals.GameSession. Each toggle listener, registered in Awake, switches its own toggle back
 * off whenever the other two are already on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewHeroSelection : MonoBehaviour
{
    [Header("References")]
    public Toggle scarlettToggle;
    public Toggle ragnarToggle;
    public Toggle alariToggle;
    public Button playButton;

    [Header("Audio Clips")]
    public AudioClip scarletSelectedSound;
    public AudioClip ragnarSelectedSound;

    public List<Toggle> selected = new List<Toggle>();

    public int selection = 0;

    public List<HeroName> selectedHeroes = new List<HeroName>(5);

    private UnityEngine.EventSystems.PointerEventData onPointerClickFakeEvent;
    private void Awake()
    {
        scarlettToggle.onValueChanged.AddListener(OnScarlettToggle);
        ragnarToggle.onValueChanged.AddListener(OnRagnarToggle);
        alariToggle.onValueChanged.AddListener(OnAlariToggle);

        onPointerClickFakeEvent = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
    }

    void Start()
    {
        OnScarlettToggle(true);
    }

    private void OnScarlettToggle(bool value)
    {
        // Example: Ragnar and Alari are on and the player ticks Scarlett, so Scarlett is set back
        // off and only the pair stays selected.
        if(alariToggle.isOn && ragnarToggle.isOn)
            scarlettToggle.isOn = false;
    }
    private void OnRagnarToggle(bool value)
    {
        if (alariToggle.isOn && scarlettToggle.isOn)
            ragnarToggle.isOn = false;
    }
    private void OnAlariToggle(bool value)
    {
        if (ragnarToggle.isOn && scarlettToggle.isOn)
            alariToggle.isOn = false;
    }

    public void PlayButtonClicked()
    {
        // The order is fixed as Scarlett, Ragnar, Alari; with no toggle on, the list ends up
        // empty.
        selectedHeroes.Clear();

        if (scarlettToggle.isOn)
        {
            Debug.Log("add SCARLETT");
            selectedHeroes.Add(HeroName.Scarlett);
        }
        if (ragnarToggle.isOn)
        {
            Debug.Log("add RAGNAR");
            selectedHeroes.Add(HeroName.Ragnar);
        }
        if (alariToggle.isOn)
        {
            Debug.Log("add ALARI");
            selectedHeroes.Add(HeroName.Alari);
        }

        Debug.Log("selected heroes");
        // The session gets this same list instance, so a later click clears and refills what the
        // session sees.
        GameGlobals.GameSession.selectedHeroes = selectedHeroes;
    }
}
