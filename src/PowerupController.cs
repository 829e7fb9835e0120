/*
 * Keeps the list of active powerups and their per-frame timers, and sends coin events from the
 * magnet collider to each of them. ActivatePowerup either adopts a new pickup or, when one of the
 * same type is already active, restarts that one and recycles the pickup. Collection counts go
 * into analyticsPowerupData only under the keys Awake creates, so Awake has to run before any
 * activation.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupController : MonoBehaviour
{
    public ColliderTrigger coinMagnetCollider;
    public Controller controller;
    public HUDPanel hudPanel;
    public Transform magnetPos;
    public Vector3 magnetOffset;

    public GameObject player;
    public GameObject PowerupVacuumCollider;
    public GameObject YoyoObject;
    public GameObject catNoirCataclysm;
    public Transform cataclysmFXLocation;

    public List<Powerup> currentPowerups = new List<Powerup>();

    public Dictionary<string, int> analyticsPowerupData = new Dictionary<string, int>();

    public void ActivatePowerup(Powerup powerup)
    {
        // A Magnet pickup builds a key from "skillCollected" plus its type name; only keys added
        // in Awake are counted, and any other key just logs a warning.
        string analyticsKey = string.Format("skillCollected{0}", powerup.GetType().ToString());
        if (!analyticsPowerupData.ContainsKey(analyticsKey))
            Debug.LogWarningFormat("No powerup {0} found for analytics", analyticsKey);
        else
            analyticsPowerupData[analyticsKey]++;

        Anl.LogItemCollect(powerup.GetType().ToString(), PersistentData.CurrentLevel.levelIndex);

        Powerup targetPowerup = powerup;

        for (int i = 0; i < currentPowerups.Count; ++i)
        {
            Powerup p = currentPowerups[i];
            // Matches on the exact runtime type, so two subclasses count as different powerups.
            if (p.GetType() == powerup.GetType())
            {
                targetPowerup = p;
                break;
            }
        }

        // Resetting the timer makes a repeat pickup restart the full duration instead of stacking
        // a second copy.
        targetPowerup.currentTime = 0;

        // True only when no active powerup had this type, so the new pickup is kept, hidden and
        // given a HUD slot.
        if (powerup == targetPowerup)
        {
            powerup.transform.SetParent(transform);
            powerup.gameObject.SetActive(false);
            currentPowerups.Add(targetPowerup);

            targetPowerup.powerupUI = hudPanel.GetFreePowerupUI();
            targetPowerup.powerupUI.gameObject.SetActive(true);
        }
        else
        {
            // The duplicate pickup is recycled; its effect is applied through the powerup that is
            // already active.
            MainObjRecycler.DestroyObj(powerup.gameObject); 
        }

        targetPowerup.ActivatePowerupEffectOnPlayer();
        targetPowerup.powerupUI.StartUI(targetPowerup);
    }
    

    

    /// <summary>
    /// Uses up the first active powerup in activation order that can survive a crash and reports
    /// whether one did.
    /// </summary>
    public bool AttemptToSurviveCrash()
    {
        for (int i = 0; i < currentPowerups.Count; i++)
        {
            Powerup activePowerup = currentPowerups[i];
            // The Unity bool conversion also skips entries whose objects have been destroyed.
            if (activePowerup && activePowerup.CanSurviveCrash())
            {
                activePowerup.StopPowerup();
                return true;
            }
        }

        return false;
    }

    public void DeactivateCurrentPowerups()
    {
        // Backwards, since each StopPowerup removes its powerup from the list.
        for (int i = currentPowerups.Count - 1; i >= 0; i--)
        {
            currentPowerups[i].StopPowerup();
        }
    }

    public void DeactivatePowerup(Powerup powerup)
    {
        // Takes the powerup out of the update and coin loops and hides its HUD element.
        currentPowerups.Remove(powerup);
        powerup.powerupUI.gameObject.SetActive(false);
    }

    public void OnCoinEnter(Collider collider, ColliderTrigger ct)
    {        
        for (int i = 0; i < currentPowerups.Count; ++i)
        {
            Powerup activePowerup = currentPowerups[i];
            activePowerup.OnCoinEnterMagnetCollider(collider);
        }
    }

    public void OnCoinPickup(Coin coin)
    {
        for (int i = 0; i < currentPowerups.Count; ++i)
        {
            Powerup activePowerup = currentPowerups[i];
            activePowerup.OnCoinPickup(coin);
        }
    }

    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is added or reset.
    /// </summary>
    public void Reset()
    {
        if (PowerupVacuumCollider != null)
        {
            PowerupVacuumCollider.gameObject.SetActive(false);
        }
    }

    void Awake()
    {
        // Needs a Controller in the scene and an assigned PowerupVacuumCollider with a
        // ColliderTrigger, or Awake throws.
        controller = FindObjectOfType<Controller>();
        player = controller.gameObject;
        coinMagnetCollider = PowerupVacuumCollider.GetComponent<ColliderTrigger>();
        coinMagnetCollider.onEnter = OnCoinEnter;

        // Dictionary.Add throws on a duplicate key, so these entries must be created only once.
        analyticsPowerupData.Add(Anl.Params.skillCollectedMagnet.ToString(), 0);
        analyticsPowerupData.Add(Anl.Params.skillCollectedMultiplier.ToString(), 0);
        analyticsPowerupData.Add(Anl.Params.skillCollectedShield.ToString(), 0);
        analyticsPowerupData.Add(Anl.Params.skillShownMagnet.ToString(), 0);
        analyticsPowerupData.Add(Anl.Params.skillShownMultiplier.ToString(), 0);
        analyticsPowerupData.Add(Anl.Params.skillShownShield.ToString(), 0);
    }

    void Update()
    {
        // Backwards, so a powerup that expires and leaves the list does not skip the next one.
        for (int i = currentPowerups.Count - 1; i >= 0; --i)
        {
            if (currentPowerups[i] != null)
            {
                currentPowerups[i].UpdateTimer();
            }
        }
    }

    public void PlayCataclysmFX()
    {
        // Plays only for CatNoir in cataclysm or lucky-charm collection levels.
        if (PersistentData.currentCharacter == MissionHandler.Characters.CatNoir && (PersistentData.CurrentLevel is CollectCataclysms || PersistentData.CurrentLevel is CollectLuckyCharms))
        {
            var cataclysmEffect = catNoirCataclysm.GetComponent<EffetcController>();
            var cataclysmInstance = MainObjRecycler.InstantiateObj(cataclysmEffect.gameObject);
            Debug.Log(cataclysmInstance);
            cataclysmInstance.transform.SetParent(cataclysmFXLocation);
            cataclysmInstance.transform.localPosition = cataclysmEffect.posOffset;
            // The instance is returned to the recycler after the effect's LifeTime.
            MainObjRecycler.DestroyObj(cataclysmInstance, cataclysmEffect.LifeTime);
        }
    }

}
