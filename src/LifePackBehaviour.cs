/*
 * Item that adds the configured lives at once and refreshes the lives display. OnStart calls
 * OnExecute itself, so the item is consumed within the same Start call.
 */
using System;

public sealed class LifePackBehaviour : ItemBehaviour
{
    private readonly ItemSettings.LifePackSettings lifePackSettings;

    public LifePackBehaviour(ItemSettings.LifePackSettings lifePackSettings) : base(lifePackSettings.ItemId)
    {
        this.lifePackSettings = lifePackSettings;
    }

    protected override void OnStart()
    {
        GameController gameController = GameGlobals.levelSession.GameController;
        gameController.life += Convert.ToInt32( this.lifePackSettings.Lives );
        gameController.UpdateLivesText();
            
        this.OnExecute();
    }
}
