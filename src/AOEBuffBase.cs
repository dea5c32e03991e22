/*
 * Base for an area buff placed on a target. SetReady records the source, the target and a radius,
 * and each frame Update asks CheckIfValid and despawns the object through PoolingManager once it
 * fails. Disabling the object calls the three RemoveBuff hooks, which are empty here, so
 * subclasses undo their own effects there. The AddBuff hooks are not called by this class;
 * subclasses call them.
 */
using UnityEngine;

public class AOEBuffBase : MonoBehaviour {

    protected MonoBehaviour source;
    protected MonoBehaviour target;
    float AOERadius;

    #region unity methods
    public virtual void Start()
    {
    }

    void OnDisable()
    {
        RemoveBuffFromTower();
        RemoveBuffFromDefender();
        RemoveBuffFromEnemy();
    }
    public virtual void Update()
    {
        if (!CheckIfValid())
            PoolingManager.despawn(this.gameObject);
    }
    #endregion

    #region modification methods
    public virtual bool CheckIfValid()
    {
        if (source == null)
        { return false; }
        // This fails once this object is more than AOERadius from the source; a distance exactly
        // equal to the radius still passes. The radius stays 0 until SetReady runs.
        if (Vector3.Distance(this.gameObject.transform.position, source.transform.position) > AOERadius)
        { return false; }

        return true;
    }
    public virtual void SetReady(MonoBehaviour _source, MonoBehaviour _target, float _AOERadius)
    {
        source = _source;
        target = _target;
        AOERadius = _AOERadius;
    }
    #endregion

    #region changing enemy stats

    protected virtual void AddBuffToTower()
    { }
    protected virtual void AddBuffToDefender()
    { }
    protected virtual void AddBuffToEnemy()
    { }

    protected virtual void RemoveBuffFromTower()
    { }
    protected virtual void RemoveBuffFromDefender()
    { }
    protected virtual void RemoveBuffFromEnemy()
    { }
    #endregion

}
