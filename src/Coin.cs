/*
 * Shows a collectible coin as either a single or a double ladybug model, following CoinManager's
 * double-coin state. Awake hooks the manager's start and end events to swap the two models,
 * OnEnable matches the models to the current flag, and OnDestroy unhooks the events. Picking the
 * coin up runs the base handling and then notifies GameController. The magnet methods hide the
 * coin items behind a listener object, show them again, or restore the default state.
 */
using UnityEngine;

public class Coin : PickUpAble
{
    /// <summary>
    /// Looked up on every access rather than stored, so it always reaches the current singleton.
    /// </summary>
    private CoinManager coinManager
    {
        get { return SingletonMono<CoinManager>.Instance; }
    }
    public Transform doubleLadybugTransform;
    public Transform singleLadybugTransform;
    public GameObject doubleLadybugGO;
    public GameObject singleLadybugGO;
    [SerializeField]
    private Vector3 doubleLadyBugScale = Vector3.one;
    [SerializeField]
    private Vector3 singleLadybugScale = new Vector3(1.15f, 1.15f, 1.15f);

    public override void PickUp(Collider aCollider)
    {
        base.PickUp(aCollider);
        SingletonMono<GameController>.Instance.OnCoinPickup(this);
    }//PickUp

    protected override void Awake()
    {
        base.Awake();

        // playerScript is static, so only the first coin to wake searches the scene and later
        // coins reuse the result.
        if (playerScript == null)
        {
            playerScript = FindObjectOfType<PlayerScript>();
        }//if

        coinManager.startDoubleCoins += ActivateDoubleCoins;
        coinManager.endDoubleCoins += ActivateSingleCoins;
    }//Awake

    protected override void PlayPickupSound()
    {
        playerScript.CreateCoinPickupSound(this);
    }

    private void ActivateDoubleCoins()
    {
        doubleLadybugGO.SetActive(true);
        singleLadybugGO.SetActive(false);
    }//ActivateDoubleCoins

    private void ActivateSingleCoins()
    {
        doubleLadybugGO.SetActive(false);
        singleLadybugGO.SetActive(true);
    }//ActivateSingleCoins

    void OnDestroy()
    {
        // Guard keeps the getter from touching a CoinManager that no longer exists.
        if (SingletonMono<CoinManager>.InstanceExists)
        {
            coinManager.startDoubleCoins -= ActivateDoubleCoins;
            coinManager.endDoubleCoins -= ActivateSingleCoins;
        }//if
    }//OnDestroy
    
    void OnEnable()
    {
        // The events only report changes, so a coin enabled during a boost must read the current
        // flag to show the right model.
        if (coinManager.doubleBugz)
        {
            ActivateDoubleCoins();
        }
        else
        {
            ActivateSingleCoins();
        }//if
    }//OnEnable

    public bool isInCurve = false;
    public bool isLast = false;

    public GameObject[] coinItems;
    public GameObject magnetListener;
    public float magnetStrength = 150;

    public void HideAndWaitForMagnet()
    {
        for (int i = 0; i < coinItems.Length; i++)
        {
            coinItems[i].SetActive(false);
        }
        magnetListener.SetActive(true);
    }//HideAndWaitForMagnet

    /// <summary>
    /// Leaves magnetListener active; only ResetCoinMagnetStatus turns it off.
    /// </summary>
    public void ShowForMagnet()
    {
        for (int i = 0; i < coinItems.Length; i++)
        {
            coinItems[i].SetActive(true);
        }
    }//ShowForMagnet

    public void ResetCoinMagnetStatus()
    {
        for (int i = 0; i < coinItems.Length; i++)
        {
            coinItems[i].SetActive(true);
        }
        magnetListener.SetActive(false);
    }//ResetCoinMagnetStatus

    private static PlayerScript playerScript;

}
