/*
 * Directions are numbered so that opposites are sign flips: Up 1 and Down -1, Right 2 and Left -2.
 */
using UnityEngine;

public class ControllerUtils
{
    public enum Direction
    {
        Neutral = 0,
        Up      =  1,
        Down    = -1,
        Right   =  2,
        Left    = -2
    }
}
