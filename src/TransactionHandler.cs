/*
 * Base class for shop item behaviours. Setup shows the localized name and sprite on the panel and
 * stores the panel in item, which subclasses' Buy methods then use. Subclasses that override Setup
 * call this one first, so item is set before they read it.
 */
using UnityEngine;

public abstract class TransactionHandler : MonoBehaviour
{
    #region Inspector properties/serialized fields
    public Sprite itemSprite;
    #endregion

    #region Public properties
    #endregion

    #region Private properties
    protected PanelShopItem item;
    #endregion

    #region Unity events
    #endregion

    #region Private Methods
    #endregion

    #region Public Methods
    public abstract void Buy();
    public virtual void Setup (PanelShopItem aItem)
	{
        // The display name is used as a localization key.
        aItem.labelItemName.text = Loc.Get(aItem.configInfo.itemDisplayName);
        aItem.imageItem.sprite = itemSprite;
        // item is assigned last, and in this method only aItem is read.
        item = aItem;
	}

    #endregion

    #region Coroutines
    #endregion
}
