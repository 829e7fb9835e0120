using UnityEngine;
using UnityEngine.Events;
using Bosses;

/// <summary>
/// Uses BossMission behaviour unchanged.
/// </summary>
public class StormyWeatherMission : BossMission
{

}
