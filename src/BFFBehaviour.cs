using UnityEngine;

/// <summary>
/// Base of the game's physical objects: fetches the Rigidbody2D on its own object.
/// </summary>
public class BFFBehaviour : MonoBehaviour
{
    protected Rigidbody2D rb2d;

    protected virtual void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
    }
}
