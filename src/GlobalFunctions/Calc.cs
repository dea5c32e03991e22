using UnityEngine;

namespace GlobalFunctions
{
    /// <summary>
    /// Prices from the tower templates, energy checks and spending against the level's energy
    /// (GameController.energy), curves and closest-unit searches.
    /// </summary>
    public static class Calc
    {
        /// <summary>
        /// Share of the money put into a tower that selling it gives back.
        /// </summary>
        public const float sellRate = 0.6f;

        /// <summary>
        /// Price of the next level of a tower at level lvl (levels start at 1): lvl 1 gives the
        /// level 2 price, lvl 2 the level 3 price, lvl 3 the price of branch lvl4Type.
        /// </summary>
        public static int GetTowerPrice(TowerType type, int lvl, Lvl4Type lvl4Type)
        {
            TowerTemplate template = TemplateHolder.instance.towerTemplateDict[type];
            switch (lvl)
            {
                case 1:
                    return template.level2Stats.price;
                case 2:
                    return template.level3Stats.price;
                default:
                    return lvl4Type == Lvl4Type.B ? template.lvl4StatsB.price : template.lvl4StatsA.price;
            }
        }

        public static int GetSellPrice(int towerValue)
        {
            return Mathf.RoundToInt(towerValue * sellRate);
        }

        public static bool EnoughMoneyToBuy(TowerType type)
        {
            return EnoughMoney(TemplateHolder.instance.towerTemplateDict[type].level1Stats.price);
        }

        public static bool EnoughMoneyToUpgrade(TowerType type, int lvl)
        {
            return EnoughMoney(GetTowerPrice(type, lvl, Lvl4Type.None));
        }

        public static bool EnoughMoneyToUpgradeLvl4(TowerType type, Lvl4Type lvl4Type)
        {
            return EnoughMoney(GetTowerPrice(type, 3, lvl4Type));
        }

        public static bool TryToBuyTower(TowerType type)
        {
            return TrySpend(TemplateHolder.instance.towerTemplateDict[type].level1Stats.price);
        }

        /// <summary>
        /// A price of 0 always succeeds.
        /// </summary>
        public static bool TryUnlockTower(int price)
        {
            return TrySpend(price);
        }

        private static bool EnoughMoney(int price)
        {
            return GameController.instance.energy >= price;
        }

        /// <summary>
        /// Takes the price from the level's energy when there is enough; otherwise nothing changes.
        /// </summary>
        private static bool TrySpend(int price)
        {
            if (!EnoughMoney(price))
                return false;

            GameController.instance.energy -= price;
            GameController.instance.UpdateEnergyText();
            return true;
        }

        /// <summary>
        /// Ground position moves straight from start to target by distanceTravelled; the height is
        /// the quadratic Bezier of start height, peakHeight and target height.
        /// </summary>
        public static Vector3 CalculateCurve(CurveInformation curve)
        {
            float t = curve.totalDistance > 0f ? curve.distanceTravelled / curve.totalDistance : 1f;
            float height = curve.startPosition.y * (1 - t) * (1 - t) + 2 * t * (1 - t) * curve.peakHeight + curve.targetPosition.y * t * t;
            Vector3 ground = Vector3.MoveTowards(curve.startPosition, curve.targetPosition, curve.distanceTravelled);
            return new Vector3(ground.x, height, ground.z);
        }

        /// <summary>
        /// Closest living enemy within range of obj, other than obj itself; null if none.
        /// </summary>
        public static EnemyAI GetClosestEnemy(GameObject obj, float range)
        {
            EnemyAI closest = null;
            float closestDistance = range;
            Vector3 position = obj.transform.position;
            foreach (EnemyAI enemy in Waves.instance.currentAliveEnemies)
            {
                if (enemy == null || !enemy.IsAlive || enemy.gameObject == obj)
                    continue;

                float distance = Vector3.Distance(enemy.transform.position, position);
                if (distance <= closestDistance)
                {
                    closest = enemy;
                    closestDistance = distance;
                }
            }
            return closest;
        }

        /// <summary>
        /// Closest living defender or hero whose collider lies within range of obj; null if none.
        /// </summary>
        public static Defender GetClosestDefender(GameObject obj, float range)
        {
            Defender closest = null;
            float closestDistance = Mathf.Infinity;
            Vector3 position = obj.transform.position;
            Collider[] hitColliders = Physics.OverlapSphere(position, range, GlobalConstants.HeroAndDefenderLayerMask);
            for (int i = 0; i < hitColliders.Length; i++)
            {
                Defender defender = hitColliders[i].GetComponent<Defender>();
                if (defender == null || !defender.IsAlive)
                    continue;

                float distance = Vector3.Distance(defender.transform.position, position);
                if (distance < closestDistance)
                {
                    closest = defender;
                    closestDistance = distance;
                }
            }
            return closest;
        }
    }
}
