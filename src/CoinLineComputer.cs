/*
 * Lays a line of coins along a path through three or four control points chosen by
 * coinLineRefraction, sampled with iTween.PointOnPath at one coin per coinSpacing of length and
 * shifted by the serialized offsets. The Jumper path replaces length with a value interpolated
 * from the Controller's current level speed, which is why OnEnable recomputes its positions.
 * Zigzag lines get their end coins pinned to fixed lanes, and ProcessCoin marks arched coins and
 * the final arched coin on each Coin.
 */
using UnityEngine;

public class CoinLineComputer : CoinShapeComputer
{
    /// <summary>
    /// Coin spawner also activates coins from track props.
    /// Use this to make the coins outside of level ( scenery based )
    /// </summary>
    public bool activateOutsideBridge;

    public CoinLineRefraction coinLineRefraction;
    /// <summary>
    /// Read only for the two zigzag refractions, where it sets how many coins at each end are
    /// forced onto a lane.
    /// </summary>
    public int straightNrOfCoinsOnEachEnd;

    [SerializeField]
    private float offsetX;
    [SerializeField]
    private float offsetY;
    [SerializeField]
    private float offsetZ;

    Controller m_controller;
    Controller controller
    {
        get
        {
            // The lookup is repeated on every access until a Controller is found, then the cached
            // one is returned.
            if (m_controller == null)
                m_controller = FindObjectOfType<Controller>();

            return m_controller;
        }
    }

    private Vector3[] initialPositions;
    private float difference;
    /// <summary>
    /// Kept between calls: outside play mode it is never updated, so it stays 0 and the jumper
    /// length there is 71.
    /// </summary>
    private float currentDifferenceSpeed;
    private float minSpeed = 48;
    private float maxSpeed = 110;
    private float speedFraction;

    public float length = 10;

    public float height = 5;

    private float speedDependentLength = 1;
    private float minArchedJumperLength = 71;
    private float maxArchedJumperLength = 125;
    public enum CoinLineRefraction
    {
        None,
        LeftStraight,
        RightStraight,
        LeftCurved,
        RightCurved,
        ArchedOverSomething,
        //These plays diagonal
        RightZigZag, LeftZigZag,
        // Checks automatically the speed
        Jumper
    }

    /// <summary>
    /// Mirrors a left path to its right counterpart and back; None, ArchedOverSomething and Jumper
    /// have no mirror and give None.
    /// </summary>
    public CoinLineRefraction OtherRefraction
    {
        get
        {
            if (coinLineRefraction == CoinLineRefraction.LeftStraight)
                return CoinLineRefraction.RightStraight;

            if (coinLineRefraction == CoinLineRefraction.LeftCurved)
                return CoinLineRefraction.RightCurved;

            if (coinLineRefraction == CoinLineRefraction.RightStraight)
                return CoinLineRefraction.LeftStraight;

            if (coinLineRefraction == CoinLineRefraction.RightCurved)
                return CoinLineRefraction.LeftCurved;

            if (coinLineRefraction == CoinLineRefraction.RightZigZag)
                return CoinLineRefraction.LeftZigZag;

            if (coinLineRefraction == CoinLineRefraction.LeftZigZag)
                return CoinLineRefraction.RightZigZag;

            return CoinLineRefraction.None;
        }
    }

