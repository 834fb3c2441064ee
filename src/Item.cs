/*
 * A physics prop that players pick up and throw through the IHoldable interface. Holding turns its
 * Rigidbody2D simulation off. Releasing turns it back on and pushes the item away from the
 * holder's position, scaled by forceOnThrow.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody2D))]
public class Item : BFFBehaviour, IHoldable
{
    public float forceOnThrow = 1f;

    protected override void Awake()
    {
        rb2d = GetComponentInChildren<Rigidbody2D>();
    }

    public void OnStartHolding(PlayerInteraction interaction)
    {
        rb2d.simulated = false;
    }

    public void OnStopHolding(Vector3 ownerLocation)
    {
        rb2d.simulated = true;

        // The push grows with distance from the holder: an item 2 units to the right with
        // forceOnThrow 1 gets a force of (2,0,0).
        Vector3 choosenDirection = transform.position - ownerLocation;

        rb2d.AddForce(choosenDirection * forceOnThrow);
    }

    public void SetupPosition(Vector3 newPosition)
    {
        transform.position = newPosition;
    }

    public void SetupParent(Transform newParent)
    {
        transform.SetParent(newParent);
    }

    public bool CanBeHold()
    {
        return true;
    }

    public float GetForceMultiplier()
    {
        return forceOnThrow;
    }

    public bool IsCharacter()
    {
        return false;
    }
}
