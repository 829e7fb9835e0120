/*
 * For each obstacle passed to Dissolve, spawns a Dissolver from dissolverTemplate under this
 * object and hands it the shared shader, textures and timing. At Start it picks the line texture
 * and tiling from the controller's current character: CatNoir and Adrien share one set, RenaRouge
 * and Alya another, and any other character uses the Ladybug set.
 */
using UnityEngine;

public class DissolverManager : SingletonMono<DissolverManager>
{
    private Controller controller;

    public Shader dissolveShader;
    public Texture dissolveTexture;
    public float dissolveDuration = 1f;
    public Texture lineTexture;
    public Texture lineTextureLadybug;
    public Texture lineTextureCatnoir;
    public Texture lineTextureRenaRouge;
    public LeanTweenType dissolveEase;
    private float lineTiling;
    public float lineTilingLadyBug = 22f;
    public float lineTilingCatnoir = .17f;
    public float lineTilingRenaRouge = .17f;
    public GameObject dissolverTemplate;
    [Range(0, 0.2f)]public float lineWidth;

    public void Dissolve(GameObject obstacle)
    {
		// A null obstacle spawns nothing.
		if (obstacle == null)
			return;

        GameObject spawnedDissolver = Instantiate(dissolverTemplate, transform);
        // Uses lineTexture and lineTiling as Start set them; a call before Start gets the
        // inspector lineTexture and a tiling of 0.
        spawnedDissolver.GetComponent<Dissolver>().Dissolve(obstacle, dissolveShader, dissolveTexture, lineTexture, dissolveDuration, dissolveEase, lineWidth, lineTiling);
    }

    protected override void OnCreation()
    {
    }

    void Start()
    {
        controller = FindObjectOfType<Controller>();
        // Ladybug values are the default and are replaced only by the cases below.
        lineTexture = lineTextureLadybug;
        lineTiling = lineTilingLadyBug;
        switch (controller.currentCharacter)
        {
            case MissionHandler.Characters.CatNoir:
            case MissionHandler.Characters.Adrien:
                lineTexture = lineTextureCatnoir;
                lineTiling = lineTilingCatnoir;
                break;

            case MissionHandler.Characters.RenaRouge:
            case MissionHandler.Characters.Alya:
                lineTexture = lineTextureRenaRouge;
                lineTiling = lineTilingRenaRouge;
                break;
        }
    }
}
