using InControl;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Joins players in the lobby: the keyboard on its Green key, each pad on its Green button, while a
/// slot is free. A pad that is detached takes its player with it and frees the slot.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public delegate void PlayerChange(int nr);
    public static event PlayerChange EventOnPlayerJoin;
    public static event PlayerChange EventOnPlayerLeft;

    public static PlayerController inst;

    public List<Vector3> playerPositions;
    public Color[] playerColors;
    public GameObject playerPrefab;
    public List<Player> players = new List<Player>();

    protected PlayerInputs keyboardListener;
    protected PlayerInputs joystickListener;

    protected void Awake()
    {
        inst = this;
        keyboardListener = PlayerInputs.CreateWithKeyboardBindings();
        joystickListener = PlayerInputs.CreateWithJoystickBindings();
        InputManager.OnDeviceDetached += OnDeviceDetached;
    }

    protected void OnDisable()
    {
        InputManager.OnDeviceDetached -= OnDeviceDetached;
        keyboardListener.Destroy();
        joystickListener.Destroy();
    }

    protected void Update()
    {
        if (GameController.state == GameState.PlayerSelect)
        {
            // The keyboard player is the one without a device.
            if (keyboardListener.Green.WasPressed && FindPlayer(null) == null)
            {
                Join(null);
            }
            if (joystickListener.Green.WasPressed && FindPlayer(InputManager.ActiveDevice) == null)
            {
                Join(InputManager.ActiveDevice);
            }
        }
    }

    protected Player FindPlayer(InputDevice device)
    {
        return players.Find(p => p.Actions.Device == device);
    }

    protected void Join(InputDevice device)
    {
        // The lowest free number, so a slot freed by a leaving player is taken again.
        int nr = 0;
        while (players.Exists(p => p.playerNr == nr))
        {
            nr++;
        }
        if (nr >= playerColors.Length)
        {
            return;
        }
        Player player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity).GetComponent<Player>();
        if (device == null)
        {
            player.Actions = PlayerInputs.CreateWithKeyboardBindings();
        }
        else
        {
            player.Actions = PlayerInputs.CreateWithJoystickBindings();
            player.Actions.Device = device;
        }
        player.playerNr = nr;
        players.Add(player);
        if (EventOnPlayerJoin != null) EventOnPlayerJoin(nr);
    }

    protected void OnDeviceDetached(InputDevice device)
    {
        Player player = FindPlayer(device);
        if (player != null)
        {
            players.Remove(player);
            player.Actions.Destroy();
            Destroy(player.gameObject);
            if (EventOnPlayerLeft != null) EventOnPlayerLeft(player.playerNr);
        }
    }
}
