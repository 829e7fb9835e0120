// Stand-in for iTweenPath (iTween visual path editor add-on): a named list of path nodes placed in a scene.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    /// <summary>The nodes of the loaded, active path with this name (not case sensitive), or null.</summary>
    public static Vector3[] GetPath(string requestedName)
    {
        foreach (iTweenPath p in FindObjectsOfType<iTweenPath>())
            if (string.Equals(p.pathName, requestedName, StringComparison.OrdinalIgnoreCase)) return p.nodes.ToArray();
        Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
        return null;
    }
}
