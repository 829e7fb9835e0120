/*
 * Gathers small, independent extension methods for lists, vectors, transforms, GameObjects and
 * text labels; the only shared state is the random generator used by Shuffle.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// A single generator serves every Shuffle call; System.Random is not thread-safe, so Shuffle
    /// must stay on one thread.
    /// </summary>
    private static System.Random rng = new System.Random();

    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        // This is a Fisher–Yates shuffle: each slot n, from the last down to 1, swaps with a
        // random index from 0 to n. With 3 items, slot 2 swaps with 0–2, then slot 1 with 0–1.
        // Lists of 0 or 1 items stay as they are.
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static Vector2 Add(this Vector2 aVec, float aX, float aY) => aVec + new Vector2(aX, aY);
    public static Vector3 Add(this Vector3 aVec, float aX, float aY, float aZ) => aVec + new Vector3(aX, aY, aZ);

    public static void DestroyChildren(this Transform aTransform)
    {
        // Destroy takes effect at the end of the frame, so the enumeration stays valid and the
        // children remain visible until then.
        foreach (Transform elem in aTransform)
            UnityEngine.Object.Destroy(elem.gameObject);
    }

    public static string NameWithPath(this Transform aTransform)
    {
        // Appends each ancestor, innermost first: "Hand" under "Arm" under "Body" gives "Hand <
        // Arm < Body".
        string name = aTransform.name;
        for (Transform t = aTransform.parent; t != null; t = t.parent)
            name += " < " + t.name;
        return name;
    }

    public static void SetActiveIfNecessary(this GameObject aGameObject, bool aValue)
    {
        // activeSelf reads only the object's own flag, ignoring its parents.
        if (aGameObject.activeSelf != aValue)
            aGameObject.SetActive(aValue);
    }

    public static void SetText(this TextMeshProUGUI[] labels, string aText)
    {
        foreach (var text in labels)
            text.text = aText;
    }

    /// <summary>
    /// Vectors are structs, so these return changed copies, and the caller must assign the result.
    /// </summary>
    public static Vector3 SetX(this Vector3 aVec, float aV) => new Vector3(aV, aVec.y, aVec.z);
    public static Vector2 SetX(this Vector2 aVec, float aV) => new Vector2(aV, aVec.y);
    public static Vector3 SetY(this Vector3 aVec, float aV) => new Vector3(aVec.x, aV, aVec.z);
    public static Vector2 SetY(this Vector2 aVec, float aV) => new Vector2(aVec.x, aV);
    public static Vector3 SetZ(this Vector3 aVec, float aV) => new Vector3(aVec.x, aVec.y, aV);
}
