/*
 * A piece of hazard debris that spins, tracks which player characters are inside its trigger, and
 * can hit all of them at once. Non-trigger colliders carrying PlayerCharacter are added on enter
 * and removed on exit, so the list holds the characters currently overlapping. DamageAllInCollider
 * then kills or stuns each of them. The object destroys itself when the background raises game end
 * or when EndDebrisFlight is called.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(PolygonCollider2D))]
public class MapDebris : MonoBehaviour
{
    public List<GameObject> collidingObjects = new List<GameObject>();
    public bool killOnHit = false;
    private float rotationSpeed;

    [Header ("Display")]
    public float scale = 1f;
    public float stunTime = 1.0f;

    [Header("Animation")]
    public float randomizeRotationSpeed = 0.1f;

    private void Awake()
    {
        // Game end removes each debris piece through the parameterless Destroy overload below.
        BackgroundController.EventOnGameEnd += Destroy;
    }

    private void OnDisable()
    {
        BackgroundController.EventOnGameEnd -= Destroy;
    }

    protected void Destroy()
    {
        Destroy(gameObject);
    }

    private void OnEnable()
    {
        rotationSpeed = Random.Range(-randomizeRotationSpeed, randomizeRotationSpeed);
    }

    private void Update()
    {
        // The angle is applied every frame and not scaled by deltaTime, so spin speed follows the
        // frame rate. With the default range, each frame turns the object by at most 0.1 degrees.
        transform.Rotate(new Vector3(0, 0, rotationSpeed));
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only solid colliders count; trigger colliders on a character never enter the list. The
        // Contains check keeps duplicates out.
        if(other.isTrigger == false)
        {
            if (other.gameObject.GetComponent<PlayerCharacter>() != null)
            {
                if (!collidingObjects.Contains(other.gameObject))
                {
                    collidingObjects.Add(other.gameObject);
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.isTrigger == false)
        {
            if (other.gameObject.GetComponent<PlayerCharacter>() != null)
            {
                if (collidingObjects.Contains(other.gameObject))
                {
                    collidingObjects.Remove(other.gameObject);
                }
            }
        }
    }

	/// <summary>
	/// killOnHit takes precedence. Otherwise a positive stunTime stuns the player, and a zero or
	/// negative stunTime leaves players untouched.
	/// </summary>
	public void DamageAllInCollider()
	{
		for (int i = 0; i < collidingObjects.Count; i++)
		{
			PlayerCharacter player = collidingObjects[i].GetComponent<PlayerCharacter>();
			if (player != null)
			{
                if (killOnHit)
                {
                    player.Die();
                }
                else
                {
                    if (stunTime > 0.0f)
                    {
                        player.Stun(stunTime, true);
                    }
                }
			}
		}
	}

    public void EndDebrisFlight()
    {
        Destroy(gameObject);
    }
}
