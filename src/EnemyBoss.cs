/*
 * A base for bosses that act at chosen waypoints. ReachedWaypoint finds the BossSpecialPoint with
 * that number and calls DoAction1 or DoAction2, which subclasses override; unlisted points do
 * nothing.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Assertions;

public class EnemyBoss : EnemyAI
{
    public List<BossSpecialPoint> specialActionPoints;

    public void ReachedWaypoint(int pointNr)
    {
        // Find returns the first match, so a duplicate pointNr never triggers its later entries.
        BossSpecialPoint point = specialActionPoints.Find(x => x.pointNr == pointNr);
        if(point == null)
            return;

        switch(point.action)
        {
            case BossAction.One:
                DoAction1();
                break;
            case BossAction.Two:
                DoAction2();
                break;
        }
    }

    public virtual void DoAction1()
    {
    }

    public virtual void DoAction2()
    {
    }
}

[Serializable]
public class BossSpecialPoint
{
    public int pointNr;
    public BossAction action;
}
