/*
 * Builds coin offsets for one of three shapes (filled concentric rings, a square grid or a heart
 * outline), sized by shapeSize and spaced by coinSpacing from the base class. GetPositions lays
 * each shape out in the XY plane around the origin, then rotates every point by eulerRot and lifts
 * it by offsetY.
 */
using System;
using UnityEngine;

public class CoinHeartAndOtherMoreComplexShitComputer : CoinShapeComputer
{
    public Vector3 eulerRot = new Vector3(0, 0, 0);
    public CoinShapeType shape = CoinShapeType.HollowHeart;
    [SerializeField]
    private float offsetY = 10;
    [SerializeField]
    private int shapeSize = 10;

    public override Vector3[] GetPositions()
    {
        Vector3 verticalOffset = new Vector3(0, offsetY, 0);
        Vector3[] retVal;
        switch (shape)
        {
            // Ring i holds 8 * i coins, so shapeSize rings hold 8 * (1 + ... + shapeSize) coins
            // plus one centre coin; with shapeSize 2 that is 8 * 3 + 1 = 25.
            case CoinShapeType.CircleConcentric:
                // ensure shape size won't be explosive
                if (shapeSize < 1)
                    shapeSize = 1;
                // support
                int total = 0;
                // total is the triangular number of shapeSize, e.g. 3 for shapeSize 2; a value
                // below 1 was raised to 1 in the serialized field itself.
                for (int x = 1; x <= shapeSize; x++)
                {
                    total += x;
                }
                // initial direction
                Vector3[] coreDir = new Vector3[8 * total];
                // Index 0 is never written and keeps the default zero vector, which is the centre
                // coin.
                retVal = new Vector3[8 * total + 1];
                for (int i = 1; i <= shapeSize; i++)
                {
                    // Sum of 0..i-1, the number of eighth-slices used by inner rings; ring i
                    // starts at index innerSlices * 8 + 1, leaving index 0 as the centre at the origin.
                    int innerSlices = 0;
                    for (int j = 0; j < i; j++)
                    {
                        innerSlices += j;
                    }
                    // Compute 8 directions
                    for (int j = 0; j < 8 * i; j++)
                    {
                        // Coin j of ring i sits at angle j * 360 / (8 * i) degrees and radius i *
                        // coinSpacing; ring 2 has 16 coins 22.5 degrees apart.
                        coreDir[j] =
                           new Vector3(Mathf.Cos(j * 2 * Mathf.PI / (8 * i)),
                                       Mathf.Sin(j * 2 * Mathf.PI / (8 * i)), 0);
                        coreDir[j].Normalize();
                        retVal[innerSlices * 8 + j + 1] = coreDir[j] * i * coinSpacing;
                    }
                }
                break;
            case CoinShapeType.HollowHeart:
                if (shapeSize < 4)
                    shapeSize = 4;
                // The outline takes 2 * shapeSize coins, with t running from -pi up to but not
                // including pi in steps of pi / shapeSize; shapeSize is raised to at least 4
                // first.
                retVal = new Vector3[shapeSize*2];
                for (int i = -shapeSize; i < shapeSize; i++)
                {
                    float t = (float)i / shapeSize * Mathf.PI;
                    float x = 16 * Mathf.Pow(Mathf.Sin(t), 3);
                    // At t = 0 this gives (0, 13 - 5 - 2 - 1) = (0, 5), the notch at the top, and
                    // at t = -pi it gives (0, -17), the bottom tip, before coinSpacing scaling.
                    float y = 13 * Mathf.Cos(t) - 5 * Mathf.Cos(2 * t) - 2 * Mathf.Cos(3 * t) - Mathf.Cos(4 * t);
                    retVal[i+shapeSize] = new Vector3(coinSpacing*x,coinSpacing*y,0);
                }
                break;
            case CoinShapeType.Box:
                if (shapeSize < 1)
                    shapeSize = 1;
                int total_ = 0;
                for (int x = 1; x <= shapeSize; x++)
                {
                    total_ += x;
                }
                retVal = new Vector3[total_ * 8 + 1];
                // i steps x and j steps y, both from -shapeSize to shapeSize, so the grid is
                // centred on the origin.
                for (int i = -shapeSize; i <= shapeSize; i++)
                {                    
                    for (int j = -shapeSize; j <= shapeSize; j++)
                    {
                        // The grid is (2 * shapeSize + 1) wide and tall, (2 * shapeSize + 1)
                        // squared = total_ * 8 + 1 coins, as many as the concentric circle.
                        retVal[((i + shapeSize) * (shapeSize * 2 + 1)) + (j + shapeSize)] = new Vector3(coinSpacing * i, coinSpacing * j,0);
                    }
                }
                break;
            default:
                // Any other enum value gives shapeSize coins in a row along x, starting at
                // shapeSize / 2 - 1 with integer division and not scaled by coinSpacing; shapeSize
                // 4 gives x = 1, 2, 3, 4.
                retVal = new Vector3[shapeSize];
                for (int i = 0; i < shapeSize; i++)
                {
                    retVal[i] = new Vector3((shapeSize/2-1) + i, 0, 0);
                }
                break;
        }
        // Compute Rotation on Euler
        for (int i = 0; i < retVal.Length; i++)
        {
            // Rotation is applied about the local origin before the offset is added, so offsetY
            // always lifts straight up whatever eulerRot is.
            retVal[i] = Quaternion.Euler(eulerRot) * retVal[i];
            retVal[i] += verticalOffset;
        }
        return retVal;
    }
	public enum CoinShapeType
    {
        CircleConcentric, Box, HollowHeart
    }
}
