/*
 * Another boss type that leaves the base behaviour unchanged.
 */
using UnityEngine;

public class BossBehaviourLadyWifi : BossBehaviour
{

}
