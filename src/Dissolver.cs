/*
 * Dissolves one obstacle. It disables all colliders, swaps every material on enabled mesh
 * renderers to the dissolve shader with the given textures and line settings, and tweens
 * _SliceAmount from 0 to 1.2 on all of them. When the tween completes it destroys the obstacle and
 * this dissolver object, so each instance serves a single obstacle.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Dissolver : MonoBehaviour
{
    private GameObject obstacle;
    /// <summary>
    /// Filled in Dissolve so that each tween update can set every material at once.
    /// </summary>
    private List<Material> obstacleMats = new List<Material>();

    public void Dissolve(GameObject obstacleToDissolve, Shader dissolveShader, Texture dissolveTexture, Texture lineTexture, float dissolveDuration, LeanTweenType dissolveEase, float lineWidth, float lineTiling)
    {
        obstacle = obstacleToDissolve;

        obstacleMats = new List<Material>();

        MeshRenderer[] renderers = obstacle.GetComponentsInChildren<MeshRenderer>();
        Collider[] colliders = obstacle.GetComponentsInChildren<Collider>();
        // Colliders go off before the visual fade.
        foreach (Collider col in colliders)
            col.enabled = false;

        for (int i=0; i<renderers.Length; i++)
        {
            // Disabled renderers are skipped and keep their materials.
            if (renderers[i].enabled)
            {
                // Renderer.materials gives per-renderer instances, so the shader swap doesn't
                // change the shared material assets.
                for (int j=0; j<renderers[i].materials.Length; j++)
                {
                    obstacleMats.Add(renderers[i].materials[j]);
                    renderers[i].materials[j].shader = dissolveShader;
                    renderers[i].materials[j].SetFloat("_SliceAmount", 0);
                    renderers[i].materials[j].SetTexture("_SliceGuide", dissolveTexture);
                    renderers[i].materials[j].SetTexture("_LineTex", lineTexture);
                    renderers[i].materials[j].SetFloat("_LineWidth", lineWidth);
                    renderers[i].materials[j].SetFloat("_Tiling2", lineTiling);
                }
            }
        }

        // The tween is tied to this object and runs TweenDissolve on every update.
        LeanTween.value(gameObject, TweenDissolve, 0f, 1.2f, dissolveDuration).setEase(dissolveEase).setOnComplete(CompleteDissolve);
    }

    private void TweenDissolve(float val)
    {
        for (int i = 0; i < obstacleMats.Count; i++)
        {
            obstacleMats[i].SetFloat("_SliceAmount", val);
        }
    }

    private void CompleteDissolve()
    {
        Destroy(obstacle);
        Destroy(gameObject);
    }
}
