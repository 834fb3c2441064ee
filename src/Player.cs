/*
 * Represents one joined player and turns their button presses into game actions based on the
 * current GameController state. During player select, Green and Red set the ready flag, which is
 * broadcast through a static event. During the parachute fight, Blue counts presses. Start resets
 * the game in any state. When the state becomes Falling, the player spawns a character at the next
 * free position and hands itself to it. Actions must be assigned before the first Update.
 */
using UnityEngine;


public class Player : MonoBehaviour
{
	public delegate void PlayerReady(int playerNr, bool ready);
	/// <summary>
	/// Static event carrying the player number and the new ready flag, raised only when the flag
	/// actually changes.
	/// </summary>
	public static event PlayerReady EventOnPlayerReadyStatus;

	public GameObject playerCharacterPrefab;

    public PlayerInputs Actions { get; set; }
	[HideInInspector]
	public int playerNr = 0;
	[HideInInspector]
	public bool ready = false;
    [HideInInspector]
    public bool parachuteFightWon = false;
    [HideInInspector]
    public int parachuteFightPoints = 0;

    protected bool gameEnded = false;

    protected void Awake()
    {
        Awake_SubscribeToEvents();
    }

    protected void OnGameEnded()
    {
        gameEnded = true;
    }

	protected void Awake_SubscribeToEvents()
	{
		GameController.EventOnStateChanged += OnGameStateChange;
        BackgroundController.EventOnGameEnd += OnGameEnded;
	}

	protected void OnDisable()
	{
		GameController.EventOnStateChanged -= OnGameStateChange;
        BackgroundController.EventOnGameEnd -= OnGameEnded;

    }

	public void SpawnPlayerCharacter()
	{
		// Takes and removes the first free position, so each spawned player gets a different slot.
		// The list must hold at least one position for each player that spawns.
		Vector3 posToSpawn = PlayerController.inst.playerPositions[0];
		PlayerController.inst.playerPositions.RemoveAt(0);
		GameObject playerGO = Instantiate(playerCharacterPrefab, posToSpawn, Quaternion.identity);
		PlayerCharacter character = playerGO.GetComponentInChildren<PlayerCharacter>();
		character.Initialize(this);
	}

    protected void Update()
    {
        // At most one colour button is handled per frame, in the order Green, then Blue, then Red.
        if (Actions.Green.WasPressed)
        {
            Update_GreenButton();
        }
        else if(Actions.Blue.WasPressed)
        {
            Update_BlueButton();
        }
        else if (Actions.Red.WasPressed)
        {
            Update_RedButton();
        }

        // Start is checked separately, so it works alongside a colour press in the same frame.
        if (Actions.Start.WasPressed)
        {
            GameController.inst.ResetGame();
        }

    }
	protected void Update_GreenButton()
    {
        if (GameController.state == GameState.PlayerSelect)
        {
            SetPlayerReady(true);
        }
    }

    protected void Update_BlueButton()
    {
        if (GameController.state == GameState.ParachuteFight)
        {
            // Points grow with each press and have no upper limit; nothing in this class resets
            // them.
            parachuteFightPoints++;
            SoundController.inst.PlaySound("Click");
        }
    }

    protected void Update_RedButton()
    {
		if (GameController.state == GameState.PlayerSelect)
		{
            SetPlayerReady(false);
        }
    }

    protected void SetPlayerReady(bool newReady)
    {
        // Repeated presses with the same value change nothing and raise no event, so listeners
        // only see real changes.
        if (ready != newReady)
        {
            ready = newReady;
            if (EventOnPlayerReadyStatus != null) EventOnPlayerReadyStatus(playerNr, newReady);
        }
    }

	protected void OnGameStateChange(GameState state)
	{
		// Spawning is tied to the Falling state, so each Player spawns once for each time that
		// state is entered.
		if (state == GameState.Falling)
		{
			SpawnPlayerCharacter();
		}
	}
}
