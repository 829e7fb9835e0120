/*
 * Serializable subtype of AssetInfo that adds no members of its own.
 */
using System;
using UnityEngine;

    [System.Serializable]
    public class MovieField : AssetInfo
    {
        
    }
