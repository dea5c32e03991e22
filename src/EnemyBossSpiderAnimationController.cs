/*
 * Only holds a public reference to a spider boss; it has no behaviour of its own.
 */
using UnityEngine;

public class EnemyBossSpiderAnimationController : MonoBehaviour
{
    public EnemyBossSpider spider;
}
