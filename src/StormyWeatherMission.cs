/*
 * Boss mission type that inherits all of its behaviour from BossMission.
 */
using UnityEngine;
using UnityEngine.Events;

public class StormyWeatherMission : BossMission
{

}
