/*
 * Applies one set of bend settings to every listed material through the _BendAmount, _BendOrigin
 * and _BendFalloff shader properties. Flatten writes zeros to the same properties.
 */
using UnityEngine;

public class WorldBender : MonoBehaviour {

	[Header("Bending info")]
	public Vector3 BendAmount;
	public Vector3 BendOrigin;
	public float BendFalloff = 185f;
	[Space(20f)]
	public Material[] mats;

	public void Bend(){
		for (int i = 0; i < mats.Length; i++) {
			// The Vector3 fields are converted to Vector4 with w set to 0.
			mats[i].SetVector("_BendAmount", BendAmount);
			mats[i].SetVector("_BendOrigin", BendOrigin);
			mats[i].SetFloat("_BendFalloff", BendFalloff);
		}
	}
	public void Flatten(){
		for (int i = 0; i < mats.Length; i++) {
			// Flatten also sets the falloff to 0. How that looks on screen depends on the shader.
			mats[i].SetVector("_BendAmount", Vector4.zero);
			mats[i].SetVector("_BendOrigin", Vector4.zero);
			mats[i].SetFloat("_BendFalloff", 0f);
		}
	}
}
