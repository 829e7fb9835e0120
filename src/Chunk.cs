using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Meshes listed here are not used by any shown method; ReplaceMeshes does nothing.
/// </summary>
public class Chunk : MonoBehaviour
{
    public List<Mesh> chunkMeshes;

    public void ReplaceMeshes()
    {

    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