    public override Vector3[] GetPositions()
    {
        Vector3 myOffset = new Vector3(offsetX, offsetY, offsetZ);
        // Four control points at z = 0, length / 3, 2 * length / 3 and length; the arched and
        // jumper cases replace the array with three points.
        Vector3[] myPoints = new Vector3[4];
        switch (coinLineRefraction)
        {
            case CoinLineRefraction.None:
                myPoints[0] = new Vector3(0, 0, 0);
                myPoints[1] = new Vector3(0, 0, (length / 3) * 1);
                myPoints[2] = new Vector3(0, 0, (length / 3) * 2);
                myPoints[3] = new Vector3(0, 0, (length / 3) * 3);
                break;
            case CoinLineRefraction.LeftStraight:
                // The straight variants lean by 0.5 before the second point and finish 13 to the
                // side, while the zigzag variants hold x at 0 until the second point and then jump
                // fully to 13.
                myPoints[0] = new Vector3(0, 0, 0);
                myPoints[1] = new Vector3(-0.5f, 0, (length / 3) * 1);
                myPoints[2] = new Vector3(-12.5f, 0, (length / 3) * 2);
                myPoints[3] = new Vector3(-13, 0, (length / 3) * 3);
                break;
            case CoinLineRefraction.LeftZigZag:
                myPoints[0] = new Vector3(0, 0, 0);
                myPoints[1] = new Vector3(0, 0, (length / 3) * 1);
                myPoints[2] = new Vector3(-13, 0, (length / 3) * 2);
                myPoints[3] = new Vector3(-13, 0, (length / 3) * 3);
                break;
            case CoinLineRefraction.RightStraight:
                myPoints[0] = new Vector3(0, 0, 0);
                myPoints[1] = new Vector3(0.5f, 0, (length / 3) * 1);
                myPoints[2] = new Vector3(12.5f, 0, (length / 3) * 2);
                myPoints[3] = new Vector3(13, 0, (length / 3) * 3);
                break;
            case CoinLineRefraction.RightZigZag:
                myPoints[0] = new Vector3(0, 0, 0);
                myPoints[1] = new Vector3(0, 0, (length / 3) * 1);
                myPoints[2] = new Vector3(13, 0, (length / 3) * 2);
                myPoints[3] = new Vector3(13, 0, (length / 3) * 3);
                break;
            case CoinLineRefraction.LeftCurved:
                // The curved variants bulge 6 to the side over the middle and return to x = 0 at
                // the end.
                myPoints[0] = new Vector3(0, 0, 0);
                myPoints[1] = new Vector3(-6, 0, (length / 3) * 1);
                myPoints[2] = new Vector3(-6, 0, (length / 3) * 2);
                myPoints[3] = new Vector3(0, 0, (length / 3) * 3);
                break;
            case CoinLineRefraction.RightCurved:
                myPoints[0] = new Vector3(0, 0, 0);
                myPoints[1] = new Vector3(6, 0, (length / 3) * 1);
                myPoints[2] = new Vector3(6, 0, (length / 3) * 2);
                myPoints[3] = new Vector3(0, 0, (length / 3) * 3);
                break;
            case CoinLineRefraction.ArchedOverSomething:
                myPoints = new Vector3[3];
                myPoints[0] = new Vector3(0, 0, 0);
                // The middle point is raised by height at half the length, giving a single arch
                // that ends back on the ground.
                myPoints[1] = new Vector3(0, height, (length / 2));
                myPoints[2] = new Vector3(0, 0, length);
                break;
            case CoinLineRefraction.Jumper:
                myPoints = new Vector3[3];
                myPoints[0] = new Vector3(0, 0, 0);
                myPoints[1] = new Vector3(0, height, (GetSpeedDependentLength() / 2));
                myPoints[2] = new Vector3(0, 0, GetSpeedDependentLength());
                break;

        }

        // With length 10 and coinSpacing 1 this is 10 coins; incrementDelta is then 1 / 9, so the
        // first coin sits at path fraction 0 and the last at 1.
        int coinCount = (int)Mathf.Round(length / coinSpacing);
        if (coinLineRefraction == CoinLineRefraction.Jumper)
        {
            // The jumper count follows the speed, e.g. at speed 79 the length is 98, so 98 coins
            // at spacing 1.
            coinCount = (int)Mathf.Round(GetSpeedDependentLength() / coinSpacing);
        }
        float incrementDelta = 1.0f / (coinCount - 1);
        float currentIncrement = 0;
        Vector3[] positions = new Vector3[coinCount];
        for (int i = 0; i < coinCount; ++i)
        {
            // The offset is added after sampling, so it shifts the whole line without changing its
            // shape.
            positions[i] = iTween.PointOnPath(myPoints, currentIncrement) + myOffset;
            currentIncrement += incrementDelta;
        }
        if (coinLineRefraction == CoinLineRefraction.LeftZigZag || coinLineRefraction == CoinLineRefraction.RightZigZag)
        {
            // Pins the first straightNrOfCoinsOnEachEnd coins to the centre lane and the same
            // number at the end to the side lane; this count must not exceed coinCount.
            for (int i = 0; i < straightNrOfCoinsOnEachEnd; i++)
            {
                positions[i].x = 0;
            }
            // Walks back from the last coin; the far-end coins go to x = 13 for right and -13 for
            // left, matching the path's end lane.
            for (int i = coinCount - 1; i >= coinCount - straightNrOfCoinsOnEachEnd; i--)
            {
                if (coinLineRefraction == CoinLineRefraction.RightZigZag)
                {
                    positions[i].x = 13;
                }
                else
                {
                    positions[i].x = -13;
                }
            }
        }
        return positions;
    }

    private float GetSpeedDependentLength()
    {
        // minSpeed and maxSpeed give a range of 110 - 48 = 62.
        difference = maxSpeed - minSpeed;
        // The speed is read only in play mode, because the Controller singleton is only queried
        // then.
        if (Application.isPlaying)
            currentDifferenceSpeed = SingletonMono<Controller>.Instance.CurrentLevelSpeed - minSpeed;

        // Fraction of the speed range: at speed 79 it is (79 - 48) / 62 = 0.5, so the length is 98.
        // Lerp clamps speedFraction, so speeds outside 48..110 give 71 or 125.
        speedFraction = currentDifferenceSpeed / (difference);
        speedDependentLength = Mathf.Lerp(minArchedJumperLength, maxArchedJumperLength, speedFraction);
        return speedDependentLength;
    }

    protected override void ProcessCoin(Coin coin, int aIndex)
    {
        base.ProcessCoin(coin, aIndex);

        // Only arched lines set isInCurve; the base call has already set it to false for every
        // other refraction.
        if (coinLineRefraction ==  CoinLineRefraction.ArchedOverSomething)
        {
            coin.isInCurve = true;

            // Uses the length of cachedPositions, so it relies on those being the positions
            // currently being placed.
            if (aIndex == cachedPositions.Length - 1)
                coin.isLast = true;
            else
                coin.isLast = false;
        }
    }

    private void OnEnable()
    {
        // Lets this line also start the track spawner itself for coins placed away from the track.
        if (activateOutsideBridge)
            ActivateTrackObjectSpawner();

        // Only Jumper recomputes on enable, since its length depends on the speed at that moment;
        // other refractions keep whatever cachedPositions already holds.
        if (coinLineRefraction == CoinLineRefraction.Jumper)
        {
            cachedPositions = GetPositions();
        }
    }
}
