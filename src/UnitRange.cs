using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// Trigger volume that hands targets to its owning unit. One component is used per range type.
/// </summary>
public class UnitRange : MonoBehaviour {
    // The reason we don't want to handle the targetting in the unit scripts themselfes,
    // is because that would make the targetting script have to poll the existence and
    // activity of all defenders every cycle.
    // This way targetting activity will only start when a target is already found
    // Also it gives room to have multiple types of ranges, like fighting at distance and
    // having firing ports and fighting in melee with weapon range.
    public RangeType type;
    [CanBeNull]
    private UnitBase unit;
    /// <summary>
    /// Stays empty if the alliance is neither Defender nor Enemy, and then no tag ever matches.
    /// </summary>
    private string targetTag = "";
    public Alliance alliance;
    private string defenderTag = "defender";
    private string enemyTag = "enemy";
    
    void Start() {
        switch (alliance) {
            case Alliance.Defender:
                targetTag = enemyTag;
                break;
            case Alliance.Enemy:
                targetTag = defenderTag;
                break;
        }
    }

    private void OnTriggerStay(Collider coll) {
        // Does nothing until SetUnit has run, and stops once the owner has died.
        if (unit == null || !unit.IsAlive)
            return;
        if (coll.gameObject.CompareTag(targetTag)) {
            // The stay callback fires every physics step, so the owner is notified repeatedly for
            // the same target and has to tolerate repeats.
            if (type == RangeType.Ranged) {
                var newTarget = coll.GetComponent<UnitBase>();
                if (newTarget != null && newTarget.IsAlive) {
                    unit.OnNewTargetInShootingRange(newTarget);
                }
            }
            else if (type == RangeType.Melee) {
                var newTarget = coll.GetComponent<UnitBase>();
                // Defenders only attack when idle
                if (unit.GetComponent<Defender>() != null) {
                    if (unit.GetComponent<Defender>().state != UnitState.EngagedInMelee && newTarget != null &&
                        newTarget.IsAlive) {
                        unit.OnNewTargetInMeleeRange(newTarget);
                    }
                }
                else { // Units like enemies attack wether idle or moving
                    if (newTarget != null && newTarget.IsAlive) {
                        unit.OnNewTargetInMeleeRange(newTarget);
                    }
                }
            }
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject.CompareTag(targetTag)) {
            if (type == RangeType.Ranged) {
                UnitBase oldTarget = other.GetComponent<UnitBase>();
                if (oldTarget != null && oldTarget.IsAlive) {
                    // Only the current shooting target leaving the range clears it. Other targets
                    // leaving are ignored.
                    if (oldTarget == unit.shootingTarget) {
                        unit.OnTargetOutOfShootingRange(oldTarget);
                    }
                }
            }
            else if (type == RangeType.Melee) {
                UnitBase oldTarget = other.GetComponent<UnitBase>();
                // A target that has died is not reported as disengaged on exit.
                if (oldTarget != null && oldTarget.IsAlive) {
                    unit.OnUnitDisengaged(oldTarget);
                }
            }
        }
    }

    /// <summary>
    /// Sizes the collider from the stats, but only for ranged units. The melee radius is a third of
    /// the range, so a range of 9 gives a radius of 3. Non-ranged units keep the radius set on the
    /// prefab.
    /// </summary>
    public void SetUnit(UnitBase _unit) {
        unit = _unit;
        if (unit.stats.isRanged) {
            if (type == RangeType.Ranged) {
                GetComponent<SphereCollider>().radius = unit.stats.range;
            }
            else if (type == RangeType.Melee) {
                GetComponent<SphereCollider>().radius = unit.stats.range / 3f;
            }
        }
    }
    
}
