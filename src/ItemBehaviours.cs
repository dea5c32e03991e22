/*
 * Registry that builds one behaviour per enabled item type (resource pack, life pack, big bomb and
 * time stop), keyed by item id. Disabled items get no entry. Assignment through the indexer means
 * a repeated id keeps the later behaviour.
 */
using System.Collections.Generic;

public sealed class ItemBehaviours
{
    private readonly Dictionary<HashedIdentifier, ItemBehaviour> itemBehaviours =
        new Dictionary<HashedIdentifier, ItemBehaviour>(4);

    public ItemBehaviours()
    {
        ItemSettings.ResourcePackSettings resourcePackSettings = ItemSettings.ResourcePack;
        if (resourcePackSettings.Enabled)
        {
            this.itemBehaviours[resourcePackSettings.ItemId] = new ResourcePackBehaviour(resourcePackSettings);
        }

        ItemSettings.LifePackSettings lifePackSettings = ItemSettings.LifePack;
        if (lifePackSettings.Enabled)
        {
            this.itemBehaviours[lifePackSettings.ItemId] = new LifePackBehaviour(lifePackSettings);
        }

        ItemSettings.BigBombSettings bigBombSettings = ItemSettings.BigBomb;
        if (bigBombSettings.Enabled)
        {
            this.itemBehaviours[bigBombSettings.ItemId] = new BigBombBehaviour(bigBombSettings);
        }

        ItemSettings.TimeStopSettings timeStopSettings = ItemSettings.TimeStop;
        if (timeStopSettings.Enabled)
        {
            this.itemBehaviours[timeStopSettings.ItemId] = new TimeStopBehaviour( timeStopSettings );
        }
    }

    public ItemBehaviour GetItemBehaviour(HashedIdentifier itemId)
    {
        // When the id is missing, TryGetValue leaves item as null, so unknown or disabled items
        // return null.
        this.itemBehaviours.TryGetValue(itemId, out ItemBehaviour item);

        return item;
    }
}
