/*
 * Moves the game through GameState, keeping the current state in a static field that other scripts
 * read, such as BackgroundController. Awake sets PlayerSelect, and a ready report from a player
 * moves the game to WaitingForParachute once every joined player is ready. SetState records the
 * new state, prepares what that state needs and then raises EventOnStateChanged. After
 * ParachuteFight has run for parachuteFightTime seconds, Update picks the winners and enters
 * Falling, which starts both spawners and the parachute. BackgroundController's EventOnGameEnd
 * stops the spawners again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the game's states: the lobby until every joined player is ready, the plane sequence, the
/// parachute fight for parachuteFightTime seconds, then the fall.
/// </summary>
public class GameController : MonoBehaviour
{
    public delegate void StateChanged(GameState newState);
    public static event StateChanged EventOnStateChanged;

    public static GameController inst;
    public static GameState state;

    public float parachuteFightTime = 3f;
    public DebrisSpawner debrisSpawner;
    public ItemSpawner itemSpawner;
    public GameObject parachute;

    protected float parachuteFightEnd;

    protected void Awake()
    {
        inst = this;
        state = GameState.PlayerSelect;
        Player.EventOnPlayerReadyStatus += OnPlayerReadyStatus;
        BackgroundController.EventOnGameEnd += OnGameEnd;
    }

    protected void OnDisable()
    {
        Player.EventOnPlayerReadyStatus -= OnPlayerReadyStatus;
        BackgroundController.EventOnGameEnd -= OnGameEnd;
    }

    protected void OnPlayerReadyStatus(int playerNr, bool ready)
    {
        if (state == GameState.PlayerSelect && PlayerController.inst.players.TrueForAll(p => p.ready))
        {
            SetState(GameState.WaitingForParachute);
        }
    }

    protected void Update()
    {
        if (state == GameState.ParachuteFight && parachuteFightEnd <= Time.time)
        {
            // Every player with the most presses wins, so a tie gives several winners.
            int mostPoints = 0;
            foreach (Player player in PlayerController.inst.players)
            {
                if (player.parachuteFightPoints > mostPoints)
                {
                    mostPoints = player.parachuteFightPoints;
                }
            }
            foreach (Player player in PlayerController.inst.players)
            {
                player.parachuteFightWon = player.parachuteFightPoints == mostPoints;
            }
            SetState(GameState.Falling);
        }
    }

    public void SetState(GameState newState)
    {
        state = newState;
        if (state == GameState.ParachuteFight)
        {
            // Update compares this time stamp with Time.time, so the fight lasts
            // parachuteFightTime seconds from this call.
            parachuteFightEnd = Time.time + parachuteFightTime;
        }
        else if (state == GameState.Falling)
        {
            debrisSpawner.bIsActive = true;
            itemSpawner.bIsActive = true;
            // MainScene leaves the parachute inactive, so this is its first activation and the
            // point where its Awake runs.
            parachute.SetActive(true);
        }
        // The event is raised after the fields are set, so listeners already see the new state and
        // the active spawners.
        if (EventOnStateChanged != null) EventOnStateChanged(state);
    }

    protected void OnGameEnd()
    {
        debrisSpawner.bIsActive = false;
        itemSpawner.bIsActive = false;
    }

    public void ResetGame()
    {
        // This reloads whichever scene is active, by its name.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
