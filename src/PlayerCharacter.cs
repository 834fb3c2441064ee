/*
 * Runs one player's character every frame: Update reads the owner's bound actions to push the
 * Rigidbody2D with force and torque, counts down stun and button timers, and sends each
 * colour-button press to its handler. Green dashes or dodges, and Blue grabs or releases the
 * touched IHoldable or, inside an interaction, punches or defends. Yellow starts a random button
 * combo that opens the parachute once every step is matched. The class is also an IHoldable, so
 * when one character grabs another, both share one PlayerInteraction whose EventOnActionEnd
 * decides who is stunned, pushed or released. Initialize must be called to fetch the components
 * and set the owner; until then Update_Inputs reads no input because playerOwner is null.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerCharacter : BFFBehaviour, IHoldable
{
    //Public variables
    [Header("Movement")]
    public float movementForce = 2f;
    public float torqueForce = 2f;
    /// <summary>
    /// Applied once per dash along the normalized move direction, and reused by OnInteractionEnd to
    /// push a held character away when the holder loses.
    /// </summary>
    public float dashFore = 250f;
    /// <summary>
    /// Seconds added to Time.time in DoDash to set nextDashTime; a dodge (double press) ignores
    /// this cooldown.
    /// </summary>
    public float dashCooldownTime = 3f;
    /// <summary>
    /// Minimum gap in seconds between non-combo Blue actions outside an interaction, armed by
    /// AddBlueActionTimer.
    /// </summary>
    public float blueActionDelayTime = .2f;
    [HideInInspector]
    public bool canMove = true;

    [Header("Stun when collide")]
    public float velocityDifferenceToStun = 1f;
    /// <summary>
    /// Degrees: the other player must lie within this angle of this body's velocity direction to be
    /// stunned.
    /// </summary>
    public float minAngleToStun = 60f;
    public float stunTimeAfterCollision = 1f;

    [Header("Holding")]
    public float forceOnStopHolding = 100f;
    public GameObject graphicHolder;
    public GameObject itemHolder;
    public float stunTimeWhenPunched = 3f;

    public GameObject parachuteHolder;
    [Header("Parachute")]
    public float parachuteFightPenalty = 2.5f;

    [Header("Dodge")]
    public float doubleDashPress = .3f;

    public SpriteRenderer mask;
    public SpriteRenderer splatMask;
    public SpriteRenderer body;
    public SpriteRenderer splatBody;
    public float splatTimeMin = 0.0f;
    [Header("Other")]
    public float splatTimeMax = 1.0f;
    public GameObject gibsPrefab;
    public GameObject uiA;
    public GameObject uiX;
    public GameObject uiY;
    public GameObject uiB;
    public GameObject canvasHolder;
    [Header("Sorry Jalsadex")]
    public GameObject openedParachute;
    /// <summary>
    /// Non-null means the player carries a parachute (HasParachute); set by GetParachute and
    /// cleared by DropParachute.
    /// </summary>
    public Parachute parachute;

    [Header("Effects")] 
    public GameObject bloodEffect;
    public float bloodEffectTime;
    public GameObject splatEffect;
    
    //States
    protected PlayerInteraction lastInteraction;
    protected Player playerOwner;
    protected Animator anim;
    protected CircleCollider2D circleCollider;
    /// <summary>
    /// Last IHoldable whose trigger was entered while not holding; the target of grab and release.
    /// </summary>
    protected IHoldable currentItem;
    [HideInInspector]
    public bool holding = false;
    protected bool isHeldBySomeone = false;
    [HideInInspector]
    public bool inDodge;
    /// <summary>
    /// Set when a combo completes; OnGameEnded splats only characters without it.
    /// </summary>
    protected bool bHasOpenedParachute = false;
    protected float stunTimeLeft = 0f;
    protected float nextBlueAction = 0f;
    protected float splatTime = -1f;
    protected bool bAlive = true;
    protected float nextDashTime;
    protected float doublePressEndTime = 0f;
    protected bool bDoublePressing = false;
    protected bool bIsTimerSplat = false;
    protected bool bIsPerformingCombo = false;
    /// <summary>
    /// Cleared when this character is stunned by a collision, so it cannot stun others by ramming
    /// until its stun runs out.
    /// </summary>
    private bool bFlagCanStunWithVelocity = true;
    protected bool bIsEndGame = false;
    /// <summary>
    /// Blocks re-triggering the Punch animation until OnPanchAnimNotify clears it.
    /// </summary>
    private bool bFlagIsPunching = false;
    
    /// <summary>
    /// Number of combo steps; Prepare_Combo indexes this many ComboInput children.
    /// </summary>
    public int ComboSize = 1;
    /// <summary>
    /// Step codes: 0 is the X prompt checked by Blue, 1 is Y by Yellow, 2 is B by Red, 3 is A by
    /// Green.
    /// </summary>
    protected int[] ComboButtons;
    protected ComboInput[] Images;
    protected int ComboIndex = 0;
    

    protected override void Awake()
    {
        base.Awake();
        // Paired with the unsubscription in OnDisable.
        Awake_SubscribeToEvents();
    }

    public void Initialize(Player owner)
    {
        // Must run before the stun below, because Stun calls anim.SetBool and Update_Combo needs
        // the components in place.
        InitializeComponents();
        playerOwner = owner;
        mask.color = PlayerController.inst.playerColors[playerOwner.playerNr];
        if (!playerOwner.parachuteFightWon)
        {
            // Stun also drops any parachute, hides the prompts and cancels any combo.
            Stun(parachuteFightPenalty);
        }
        ShowButtonMash(ButtonMash.None);
    }

    protected void InitializeComponents()
    {
        rb2d = GetComponent<Rigidbody2D>();
        anim = GetComponentInChildren<Animator>();
        circleCollider = GetComponentInChildren<CircleCollider2D>();
        BackgroundController.EventOnGameEnd += OnGameEnded;
    }

    void OnDisable()
    {
        if (playerOwner != null && playerOwner.Actions != null)
        {
            // Runs when Die deactivates the object, so the owner's action set is destroyed with
            // the character.
            playerOwner.Actions.Destroy();
        }
        BackgroundController.EventOnGameEnd -= OnGameEnded;
        GameController.EventOnStateChanged -= OnGameStatusChange;
    }

    protected void Awake_SubscribeToEvents()
    {
        GameController.EventOnStateChanged += OnGameStatusChange;
    }

    protected void OnGameStatusChange(GameState newState)
    {

    }

    protected void Update()
    {
        // After Die or DieBySplat clears bAlive, input, stun and timers all stop.
        if (bAlive)
        {
            Update_Inputs();
            Update_RefreshStun();
            Update_Timers();
        }
    }

    protected void Update_RefreshStun()
    {
        if (!canMove)
        {
            // This block runs every frame while canMove is false, so stunTimeLeft keeps dropping
            // below zero and the check repeats; canMove returns on the first frame the character
            // is neither held nor dodging.
            stunTimeLeft -= Time.deltaTime;
            if (stunTimeLeft <= 0)
            {
                bFlagCanStunWithVelocity = true;
                anim.SetBool("Stun", false);
                if (!isHeldBySomeone && !inDodge)
                    canMove = true;
            }
        }
    }

    protected void Update_Inputs()
    {
        if (playerOwner != null && playerOwner.Actions != null)
        {
            if (canMove)
            {
                // Movement and rotation need canMove, but CheckAction runs regardless, so a held
                // or stunned character can still press for defense or answer combo steps with Red
                // and Green.
                CheckMovementInputs();
                CheckRotateInputs();
            }
            CheckAction();
        }
    }

    protected void Update_Timers()
    {
        //Check Timers
        if (bDoublePressing && doublePressEndTime <= Time.time)
        {
            bDoublePressing = false;
        }
        
        // While bIsTimerSplat is set, splatTime counts down in seconds; resetting it to -1 and
        // clearing the flag makes PerformSplat run only once.
        if (bIsTimerSplat)
        {
            splatTime -= Time.deltaTime;
            if (splatTime <= 0)
            {
                splatTime = -1f;
                bIsTimerSplat = false;
                PerformSplat();
            }
        }
    }

    protected void Prepare_Combo()
    {
        // Each step gets a random code and the sprite of its matching prompt; the first image is
        // lit white and the rest grey to mark the current step.
        canvasHolder.SetActive(true);
        this.ComboButtons = new int[ComboSize];
        this.Images = GetComponentsInChildren<ComboInput>();
        bIsPerformingCombo = true;
        for (int i = 0; i < ComboSize; i++)
        {
            // Integer Random.Range excludes the upper bound, so codes are 0 to 3.
            int random = Random.Range(0, 4);
            ComboButtons[i] = random;
            this.Images[i].ComboImage.enabled = true;
            if (i == 0)
            {
                this.Images[i].ComboImage.color = new Color(1, 1, 1);
            }
            else
            {
                this.Images[i].ComboImage.color = new Color(0.5f, 0.5f, 0.5f);
            }
            
            if (random == 0)
            {
                this.Images[i].GetComponent<Image>().sprite = uiX.GetComponent<SpriteRenderer>().sprite;
            }
            else if (random == 1)
            {
                this.Images[i].GetComponent<Image>().sprite = uiY.GetComponent<SpriteRenderer>().sprite;
            }
            else if (random == 2)
            {
                this.Images[i].GetComponent<Image>().sprite = uiB.GetComponent<SpriteRenderer>().sprite;
            }
            else if (random == 3)
            {
                this.Images[i].GetComponent<Image>().sprite = uiA.GetComponent<SpriteRenderer>().sprite;
            }
        }
    }

    /// <summary>
    /// A correct press advances ComboIndex and a wrong one cancels the whole combo, so the player
    /// must press Yellow again. With ComboSize 3, the first two correct presses play "Aaa" and the
    /// third plays "Kaching" and opens the parachute.
    /// </summary>
    protected void Update_Combo(bool bIsSuccessful)
    {
        if (bIsSuccessful)
        {
            ComboIndex++;
            if (ComboIndex >= ComboSize)
            {
                SoundController.inst.PlaySound("Kaching");
                bIsPerformingCombo = false;
                ComboIndex = 0;
                canvasHolder.SetActive(false);
                bHasOpenedParachute = true;
                if (parachute != null)
                {
                    parachute.ParachuteOpened();
                }

                ShowButtonMash(ButtonMash.None);
                // Tints the opened parachute mesh with the owner's colour.
                openedParachute.transform.Find("Parachute").GetComponent<MeshRenderer>().material.SetColor("_Color", PlayerController.inst.playerColors[playerOwner.playerNr]);
                GetComponent<Animator>().Play("Character_OpenParachute");
            }
            else
            {
                SoundController.inst.PlaySound("Aaa");
            }
            
            //Coloring
            for (int i = 0; i < ComboSize; i++)
            {
                // Lights the image for the next step; after completion ComboIndex is back to 0, so
                // the first image is lit while the canvas is hidden.
                if (i == ComboIndex)
                {
                    Images[i].ComboImage.color = new Color(1, 1, 1);
                }
                else
                {
                    Images[i].ComboImage.color = new Color(0.5f, 0.5f, 0.5f);
                }
            }
            
            ShowButtonMash(ButtonMash.None);
        }
        else
        {
            // Stun, OnStartHolding and DieBySplat also call this failure path when no combo is
            // running; then it only hides the prompts and canvas and plays the sound.
            ShowButtonMash(ButtonMash.None);
            SoundController.inst.PlaySound("Eee");
            bIsPerformingCombo = false;
            ComboIndex = 0;
            canvasHolder.SetActive(false);
        }
    }

    protected void CheckMovementInputs()
    {
        Vector2 movement = new Vector2(playerOwner.Actions.Move.X, playerOwner.Actions.Move.Y);
        if (movement != Vector2.zero)
        {
            Vector2 finalForce = movement * movementForce;
            // Scaling by deltaTime keeps the push per second the same at any frame rate.
            rb2d.AddForce(finalForce * Time.deltaTime);
        }
    }

    protected void CheckRotateInputs()
    {
        if (playerOwner.Actions.Rotate.X != 0)
        {
            // Rotate.X is positive for RotateLeft, and positive torque turns a 2D body
            // counter-clockwise.
            rb2d.AddTorque(torqueForce * playerOwner.Actions.Rotate.X * Time.deltaTime);
        }
    }

    protected void PerformSplat()
    {
        // Swaps the normal body and mask sprites for the splat ones and tints the splat mask with
        // the owner's colour.
        mask.enabled = false;
        splatMask.enabled = true;

        body.enabled = false;
        splatBody.enabled = true;

        splatMask.GetComponent<SpriteRenderer>().color = PlayerController.inst.playerColors[playerOwner.playerNr];
        
        ShowButtonMash(ButtonMash.None);
    }

    protected void CheckAction()
    {
        // The else-if chain handles at most one button per frame; a Blue press blocked by canMove
        // falls through to the later checks, but one blocked by the Blue timer does not.
        if (lastInteraction == null)
        {
            if (playerOwner.Actions.Blue.WasPressed && canMove)
            {
                if (nextBlueAction <= Time.time)
                {
                    OnBlueAction();
                }
            }
            else if (playerOwner.Actions.Green.WasPressed && !holding)
            {
                OnGreenAction();
            }
            else if (playerOwner.Actions.Yellow.WasPressed && canMove)
            {
                OnYellowAction();
            }
            else if (playerOwner.Actions.Red.WasPressed)
            {
                OnRedAction();
            }
        }
        else
        {
            // The holder's Blue only starts the punch animation, and the offense is sent later in
            // OnPanchAnimNotify; the held character's Blue counts as defense at once.
            if (playerOwner.Actions.Blue.WasPressed)
            {
                if (holding)
                {
                    if(!bFlagIsPunching)
                    {
                        bFlagIsPunching = true;
                        anim.SetTrigger("Punch");
                    }
                    
                }
                else
                {
                    lastInteraction.PressForDefense();
                }
            }
        }
    }

    public void OnPanchAnimNotify()
    {
        // Clearing the flag lets the next Blue press start another punch.
        bFlagIsPunching = false;
        if (lastInteraction != null)
        {
            lastInteraction.PressForOffense();
        }
        GameObject bloodInst = GameObject.Instantiate(bloodEffect, transform.position, transform.rotation);
        // The blood effect is destroyed after bloodEffectTime seconds.
        GameObject.Destroy(bloodInst, bloodEffectTime);
    }

    protected void OnBlueAction()
    {
        if (bIsPerformingCombo)
        {
            bool isSuccessful = this.ComboButtons[this.ComboIndex] == 0;
            Update_Combo(isSuccessful);
        }
        else
        {
            // Grab toggle; the Blue timer is armed even with no item in reach, so presses stay
            // rate-limited.
            if (currentItem != null)
            {
                if (!holding)
                    StartHoldingItem();
                else
                    StopHoldingItem();
            }
            AddBlueActionTimer();
        }
    }

    protected void OnGreenAction()
    {
        if (bIsPerformingCombo)
        {
            bool isSuccessful = this.ComboButtons[this.ComboIndex] == 3;
            Update_Combo(isSuccessful);
        }
        else
        {
            // A second Green press within doubleDashPress seconds counts as a dodge, which dashes
            // even while the first press's dash cooldown runs. Each press still needs movement.
            bool bIsDodge = false;
            // Example with doubleDashPress 0.3: a press at t=5 opens a window until 5.3, and a
            // press at 5.2 dodges; after a dodge the window is cleared, so a third press starts a
            // new window.
            if (!bDoublePressing)
            {
                StartDoublePressTimer();
            }
            else
            {
                bIsDodge = true;
                bDoublePressing = false;
                doublePressEndTime = 0;
            }
            if (canMove && !inDodge && (bIsDodge || nextDashTime <= Time.time))
            {
                DoDash();
                if (bIsDodge)
                {
                    OnDodgeStart();
                }
            }
        }
    }

    protected void DoDash()
    {
        Vector2 dir = new Vector2(playerOwner.Actions.Move.X, playerOwner.Actions.Move.Y).normalized;
        rb2d.AddForce(dir * dashFore);
        // The cooldown starts even when the stick is idle and no force is applied.
        nextDashTime = Time.time + dashCooldownTime;
        anim.SetTrigger("Dash");
        // Zeroing spin first keeps leftover angular velocity from turning the body away from the
        // dash direction.
        rb2d.angularVelocity = 0;
        RotateToVector(dir);
    }

    protected void RotateToVector(Vector2 direction)
    {
        // Vector2.Angle is unsigned, 0 to 180 degrees, and z rotation is counter-clockwise, so
        // rightward directions get a negative angle: (1,0) gives -90 and (-1,0) gives 90.
        float rotAngle = Vector2.Angle(Vector3.up, direction);
        if (direction.x > 0)
        {
            rotAngle *= -1;
        }
        rb2d.MoveRotation(rotAngle);
    }

    protected void StartDoublePressTimer()
    {
        doublePressEndTime = Time.time + doubleDashPress;
        bDoublePressing = true;
    }

    void OnYellowAction()
    {
        if (bIsPerformingCombo)
        {
            bool isSuccessful = this.ComboButtons[this.ComboIndex] == 1;
            Update_Combo(isSuccessful);
        }
        else if (HasParachute())
        {
            OpenParachute();
        }
    }

    void OnRedAction()
    {
        if (bIsPerformingCombo)
        {
            bool isSuccessful = this.ComboButtons[this.ComboIndex] == 2;
            Update_Combo(isSuccessful);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // While holding, the target stays fixed; otherwise the most recently entered IHoldable
        // replaces the current one, and leaving clears it only if it is that same item.
        if (!holding)
        {
            IHoldable touchedItem = other.GetComponentInChildren<IHoldable>();
            if (touchedItem != null)
            {
                if (currentItem != touchedItem)
                {
                    currentItem = touchedItem;
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (!holding)
        {
            IHoldable touchedItem = other.GetComponentInChildren<IHoldable>();
            if (currentItem == touchedItem)
            {
                currentItem = null;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Only this body's velocity counts. Example with minAngleToStun 60: moving 45 degrees off
        // the line to the other player at speed 1 or more stuns it.
        if (coll.gameObject.tag == "Player" && bFlagCanStunWithVelocity)
        {
            PlayerCharacter otherPlayer = coll.gameObject.GetComponent<PlayerCharacter>();
            float angleToPlayer = Vector2.Angle(otherPlayer.transform.position - transform.position, this.rb2d.velocity);
            if (angleToPlayer <= minAngleToStun)
            {
                if (rb2d.velocity.magnitude >= velocityDifferenceToStun)
                {
                    Debug.Log("Stunuje z magnitude: " + rb2d.velocity.magnitude);
                    // Passing false keeps the stunned player from stunning others by ramming until
                    // its own stun ends.
                    otherPlayer.Stun(stunTimeAfterCollision, false);
                }
            }
        }
    }

    protected void OnHoldClick()
    {
        // Same toggle as the grab step in OnBlueAction, without the combo check or Blue timer.
        if (currentItem != null)
        {
            if(!holding)
                StartHoldingItem();
            else
                StopHoldingItem();
        }
    }

    protected void StartHoldingItem()
    {
        // Holding is set for any item, but only a character gets an interaction and is moved and
        // parented to the item holder.
        holding = true;
        anim.SetBool("Hold", true);
        if (currentItem != null && currentItem.IsCharacter())
        {
            ShowButtonMash(ButtonMash.X);
            // A fresh interaction is handed to the held character, which subscribes its own
            // OnInteractionEnd, so both sides are told when it ends.
            lastInteraction = new PlayerInteraction();
            currentItem.OnStartHolding(lastInteraction);
            currentItem.SetupPosition(itemHolder.transform.position);
            currentItem.SetupParent(itemHolder.transform);
            lastInteraction.EventOnActionEnd += OnInteractionEnd;
        }
    }

    protected void StopHoldingItem()
    {
        if (holding)
        {
            bFlagIsPunching = false;
            anim.SetBool("Hold", false);
            // Called while the item still sits at the item holder, so the push points from this
            // character's centre toward that holder.
            currentItem.OnStopHolding(transform.position);
            // The item is set at the holder's x and y with z forced to 0 before it is unparented.
            Vector3 newItemPos = new Vector3(itemHolder.transform.position.x, itemHolder.transform.position.y, 0);
            currentItem.SetupPosition(newItemPos);
            currentItem.SetupParent(null);
            holding = false;
            currentItem = null;
            ShowButtonMash(ButtonMash.None);
            if (lastInteraction != null)
            {
                lastInteraction = null;
            }
        }
    }
    

    public void OnStartHolding(PlayerInteraction interaction)
    {
        // Being grabbed cancels any combo and releases whatever this character held.
        Update_Combo(false);
        isHeldBySomeone = true;
        StopHoldingItem();
        // Kinematic while held so physics does not pull it away from the holder; it moves to layer
        // 9 here and to layer 10 on release.
        rb2d.isKinematic = true;
        rb2d.gameObject.layer = 9;
        canMove = false;
        ShowButtonMash(ButtonMash.X);
        if (interaction != null)
        {
            lastInteraction = interaction;
            lastInteraction.EventOnActionEnd += OnInteractionEnd;
        }
    }

    public void OnStopHolding(Vector3 ownerLocation)
    {
        rb2d.isKinematic = false;
        rb2d.gameObject.layer = 10;
        isHeldBySomeone = false;
        ShowButtonMash(ButtonMash.None);
        // Example: holder at (0,0), this at (1,0) and forceOnStopHolding 100 give a force of
        // (100,0).
        Vector2 throwDirection = transform.position - ownerLocation;
        rb2d.AddForce(throwDirection * forceOnStopHolding);
        if (lastInteraction != null)
        {
            lastInteraction = null;
        }
    }

    public void SetupPosition(Vector3 newPosition)
    {
        transform.position = newPosition;
    }

    public void SetupParent(Transform newParent)
    {
        transform.SetParent(newParent);
    }

    public void GetParachute(Parachute newParachute)
    {
        parachute = newParachute;
        // Shows the Y prompt, the button that starts the combo.
        ShowButtonMash(ButtonMash.Y);
    }

    public void DropParachute()
    {
        if (parachute != null)
        {
            // No effect when no parachute is carried.
            parachute.OnPlayerLostParachute(Vector2.left);
            SoundController.inst.PlaySound("Pdrop");
            ShowButtonMash(ButtonMash.None);
            parachute = null;
        }
    }

    protected void OnDodgeStart()
    {
        if (anim != null)
            anim.SetTrigger("Dodge");
        SoundController.inst.PlaySound("Dodge");
        // With the collider off, the character can take no collisions or triggers until OnDodgeEnd
        // restores it.
        circleCollider.enabled = false;
        inDodge = true;
        canMove = false;
    }

    public void OnDodgeEnd()
    {
        circleCollider.enabled = true;
        inDodge = false;
        canMove = true;
    }

    public bool CanBeHold()
    {
        // A dodging character cannot be grabbed.
        return !inDodge;
    }

    public void Die()
    {
        // Zeroing velocity and turning off simulation stops the body in place before the
        // interaction and holds are released.
        rb2d.velocity = Vector2.zero;
        rb2d.simulated = false;
        bAlive = false;
        if (gibsPrefab != null)
        {
            Instantiate(gibsPrefab, transform.position, transform.rotation);
        }
        if (lastInteraction != null)
        {
            lastInteraction.ForceInteractionEnd(false);
        }
        DropParachute();
        StopHoldingItem();
        // Runs the held-character release on itself as well, so it is non-kinematic and back on
        // layer 10 before being deactivated.
        OnStopHolding(transform.position);
        
        ShowButtonMash(ButtonMash.None);
        // Integer Random.Range excludes the upper bound, so this picks "Death1" or "Death2".
        int r = Random.Range(1, 3);
        SoundController.inst.PlaySound("Death" + r);
        CameraController.inst.Shake(1);
        // Deactivating the object triggers OnDisable, which destroys the action set and removes
        // the event handlers.
        gameObject.SetActive(false);
    }

    protected void OnGameEnded()
    {
        if (!bHasOpenedParachute)
        {
            DieBySplat();
        }
    }

    /// <summary>
    /// Unlike Die, the object stays active so the splat animation and effect can play.
    /// </summary>
    public void DieBySplat()
    {
        Update_Combo(false);
        rb2d.velocity = Vector2.zero;
        rb2d.simulated = false;
        bAlive = false;
        
        if (lastInteraction != null)
        {
            lastInteraction.ForceInteractionEnd(false);
        }

        if (splatEffect != null)
        {
            Vector3 newRot = transform.eulerAngles;
            // The effect gets a random z rotation from 0 to 360 degrees and is placed 0.1 further
            // along z.
            newRot.z = Random.Range(0f, 360f);
            Vector3 newPos = transform.position;
            newPos.z += 0.1f;
            GameObject.Instantiate(splatEffect, newPos, Quaternion.Euler(newRot));
        }
        
        canMove = false;
        ShowButtonMash(ButtonMash.None);
        StopHoldingItem();

        anim.SetTrigger("Splat");
        SoundController.inst.PlaySound("Splat");
        int r = Random.Range(1, 3);
        SoundController.inst.PlaySound("Death" + r);
        CameraController.inst.Shake(1);
    }
    
    public void Stun(float time, bool canStunWithVelocity = true)
    {
        // Passing true leaves the flag as it is, so only collision stuns block ramming.
        if(!canStunWithVelocity)
            bFlagCanStunWithVelocity = false;
        stunTimeLeft = time;
        canMove = false;
        anim.SetBool("Stun", true);
        DropParachute();
        ShowButtonMash(ButtonMash.None);
        Update_Combo(false);
    }

    public float GetForceMultiplier()
    {
        // Always 1 for a character.
        return 1f;
    }

    public void ShowButtonMash(ButtonMash mashType)
    {
        // The B prompt is not touched here, and ButtonMash.None leaves all three hidden.
        uiX.SetActive(false);
        uiA.SetActive(false);
        uiY.SetActive(false);
        if (mashType == ButtonMash.A)
        {
            uiA.SetActive(true);
        }
        else if (mashType == ButtonMash.X)
        {
            uiX.SetActive(true);
        }
        else if (mashType == ButtonMash.Y)
        {
            uiY.SetActive(true);
        }
    }

    public bool IsCharacter()
    {
        return true;
    }

    /// <summary>
    /// Both participants receive this: if the attacker won, the holder releases and the held one is
    /// stunned; otherwise the holder releases and the held one is pushed along its up direction
    /// with dashFore.
    /// </summary>
    public void OnInteractionEnd(bool attackerWon)
    {
        if (attackerWon)
        {
            if (holding)
            {
                StopHoldingItem();
            }
            else
            {
                Stun(stunTimeWhenPunched);
                SoundController.inst.PlaySound("Stun");
                CameraController.inst.Shake(1);
            }
        }
        else
        {
            if (holding)
            {
                StopHoldingItem();
            }
            else
            {
                rb2d.AddForce(transform.up * dashFore);
            }
        }
        lastInteraction = null;
    }

    public bool HasParachute()
    {
        if (parachute == null)
            return false;
        return true;
    }

    public void OpenParachute()
    {
        // Without an opened-parachute object, no combo starts and only an error is logged.
        if (openedParachute != null)
        {
            Prepare_Combo();
            SoundController.inst.PlaySound("POpen");
        }
        else
        {
            Debug.LogError("No parachute for player set!");
        }
    }

    public void SetParachuteAsOpened()
    {
        // Freezes the animator before hiding the character.
        GetComponent<Animator>().speed = 0f;
        gameObject.SetActive(false);
        
    }

    protected void AddBlueActionTimer()
    {
        nextBlueAction = Time.time + blueActionDelayTime;
    }
}
