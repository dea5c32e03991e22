using UnityEngine;

/// <summary>
/// Gives each Defender entering this trigger its own pooled AOE buff.
/// </summary>
public class SkillEngage : SkillBase
{
    public GameObject AOEBuff;

    public float range;
    
    void OnTriggerEnter(Collider coll)
    {
        Defender defender = coll.GetComponent<Defender>();
        if (defender == null)
        {
            return;
        }
        
        GameObject buffObject = PoolingManager.spawn(AOEBuff, coll.transform.position, Quaternion.identity);

        AOEBuffBase aoeBuffBase = buffObject.GetComponent<AOEBuffBase>();
        aoeBuffBase.SetReady(this, defender, range);
        // A defender that enters again gets another buff object, since nothing here checks for one
        // already in place.
        aoeBuffBase.transform.parent = defender.transform; //setting parent so we do not need to update the buff location every frame
    }
}
