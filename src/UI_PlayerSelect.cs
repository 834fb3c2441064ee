/*
 * Keeps the player-select screen in step with joins, leaves, ready changes and game state. A
 * player number nr indexes both playerImages and playerReady. Joining shows the slot and tints it
 * in the player's colour, and leaving hides its image. Ready changes show or hide the ready text
 * only during PlayerSelect. Leaving PlayerSelect hides the prompt and all ready texts, the
 * parachute-fight panel shows only during ParachuteFight, and reaching Falling hides the whole
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayerSelect : MonoBehaviour
{
    public Text pressAToPlay;
    public Image[] playerImages;
    public Text[] playerReady;
    public GameObject paratchureFight;

    protected void Awake()
    {
        PlayerController.EventOnPlayerJoin += OnPlayerJoin;
        PlayerController.EventOnPlayerLeft += OnPlayerLeft;
        Player.EventOnPlayerReadyStatus += OnPlayerReadyStatusChange;
        GameController.EventOnStateChanged += OnStateChanged;
        // Every slot starts hidden and only appears once a join event arrives.
        DisableMasks();
    }

    protected void OnDisable()
    {
        PlayerController.EventOnPlayerJoin -= OnPlayerJoin;
        PlayerController.EventOnPlayerLeft -= OnPlayerLeft;
        Player.EventOnPlayerReadyStatus -= OnPlayerReadyStatusChange;
        GameController.EventOnStateChanged -= OnStateChanged;
    }

    protected void DisableMasks()
    {
        foreach (Image image in playerImages)
        {
            image.gameObject.SetActive(false);
        }
        foreach (Text readyText in playerReady)
        {
            readyText.gameObject.SetActive(false);
        }
        paratchureFight.SetActive(false);
    }

    protected void OnPlayerJoin(int nr)
    {
        // The colour comes from PlayerController's playerColors at the same index, so that list
        // must cover every joined nr.
        SetActivePlayer(nr, PlayerController.inst.playerColors[nr]);
    }

    protected void OnPlayerLeft(int nr)
    {
        SetDeactivePlayer(nr);
    }

    protected void OnPlayerReadyStatusChange(int nr, bool status)
    {
        if (GameController.state == GameState.PlayerSelect)
        {
            playerReady[nr].gameObject.SetActive(status);
        }
        // The click plays whenever a player becomes ready, even outside PlayerSelect, where the
        // text stays hidden.
        if (status)
        {
            SoundController.inst.PlaySound("click2");
        }
    }

    public void SetActivePlayer(int nr, Color color)
    {
        // Only the length of playerImages is checked, so playerReady needs at least as many
        // entries. A number past the images is ignored.
        if (nr < playerImages.Length)
        {
            playerImages[nr].gameObject.SetActive(true);
            playerImages[nr].color = color;
            playerReady[nr].color = color;
        }
    }

    public void SetDeactivePlayer(int nr)
    {
        if (nr < playerImages.Length)
        {
            // Leaving hides only the image; the slot's ready text keeps its current state.
            playerImages[nr].gameObject.SetActive(false);
        }
    }

    public void OnStateChanged(GameState state)
    {
        if (state != GameState.PlayerSelect)
        {
            pressAToPlay.gameObject.SetActive(false);
            foreach (Text readyText in playerReady)
            {
                readyText.gameObject.SetActive(false);
            }
        }

        if (state == GameState.ParachuteFight)
        {
            paratchureFight.SetActive(true);
        }
        else
        {
            paratchureFight.SetActive(false);
        }

        if (state == GameState.Falling)
        {
            // Deactivating this object triggers OnDisable, which unsubscribes every handler, so
            // the screen stops reacting to any later event.
            gameObject.SetActive(false);
        }
    }
}
