/*
 * Base for consumable item actions with a start, execute and cancel lifecycle. Start ignores the
 * call while an earlier use is still pending or before the cooldown ends. The cooldown is measured
 * in real time, unaffected by time scale. Otherwise Start sets the pending flag and calls OnStart.
 * A subclass calls OnExecute when the effect happens, which removes one item from the inventory,
 * fires onExecute and starts any cooldown. Cancel clears the pending flag and fires
 * onExecutionCanceled.
 */
using UnityEngine;

public abstract class ItemBehaviour
{
    protected HashedIdentifier itemId;
    protected bool isAwaitingExecution;

    /// <summary>
    /// Empty default handlers let the events be invoked without null checks.
    /// </summary>
    public ExecuteEvent onExecute = () => { };
    public ExecutionCanceledEvent onExecutionCanceled = () => { };
    public CooldownStartEvent onCooldownStart = ( cooldownDuration ) => { };

    private float cooldownEndTime;
    /// <summary>
    /// With the default of zero, no cooldown is started.
    /// </summary>
    protected virtual float ItemBehaviourCooldownDuration => 0;

    protected ItemBehaviour(HashedIdentifier itemId)
    {
        this.itemId = itemId;
    }

    public void Start()
    {
        if (isAwaitingExecution)
            return;

        if (Time.realtimeSinceStartup < cooldownEndTime)
            return;

        isAwaitingExecution = true;

        OnStart();
    }

    public void Cancel()
    {
        isAwaitingExecution = false;

        OnCancel();

        onExecutionCanceled();
    }

    protected abstract void OnStart();
    protected virtual void OnCancel() { }

    protected void OnExecute()
    {
        isAwaitingExecution = false;
        GameGlobals.PlayerProfile.uniqueGameData.inventory.RemoveItem(this.itemId, 1);

        onExecute();

        float cooldownDuration = ItemBehaviourCooldownDuration;
        if (cooldownDuration > 0)
        {
            onCooldownStart(cooldownDuration);
            // Example: a 10 second cooldown executed at real time 42 blocks Start until 52.
            cooldownEndTime = Time.realtimeSinceStartup + cooldownDuration;
        }
    }

    public delegate void ExecuteEvent();
    public delegate void ExecutionCanceledEvent();
    public delegate void CooldownStartEvent(float cooldownDuration);
}
