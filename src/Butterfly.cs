/*
 * On pickup, runs the base pickup and adds bfAmount butterflies to the saved economy.
 */
using UnityEngine;
public class Butterfly : PickUpAble
{
    [SerializeField] int bfAmount;

    public override void PickUp(Collider aCollider)
    {
        base.PickUp(aCollider);
        SaveManager.Data.economy.Add(Currency.Butterflies, bfAmount);
    }
}
