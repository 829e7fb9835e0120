using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PinSelectionAnimation : MonoBehaviour
{
	public LeanTweenType easeType;
	public float         scaleDuration;
	public float         scaleTarget;

	private LTDescr tw;

	private void OnDisable()
	{
		if (tw != null)
		{
			tw.cancel();
		}
	}

	private void OnEnable()
	{
		transform.localScale = Vector3.one;
		
		tw = LeanTween
			.scale(gameObject, scaleTarget * Vector3.one, scaleDuration)
			.setLoopPingPong()
		;
	}
}
