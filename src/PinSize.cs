/*
 * Each frame, shrinks the object once its distance to the main camera passes OffsetFromCamera,
 * using scale 1 − (distance − offset) × Ymodifier clamped to 0–1; e.g. offset 250, modifier 0.01
 * and distance 300 give 0.5.
 */
using UnityEngine;

public class PinSize : MonoBehaviour
{
	public float OffsetFromCamera = 250.0f;

	public float Ymodifier = 1.0f;

	public float test;

	private Vector3 pos = Vector3.zero;

	private float distanceToCam;

	private Transform tr;

	private void Start() 
	{
		this.tr = this.transform;
	}

	private void Update()
	{
		distanceToCam = Vector3.Distance( tr.position , Camera.main.transform.position );
		test = (distanceToCam - OffsetFromCamera) * Ymodifier;
		if (distanceToCam > OffsetFromCamera)
		{
			this.transform.localScale =  Vector3.one * Mathf.Clamp(1f-test, 0f, 1f);
		}
		else
		{
			this.transform.localScale = Vector3.one;
		}
		
		this.pos.y = ((distanceToCam - OffsetFromCamera) * Ymodifier); 
	}
}
