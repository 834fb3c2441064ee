/*
 * Fills an end-game results canvas: each call to SetPlayerDeaths writes a deaths label for a place
 * from 1 to 4 and spawns that player's avatar prefab under the place's anchor. Start fills two
 * places with fixed values.
 */
using TMPro;
using UnityEngine;

public class cs_EndGameCanvas : MonoBehaviour
{
    [Header("PlayerPrefabs")] public GameObject player1stPrefab;
    public GameObject player2ndPrefab;
    public GameObject player3thPrefab;
    public GameObject player4thPrefab;
    public GameObject playerNonePrefab;

    [Header("References")] public TextMeshProUGUI deaths1stPlayer;
    public GameObject avater1stPlace;
    public TextMeshProUGUI deaths2ndPlayer;
    public GameObject avater2ndPlace;
    public TextMeshProUGUI aeaths3thPlayer;
    public GameObject avater3thPlace;
    public TextMeshProUGUI deaths4thPlayer;
    public GameObject avater4thPlace;
    [Header("PlaceSlots")] public GameObject avater3thSlote;
    public GameObject avater4thSlote;

    void Start()
    {
        // Place 1 gets 10 deaths with player 1, and place 2 gets 44 deaths with player 2.
        SetPlayerDeaths(1, 10, 1);
        SetPlayerDeaths(2, 44, 2);
    }

    void Update()
    {
        
    }

    public void SetPlayerDeaths(int place, int deaths, int playerID)
    {
        // Places outside 1 to 4 change nothing, and each call adds another avatar under the
        // anchor.
        switch (place)
        {
            case 1:
                deaths1stPlayer.text = deaths.ToString() + " X Deaths";
                Instantiate(GetPlayerPrefab(playerID), avater1stPlace.transform);
                break;
            case 2:
                deaths2ndPlayer.text = deaths.ToString() + " X Deaths";
                Instantiate(GetPlayerPrefab(playerID), avater2ndPlace.transform);
                break;
            case 3:
                aeaths3thPlayer.text = deaths.ToString() + " X Deaths";
                Instantiate(GetPlayerPrefab(playerID), avater3thPlace.transform);
                break;
            case 4:
                deaths4thPlayer.text = deaths.ToString() + " X Deaths";
                Instantiate(GetPlayerPrefab(playerID), avater4thPlace.transform);
                break;
        }
    }

    public GameObject GetPlayerPrefab(int playerID)
    {
        // Player IDs 1 to 4 select their own prefab; any other ID, such as 0, gets
        // playerNonePrefab.
        switch (playerID)
        {
            case 1:
                return player1stPrefab;
            case 2:
                return player2ndPrefab;
            case 3:
                return player3thPrefab;
            case 4:
                return player4thPrefab;
            default:
                return playerNonePrefab;
        }
    }
}
