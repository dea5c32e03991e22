/*
 * Enemy AI that attacks at range by firing Beam projectiles from every configured source at once,
 * after turning its model toward the target and sometimes playing a shot sound. Only the first
 * source's beam carries the unit's effective damage; every other source's beam gets a freshly
 * constructed Damage.
 */
using UnityEngine;

public class Angelus_AI : EnemyAI
{
    [Header("Aneglus Specific")]
    [SerializeField]
    private GameObject[] BeamSources;

    private int Currentbeam = 0;

    public override void AttackShoot()
    {
        // A missing or dead target starts a new search; a live target that is not ready to shoot
        // just waits.
        if (shootingTarget != null && shootingTarget.IsAlive == true) {
            if (readyToShoot)
            {
                if (attackShootingCallback != null)
                    attackShootingCallback();

                FireBeam();

                readyToShoot = false;
            }
        }
        else
        {
            CheckForShootingTargets();
        }
    }

    private void FireBeam()
    {
        if (shootingTarget != null)
        {
            Quaternion rot = Quaternion.LookRotation(shootingTarget.transform.position - transform.position);
            rot.x = 0;
            rot.z = 0;
            modelObject.transform.rotation = rot;

            // Random.Range with int arguments excludes the upper bound, so this picks 1, 2 or 3
            // and plays the sound on one shot in three.
            if (attackSoundShoot != null && Random.Range(1, 4) == 2)
            {
                GameObject go = PoolingManager.spawn(audioPrefab, Vector3.zero, new Quaternion());
                AudioSource audiosource = go.GetComponent<AudioSource>();
                audiosource.PlayOneShot(attackSoundShoot);
                audiosource.pitch = Random.Range(1, 4);

                PoolingManager.despawnAfterDelay(go, attackSoundShoot.length);
            }

            if (BeamSources.Length != 0)
            {
                PoolingManager.spawn(bulletObject, BeamSources[0].transform.position, BeamSources[0].transform.rotation).GetComponent<Beam>().SetReady(shootingTarget, effectiveDamage, this.gameObject);

                for (int i = 1; i < BeamSources.Length; i++)
                {
                    PoolingManager.spawn(bulletObject, BeamSources[i].transform.position, BeamSources[i].transform.rotation).GetComponent<Beam>().SetReady(shootingTarget, new Damage(), this.gameObject);
                }
            }
        }
    }
}
