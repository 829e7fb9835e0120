/*
 * Adds weather to the base boss: when attacks start the weather turns stormy, and a hit turns it
 * sunny and flashes a lightning effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossBehaviourStormyWeather : BossBehaviour
{
    [Space(10f)]
    public GameObject lightningEffect;

    public float lightningDuration = 1.15f;
    
    public WeatherChange weatherChanger;

    /// <summary>
    /// Lightning turns off 0.75 s plus lightningDuration after the hit, about 1.9 s by default; the
    /// second wait uses scaled Unity time.
    /// </summary>
    public override void CollideWith(Collider other) {
        base.CollideWith(other);
        weatherChanger.StartSunnyWeather();
        lightningEffect.SetActive(true);
        Timer.CreateAndStartTimer(0.75f, () => {
            StartCoroutine(StopLightningDelayed());
        });
    }

    public override void Reset() {
        base.Reset();
        weatherChanger.Reset();
    }

    protected override void EnableBossAttack() {
        weatherChanger.StartStormWeather();
    }

    /// <summary>
    /// Logs a missing WeatherChanger and hides the lightning at start.
    /// </summary>
    private void Start() {

        if (weatherChanger == null) {
            Debug.LogError(" Boss behaviour is missing WeatherChanger object. Reference it! ");
        }
        
        lightningEffect.SetActive(false);
    }

    IEnumerator StopLightningDelayed() {
        
        yield return new WaitForSeconds(this.lightningDuration);
        
        lightningEffect.SetActive(false);

    }
}
