using UnityEngine;

namespace GlobalFunctions.Units
{
    public static class UnitFunctions
    {
        /// <summary>
        /// One frame's step from from toward to, speed per second scaled by timeModifier; never
        /// overshoots.
        /// </summary>
        public static Vector3 MoveUnit(Vector3 from, Vector3 to, float speed, float timeModifier)
        {
            return Vector3.MoveTowards(from, to, speed * Time.deltaTime * timeModifier);
        }

        /// <summary>
        /// Rotation facing from from toward to on the ground plane (height difference ignored).
        /// </summary>
        public static Quaternion RotateUnit(Vector3 from, Vector3 to)
        {
            Vector3 direction = to - from;
            direction.y = 0f;
            return Quaternion.LookRotation(direction);
        }

        /// <summary>
        /// Layer mask of the units that an attack of this alliance hits: enemies for defenders,
        /// heroes and defenders for enemies.
        /// </summary>
        public static int GetAllianceLayer(Alliance alliance)
        {
            switch (alliance)
            {
                case Alliance.Defender:
                    return GlobalConstants.enemyLayerMask;
                case Alliance.Enemy:
                    return GlobalConstants.HeroAndDefenderLayerMask;
                default:
                    return 0;
            }
        }
    }
}
