/*
 * Warms up the assigned shader variants once, after a real-time 0.2-second wait from Start.
 */
using System.Collections;
using UnityEngine;

public class PreloadShaders : MonoBehaviour
{
	public ShaderVariantCollection shaders;

	void Start()
	{
		StartCoroutine(PreloadShadersCoroutine());
	}

	IEnumerator PreloadShadersCoroutine()
	{
		yield return new WaitForSecondsRealtime(0.2f);
		shaders.WarmUp();
	}

	void Update()
	{
	}
}
