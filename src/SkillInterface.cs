/*
 * HeroRefs groups the UI elements and the hero for one hero slot. SkillInterface drives a hero's
 * special skill button, and Init must give it the hero before Start. Start reads the hero's
 * special cooldown, fetches HeroIngameManager and takes the parent's first child as the cooldown
 * image. Update counts scaled game time up to the cooldown and drains the image's fill.
 * SpezialSkill fires the hero's special skill only once that count has reached the cooldown and
 * the hero is alive.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class HeroRefs
{
    public Button heroPotrait;
    public Image  heroImageUnlocked;
    public HeroBase heroClass;
    public Slider m_xpBarSlider; 
    public Text m_heroLevel;
    public GameObject m_firstSkillObject;
    public GameObject m_secoundSkillObject;
}
public class SkillInterface : MonoBehaviour
{
    [Header("Spezial")]
    public GameObject m_rootObject;
    public Sprite m_spezialSkillRdy;
    public Sprite m_spezialSkillInactive;
    private float m_spezialSkillCooldown = 3f;
    private float m_spezialSkillCooldownCounter = 0.0f;
    private float coolDownImageFloat = 3f;
    private HeroIngameManager heroIngameManager;
    private GameObject CoolDownImage;
    private Button[] m_spezialSkillImages;

    private HeroBase m_myHero;
    private bool cooldown = false;

    void Start()
    {
        m_rootObject = this.gameObject;
        if (m_rootObject != null)
        {
            m_spezialSkillImages = m_rootObject.GetComponentsInChildren<Button>(true);
            m_spezialSkillCooldown = m_myHero.Get_SpecialSkillCoolDown;
            // The counter starts at the full cooldown, so the first press of the special skill
            // works at once.
            m_spezialSkillCooldownCounter = m_spezialSkillCooldown;
            heroIngameManager = Singleton<HeroIngameManager>.instance;

            EnableSkill();
        }
        // GetChild(0) is whatever is first under the parent at Start. Keeping it first draws it
        // behind its siblings until ActivateHeroButton moves it last.
        CoolDownImage = transform.parent.GetChild(0).gameObject;
        CoolDownImage.transform.SetAsFirstSibling();
        CoolDownImage.SetActive(true);
        coolDownImageFloat = m_spezialSkillCooldown;
    }

    public void ActivateHeroButton()
    {
        if (cooldown)
        {
            return;
        }

        // The parent's name decides which hero slot is deselected; any other name deselects
        // nothing, but the cooldown still starts.
        if (transform.parent.name == "HeroSkillSet")
        {
            if (heroIngameManager.m_firstHero != null && heroIngameManager.m_firstHero.heroClass != null)
            {
                heroIngameManager.m_firstHero.heroClass.Deselect(heroIngameManager.m_heroFirst.gameObject);

            }
        }
        else if (transform.parent.name == "HeroSkillSetTwo")
        {
            if (heroIngameManager.m_secoundHero != null && heroIngameManager.m_secoundHero.heroClass != null)
            {

                heroIngameManager.m_secoundHero.heroClass.Deselect(heroIngameManager.m_heroSec.gameObject);
            }
        }
        CoolDownImage.transform.SetAsLastSibling();
        cooldown = true;
    }
    public void Init(HeroBase _hero)
    {
        m_myHero = _hero;
    }

    void Update()
    {
        // Both values move by the same scaled time, so the counter reaching the cooldown and the
        // fill draining happen together. Example: with a cooldown of 3, after 1.5 seconds the fill
        // is 1.5 / 3 = 0.5. Image clamps fillAmount to the range 0 to 1, so a slightly negative
        // ratio reads as exactly 0, which the check below relies on.
        if (m_spezialSkillCooldownCounter <= m_spezialSkillCooldown)
        {
            m_spezialSkillCooldownCounter += (Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame);
            coolDownImageFloat -= (Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame);
            CoolDownImage.GetComponent<Image>().fillAmount = (coolDownImageFloat) / m_spezialSkillCooldown;
        }
        if (cooldown)
        {
            // The cooldown flag is set only by ActivateHeroButton. Once the fill has drained, the
            // image is refilled and sent back behind its siblings, which ends that cooldown.
            if (CoolDownImage.GetComponent<Image>().fillAmount == 0)
            {
                coolDownImageFloat = m_spezialSkillCooldown;
                CoolDownImage.GetComponent<Image>().fillAmount = 1;
                CoolDownImage.transform.SetAsFirstSibling();
                cooldown = false;
            }
        }
    }

    public void EnableSkill()
    {
    }

    public void DisableSkill()
    {

        // This turns off the Button component of each active button found in Start; inactive ones
        // stay enabled.
        if (m_spezialSkillImages != null && m_spezialSkillImages.Length > 0)
        {
            foreach (var baceImage in m_spezialSkillImages)
            {
                if (baceImage.gameObject.activeSelf)
                {
                    baceImage.gameObject.GetComponent<Button>().enabled = false;
                }
            }
        }
    }

    public void SpezialSkill()
    {
        // After a trigger the counter resets to 0, so with a cooldown of 3 the button does nothing
        // until 3 seconds of scaled game time have passed.
        if (m_spezialSkillCooldownCounter >= m_spezialSkillCooldown && m_myHero.IsAlive)
        {
            m_myHero.TriggerSpecialSkill();
            m_spezialSkillCooldownCounter = 0;
            return;
        }
    }

}
