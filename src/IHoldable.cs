using UnityEngine;

/// <summary>
/// Something a player character can grab: an item or another character.
/// </summary>
public interface IHoldable
{
    void OnStartHolding(PlayerInteraction interaction);
    void OnStopHolding(Vector3 ownerLocation);
    void SetupPosition(Vector3 newPosition);
    void SetupParent(Transform newParent);
    bool CanBeHold();
    float GetForceMultiplier();
    bool IsCharacter();
}
