/*
 * Scrolls a material's texture by adding direction times speed to its offset each frame, counted
 * per second when useDeltaTime is set and per frame otherwise.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour
{
    public string textureNameInShader = "_Diffuse";
    public Material material;
    public Vector2 direction;
    public float speed;
    public bool useDeltaTime;
    private Vector2 offset = Vector2.zero;

    /// <summary>
    /// Resets the offset on quit so the material asset doesn't keep the scrolled value.
    /// </summary>
    void OnApplicationQuit()
    {
        material.SetTextureOffset(textureNameInShader, Vector2.zero);
    }

    void Update()
    {
        if (useDeltaTime)
            offset += direction * speed * Time.deltaTime;
        else
            offset += direction * speed;

        material.SetTextureOffset(textureNameInShader, offset);

        // Once either component passes 32000, the offset restarts at zero, which keeps the float
        // values small.
        if (offset.x > 32000 || offset.y > 32000)
        {
            offset = Vector2.zero;
        }
    }
}
