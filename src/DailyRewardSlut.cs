/*
 * Draws one slot of a daily reward row. SetDay resets the slot to its uncollected, normal-size
 * look and fills in the amount, icon and day label. SetAsToday, SetAsCollected and SetAsLastDay
 * then change parts of that look, so they are meant to be called after SetDay.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DailyRewardSlut : MonoBehaviour
{
        public TextMeshProUGUI labelAmount;
        public TextMeshProUGUI labelNumber;
        public Image icon;
        public Image background;
        public GameObject amountBanner;

        public Color textColorFutureDays;
        public Color textColorToday;
        public Color collectedColor;
        public Color uncollectedColor;
        public Color todayColor;
        public float todayScale = 1.1f;

        public void SetAsCollected()
        {
                // The icon, background and day label all take the collected colour, and the amount
                // banner is hidden.
                icon.color = collectedColor;
                background.color = collectedColor;
                labelNumber.color = collectedColor;
                amountBanner.SetActive(false);
        }

        public void SetAsToday()
        {
                labelNumber.color = textColorToday;
                background.color = todayColor;
                // Today's slot is enlarged by todayScale, 1.1 by default; SetDay sets the scale
                // back to one, so a slot reused on a later day does not stay enlarged.
                gameObject.transform.localScale = Vector3.one * todayScale;
                labelNumber.text = Loc.Get(224);
        }

        /// <summary>
        /// Changes only the label's colour and text, so the slot keeps its background and scale
        /// from SetDay.
        /// </summary>
        public void SetAsLastDay()
        {
                labelNumber.color = textColorToday;
                labelNumber.text = Loc.Get(224);
        }
        /// <summary>
        /// dayIndex is zero-based; the label shows dayIndex + 1, so slot 0 reads as day 1.
        /// The icon is loaded from Resources by path.
        /// </summary>
        public void SetDay(GameConfig.DailyReward reward, int dayIndex)
        {                
                gameObject.transform.localScale = Vector3.one;
                // The amount is shown with a trailing "x": an amount of 50 reads "50x".
                labelAmount.text = string.Format("{0}x", reward.amount);
                icon.sprite = Resources.Load<Sprite>(reward.rewardIcon);
                icon.color = uncollectedColor;
                amountBanner.SetActive(true);
                background.color = uncollectedColor;            
                labelNumber.color = textColorFutureDays;
                labelNumber.text = Loc.Get(222) + " " + (dayIndex+1).ToString();                
        }
}
