/*
 * Singleton that drives the in-level hero interface: the tower and hero stat panels, two hero
 * select buttons, and per-slot death overlays that carry a respawn progress slider. When a hero
 * dies, HeroDead shows that slot's overlay. StartHeroRespawnPeriod then runs a coroutine that
 * hides the hero and the info panel and fills the slider each frame until heroRespawnTime has
 * passed. After that it restores the hero at its rally point with full health and hides the
 * overlay. Slot indices 0 and 1 match the first and second button, overlay and hero reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroIngameManager : Singleton<HeroIngameManager> {
    public float heroRespawnTime = 5f;

    [Header("GuiSettings")]
    public GameObject m_towerInfo;
    public List<Text> m_towerGuiValueElements;
    public GameObject m_heroInfo;
    public List<Text> m_heroGuiValueElements;
    
    // singleton behaviour
    public override void DuplicateManager() {
        // Every other instance is destroyed along with its GameObject, unless it shares a
        // GameObject with the current instance.
        HeroIngameManager[] instances = FindObjectsOfType(typeof(HeroIngameManager)) as HeroIngameManager[];
        foreach (HeroIngameManager i in instances) {
            if (i && Singleton<HeroIngameManager>.instance != i && Singleton<HeroIngameManager>.instance.gameObject != i.gameObject)
                Destroy(i.gameObject);
        }
    }
    [Header("HeroSettings")]
    public List<Sprite> m_heroPortraits;

    [Header("HeroSkillSettings")]
    public Transform m_heroSkillSetPosition;
    public Transform m_heroSkillSetPositionTwo;
    public Transform Get_HeroSkillSetPosition { get { return m_heroSkillSetPosition; } }
    public Transform GetHeroSkillSetPositionTwo { get { return m_heroSkillSetPositionTwo; } }

    [Header("HeroGuiRefs")]
    public List<Text> m_heroLevel;
    public List<Image> m_heroUnLocked;

    public List<GameObject> m_heroLockedGameObject;
    public List<GameObject> m_deadHeroTexture;

    [Header("GuiButton")]
    public Button m_heroFirst, m_heroSec;
    public GameObject m_HeroFirstIconObj, m_HeroSecIconObj;
    [HideInInspector] public HeroRefs m_firstHero;
    [HideInInspector] public HeroRefs m_secoundHero;

    // Startup
    void Start() {
        m_towerInfo.SetActive(false);
        m_heroInfo.SetActive(false);

        // Moves each hero button to the second-to-last sibling index, so only the last child is
        // drawn above it. For example, with 5 children it goes to index 3.
        if (m_heroFirst.gameObject != m_heroFirst.transform.parent.GetChild(m_heroFirst.transform.parent.childCount - 2)) {
            m_heroFirst.transform.SetSiblingIndex(m_heroFirst.transform.parent.childCount - 2);
        }

        if (m_heroSec.gameObject != m_heroSec.transform.parent.GetChild(m_heroSec.transform.parent.childCount - 2)) {
            m_heroSec.transform.SetSiblingIndex(m_heroSec.transform.parent.childCount - 2);
        }
    }

    //hero respawn
    public void StartHeroRespawnPeriod(HeroBase hero) {
        StartCoroutine(HeroRespawnCooldown(hero));
    }

    //hero info view button callback
    public void Button_FirstHeroSelect() {
        // Clicks are ignored while this slot's death overlay is showing.
        if (m_deadHeroTexture[0].activeSelf) return;

        // Selecting one hero always deselects the other, so at most one hero is selected through
        // these buttons. The other goes first, as deselecting hides the info panel.
        if (m_secoundHero != null && m_secoundHero.heroClass != null)
            m_secoundHero.heroClass.Deselect(m_heroSec.gameObject);

        if (m_firstHero != null && m_firstHero.heroClass != null)
            m_firstHero.heroClass.Clicked(m_heroFirst.gameObject);
    }

    //hero info view button callback
    public void Button_SecHeroSelect() {
        // Same dead-slot guard as the first button, using overlay index 1.
        if (m_deadHeroTexture[1].activeSelf) return;

        if (m_firstHero != null && m_firstHero.heroClass != null)
            m_firstHero.heroClass.Deselect(m_heroFirst.gameObject);

        if (m_secoundHero != null && m_secoundHero.heroClass != null)
            m_secoundHero.heroClass.Clicked(m_heroSec.gameObject);
    }
    
    // signal hero is dead
    public void HeroDead(int _hero) {
        // _hero is a slot index into m_deadHeroTexture, so it must be 0 or 1.
        m_deadHeroTexture[_hero].SetActive(true);
    }

    private IEnumerator HeroRespawnCooldown(HeroBase hero) {
        // The info panel is hidden because the hero it may be showing is about to be deactivated.
        Singleton<HeroIngameManager>.instance.m_heroInfo.SetActive(false);
        hero.gameObject.SetActive(false);

        float timer = 0f;
        // WaitUntil evaluates the predicate once per frame. The captured timer is passed by ref,
        // so each call adds to the same running total.
        yield return new WaitUntil(() => RespawnWaitCooldown(ref timer, heroRespawnTime, hero));

        HeroRespawn(hero);
    }

    private bool RespawnWaitCooldown(ref float timer, float respawnTime, HeroBase _hero) {
        timer += Time.deltaTime;
        // Example: with a respawn time of 5 and 2.5 seconds elapsed, the slider shows 0.5.
        float newSliderValue = timer / respawnTime;
        m_deadHeroTexture[_hero.m_heroIngameSlot].GetComponent<Slider>().value = newSliderValue;

        return timer >= respawnTime;
    }

    // respawn logic
    private void HeroRespawn(HeroBase hero) {
        hero.isAlive = true;
        // The hero respawns at full effective health.
        hero.SetLife(hero.effectiveMaxHealth);
        hero.transform.position = hero.heroRally.transform.position;
        hero.gameObject.SetActive(true);
        m_deadHeroTexture[hero.m_heroIngameSlot].SetActive(false);
    }
    
    // refresh stats on tower & hero select.
    public void RefreshHeroStats(UnitStats _stats) {
        m_heroGuiValueElements[0].text = _stats.maxHealth.ToString();
        m_heroGuiValueElements[1].text = _stats.armor.ToString();
        // Shows the midpoint of the damage range. For example, 10 and 20 display as 15.
        m_heroGuiValueElements[2].text = ((_stats.damage.damageLow + _stats.damage.damageHigh) * 0.5f).ToString();
        m_heroGuiValueElements[3].text = _stats.moveSpeed.ToString();
    }
    public void RefreshTowerStats(TowerStats _stats) {
        // Element order is range, attack frequency, mean damage, AOE radius. For heroes it is max
        // health, armor, mean damage, move speed.
        m_towerGuiValueElements[0].text = _stats.range.ToString();
        m_towerGuiValueElements[1].text = _stats.attackFrequency.ToString();
        m_towerGuiValueElements[2].text = ((_stats.damage.damageLow + _stats.damage.damageHigh) * 0.5f).ToString();
        m_towerGuiValueElements[3].text = _stats.damage.AOERadius.ToString();
    }
}
