/*
 * Keeps a shared coin scale that a LeanTween value tween drives, and switches a double-coin mode
 * on or off. SetDoubleBugz tweens the scale up or down, flags the direction for one frame through
 * a coroutine, and fires the start or end callback. Other code reads coinScale, coinScaleDirection
 * and isScalingCoins.
 */
using UnityEngine;
using System;
using System.Collections;

public class CoinManager : SingletonMono<CoinManager>
{
	public float coinScale = 1f;
	public float coinScaleDuration = 1f;
	public int coinScaleDirection = 0;

	public bool isScalingCoins = false;
	public bool doubleBugz;

	/// <summary>
	/// Both callbacks start as empty lambdas, so they can be invoked with no subscribers.
	/// </summary>
	public Action endDoubleCoins = () => {};
	public Action startDoubleCoins = () => {};

	public void ScaleCoins(float start,float end,float duration,LeanTweenType ease)
	{
		// Set before the tween starts and cleared only by the tween's completion callback.
		isScalingCoins = true;
		LeanTween.value(gameObject,ScaleCoinsTween,start,end,duration).setEase(ease).setOnComplete( ()=> { isScalingCoins = false; } );
	}

	void ScaleCoinsTween(float val)
	{
		coinScale = val;
	}

	public void SetDoubleBugz(bool aValue)
	{
		doubleBugz = aValue;

		// On enable the start callback fires after the scale-up begins. On disable the end
		// callback fires before the scale-down starts.
		if (aValue == true) {
			ScaleCoins (0f, 1f, coinScaleDuration, LeanTweenType.easeOutBack);
			StartCoroutine (SetCoinScaleDirection (1));
			startDoubleCoins ();
		} else {
			endDoubleCoins ();
			ScaleCoins (1f, 0f, coinScaleDuration, LeanTweenType.easeOutBack);
			StartCoroutine (SetCoinScaleDirection (-1));
		}
	}

	IEnumerator SetCoinScaleDirection(int direction)
	{
		coinScaleDirection = direction;
		// coinScaleDirection holds 1 or -1 until the end of the current frame, then drops back to
		// 0.
		yield return new WaitForEndOfFrame ();
		coinScaleDirection = 0;
	}

	protected override void OnCreation ()
	{
	}
}
