using UnityEngine;

public class SkillToughenUp : SkillBase
{
    public GameObject AOEBuff;

    public float range;
    /// <summary>
    /// Each Defender entering this trigger gets its own pooled AOE buff.
    /// </summary>
    private void OnTriggerEnter(Collider coll)
    {
        Defender defender = coll.GetComponent<Defender>();
        if (defender == null)
        {
            return;
        }

        GameObject buffObject = PoolingManager.spawn(AOEBuff, coll.transform.position, Quaternion.identity);

        AOEBuffBase aoeBuffBase = buffObject.GetComponent<AOEBuffBase>();
        aoeBuffBase.SetReady(this, defender, range);
        // Parenting to the collider makes the buff move with it.
        aoeBuffBase.transform.parent = coll.transform; //setting parent so we do not need to update the buff location every frame
    }
}
