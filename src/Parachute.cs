/*
 * A loose parachute that flies in with a starting velocity and spin, attaches to the first player
 * character that touches it, and can be knocked free again. Attaching snaps it under the player's
 * parachuteHolder and turns physics off. Losing it detaches it, turns physics back on, optionally
 * pushes it, and blocks the previous owner for takeAgainCooldown seconds. Game end freezes it in
 * place.
 */
using UnityEngine;
using System.Collections;

public class Parachute : BFFBehaviour
{
	public delegate void VoidDelegate();
	/// <summary>
	/// This is a static event, so its listeners hear about every parachute that opens. Nothing
	/// happens if no listener is attached.
	/// </summary>
	public static event VoidDelegate OnParachuteOpened;


	[Space(20f)]
	public PlayerCharacter playerOwner;
	public bool taken = false;
    public float parachuteLostForce;

    /// <summary>
    /// The player who just lost the parachute; OnTriggerEnter2D ignores them until IE_Deactivate
    /// clears this field.
    /// </summary>
    public PlayerCharacter blockedPlayer;


    [Header ("Initial")]
	public Vector2 startVelecity = new Vector2(0.1f, 0.2f);
    public float startTorque = 0.1f;

    public float takeAgainCooldown = 0.3f;

    protected override void Awake()
    {
        BackgroundController.EventOnGameEnd += OnGameEnd;
		rb2d = GetComponent<Rigidbody2D>();
    }

    protected void OnDisable()
    {
        BackgroundController.EventOnGameEnd -= OnGameEnd;
    }

    private void Start()
	{
		rb2d.velocity = startVelecity;
		rb2d.AddTorque(startTorque, ForceMode2D.Impulse);
	}

    protected void OnGameEnd()
    {
        rb2d.velocity = Vector2.zero;
        rb2d.simulated = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!taken)
        {
            PlayerCharacter player = other.GetComponentInChildren<PlayerCharacter>();
            if (other.isTrigger == false && player != null && player != blockedPlayer)
            {
                SetupNewOwner(player);
            }
        }
	}

    protected void SetupNewOwner(PlayerCharacter newPlayer)
    {
        // The parachute is placed at the holder's pose before parenting, so it sits exactly on the
        // holder.
        transform.position = newPlayer.parachuteHolder.transform.position;
        transform.rotation = newPlayer.parachuteHolder.transform.rotation;
        transform.SetParent(newPlayer.parachuteHolder.transform);
        taken = true;
        playerOwner = newPlayer;

        newPlayer.GetParachute(this);

        // Physics is off while the parachute is carried, so the body follows the holder's
        // transform instead of being moved by the physics step.
        rb2d.simulated = false;
    }

    public void OnPlayerLostParachute(Vector2 addForceToIt)
	{
        blockedPlayer = playerOwner;
		playerOwner = null;
        transform.SetParent(null);
        rb2d.simulated = true;
		
		taken = false;

        // A zero vector drops the parachute in place with no push. Otherwise, for example, (1,0)
        // with parachuteLostForce 200 adds a force of (200,0).
        if (addForceToIt != Vector2.zero)
        {
            rb2d.AddForce(addForceToIt * parachuteLostForce);
        }

        // After takeAgainCooldown seconds (0.3 by default), the previous owner may grab it again.
        StartCoroutine(IE_Deactivate());
	}

	public void ParachuteOpened()
	{
		if (OnParachuteOpened != null) OnParachuteOpened();
    }

    protected IEnumerator IE_Deactivate()
    {
        yield return new WaitForSeconds(takeAgainCooldown);
        blockedPlayer = null;
    }
}
