/*
 * While enabled, ping-pongs the pin's scale between one and scaleTarget, restarting from scale one
 * on every enable and cancelling on disable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PinSelectionAnimation : MonoBehaviour
{
	public LeanTweenType easeType;
	public float         scaleDuration;
	public float         scaleTarget;

	private LTDescr scaleTween;

	private void OnDisable()
	{
		if (scaleTween != null)
		{
			scaleTween.cancel();
		}
	}

	private void OnEnable()
	{
		transform.localScale = Vector3.one;
		
		scaleTween = LeanTween
			.scale(gameObject, scaleTarget * Vector3.one, scaleDuration)
			.setLoopPingPong()
		;
	}
}
