/*
 * After a successful real-money purchase, grants stickerCount distinct random stickers. The count
 * comes from the public serialized field, not from the item info. SetupIAP fills the description
 * by formatting the localized item description with that count.
 */
using System;
using System.Collections.Generic;
using TabTale;

public class BuyStickersForRealMoney : BuyStuffForRealMoney
{
    #region Inspector properties/serialized fields
    #endregion

    #region Public properties
    public int stickerCount;
    #endregion

    #region Private properties
    #endregion

    #region Unity events
    #endregion

    #region Private Methods
    #endregion

    #region Public Methods

    protected override void FinishTransactionSuccessfully(PurchaseDetails pDet)
    {
        //give random sticker set to player
        List<string> added = new List<string>();
        // Each pass grants one sticker with the source tag "IAP". Saving is left to the base class
        // after this method returns.
        for (int i = 0; i < stickerCount; i++)
        {
            string sticker;
            // Redraws until a sticker not yet granted in this purchase comes up. The loop ends
            // only once a new one is drawn.
            do
            {
                sticker = ChestRewardMenu.GetRandomSticker();
            } while (added.Contains(sticker));

            added.Add(sticker);
            SaveManager.Data.stickerData.AddSticker(sticker, 1,"IAP");
        }
    }

    protected override void SetupIAP()
    {
        item.labelDescription.text = string.Format(Loc.Get(item.configInfo.itemDescription), stickerCount);
    }

	#endregion

	#region Coroutines

	#endregion
}
