/*
 * Uses ShadowColorizer's day and night tinting, unchanged, under its own component type.
 */
using UnityEngine;
 
public class ObstaclesColorizer : ShadowColorizer {

}
