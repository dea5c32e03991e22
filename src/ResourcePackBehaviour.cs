/*
 * Item that adds the configured energy amount at once and refreshes the energy display. OnStart
 * calls OnExecute itself, so the item is consumed within the same Start call.
 */
using System;

public sealed class ResourcePackBehaviour : ItemBehaviour
{
    private readonly ItemSettings.ResourcePackSettings resourcePackSettings;

    public ResourcePackBehaviour(ItemSettings.ResourcePackSettings resourcePackSettings) : base(resourcePackSettings.ItemId)
    {
        this.resourcePackSettings = resourcePackSettings;
    }

    protected override void OnStart()
    {
        GameController gameController = GameGlobals.levelSession.GameController;
        gameController.energy += Convert.ToInt32(this.resourcePackSettings.Amount);
        gameController.UpdateEnergyText();
            
        this.OnExecute();
    }
}
