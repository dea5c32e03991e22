/*
 * Drives a companion star that, once SetReady hands it a hero, spins and paces back and forth
 * along a waypoint path. It also spawns pooled Beam attacks from the star's centre at whichever
 * target the hero is currently shooting or fighting in melee. The hero's effective damage is
 * scaled once, in SetReady, so later changes to the hero do not reach these beams.
 */
using UnityEngine;

public class Alari_Elemental : MonoBehaviour
{
    [SerializeField]
    private GameObject Attack;
    [SerializeField]
    private Transform StarCenter;
    private HeroBase Hero;

    [HideInInspector]
    public bool IsReady = false;

    [SerializeField]
    private float damageModifier = 0.1f;
    private Damage damage = new Damage();

    public GameObject StarElement;
    [SerializeField]
    private float speed;
    [SerializeField]
    private System.Collections.Generic.List<Transform> PathWaypoints;
    /// <summary>
    /// Index into PathWaypoints and the step added to it on each arrival; together they ping-pong,
    /// e.g. with three waypoints the star visits 0, 1, 2, 1, 0, 1 and so on.
    /// </summary>
    private int currentWP = 0;

    int direction = 1;

    // Update is called once per frame
    void Update()
    {
        // Nothing runs until SetReady has set Hero, since every branch below reads it.
        if (IsReady)
        {
            if (Hero.shootingTarget != null && Hero.readyToShoot && Hero.state == UnitState.Shooting)
            {
                GameObject attack = PoolingManager.spawn(Attack, StarCenter.position, new Quaternion());
                attack.GetComponent<Beam>().SetReady(Hero.shootingTarget, damage, StarCenter.gameObject);
            }
            else if (Hero.meleeTarget != null && Hero.readyToHitMelee && Hero.state == UnitState.EngagedInMelee)
            {
                GameObject attack = PoolingManager.spawn(Attack, StarCenter.position, new Quaternion());
                attack.GetComponent<Beam>().SetReady(Hero.meleeTarget, damage, StarCenter.gameObject);
            }

            StarElement.transform.position = Vector3.MoveTowards(StarElement.transform.position, PathWaypoints[currentWP].position, Time.deltaTime * TimeManager.instance.GetSet_GlobalScaleTime * speed);
            // Spins 90 degrees per second of globally scaled time.
            StarElement.transform.Rotate(0, 0, (Time.deltaTime * TimeManager.instance.GetSet_GlobalScaleTime * 90));
            checkIfReachedWaypoint();
        }

    }

    private void checkIfReachedWaypoint()
    {

        if (object.Equals(StarElement.transform.position, PathWaypoints[currentWP].position))
        {
            if (currentWP == PathWaypoints.Count - 1)
            {
                direction = -1;
            }
            else if (currentWP == 0)
            {
                direction = 1;
            }

            currentWP += direction;

        }
    }

    public void SetReady(HeroBase hero)
    {

        IsReady = true;
        Hero = hero;
        StarElement.SetActive(true);
        // The cast truncates: a damageHigh of 57 with the 0.1 modifier gives 5.7, stored as 5.
        damage.damageHigh = (int)(Hero.effectiveDamage.damageHigh * damageModifier);
        damage.damageLow = (int)(Hero.effectiveDamage.damageLow * damageModifier);
    }
}
