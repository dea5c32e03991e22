/*
 * Serializable data pairing a tower settings list with a starting credit.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Difficult {
    public List<TowerAllowedSetting> m_towerSettings;
    public int startingCredit;

    /// <summary>
    /// Leaves the list null and the credit zero until assigned.
    /// </summary>
    public Difficult() {
    }
}
