/*
 * Deals splash damage to enemies in the parent tower's range, other than its current target, that
 * lie within damageAngle degrees of this object's forward direction.
 */
using UnityEngine;

public class MassacreConeDetection : MonoBehaviour {

   
	private TowerTargetting targeting;

	// Use this for initialization
	void Start () {
		targeting = GetComponentInParent<TowerTargetting>();
	}

	public void GetAngleAndDealSplash(Damage damage, float damageAngle)
	{
		if (targeting.enemiesInRange.Count > 1)
		{
			for (int i = 0; i < targeting.enemiesInRange.Count; i++)
			{
                if(targeting.enemiesInRange[i] != targeting.target)
				{
					
					// Vector3.Angle gives 0 to 180 degrees to either side, so damageAngle is the
					// half-angle of the cone.
					float angle = Vector3.Angle(targeting.enemiesInRange[i].transform.position - transform.position, transform.forward);
                    if (angle < damageAngle)
                    {
                        targeting.enemiesInRange[i].GetComponent<EnemyAI>().TakeHitAndCheckIfKilled(Random.Range(damage.damageLow, damage.damageHigh), null);
                    }
				}
			}
		}
	}

}
