using UnityEngine;

/// <summary>
/// Tracks the fall: gameProgress goes from 0 to 1 over fallTime seconds at normal gameSpeed, and the
/// game ends on reaching 1. An opened parachute speeds up the fall for everyone else.
/// </summary>
public class BackgroundController : MonoBehaviour
{
    public delegate void GameEnd();
    public static event GameEnd EventOnGameEnd;

    public static BackgroundController inst;

    public float gameProgress = 0f;
    public float gameSpeed = 1f;
    public float fallTime = 60f;
    public float speedAfterParachute = 3f;

    protected bool gameEnded = false;

    protected void Awake()
    {
        inst = this;
        Parachute.OnParachuteOpened += OnParachuteOpened;
    }

    protected void OnDisable()
    {
        Parachute.OnParachuteOpened -= OnParachuteOpened;
    }

    protected void OnParachuteOpened()
    {
        gameSpeed = speedAfterParachute;
    }

    protected void Update()
    {
        if (GameController.state == GameState.Falling && !gameEnded)
        {
            gameProgress += Time.deltaTime * gameSpeed / fallTime;
            if (gameProgress >= 1f)
            {
                gameProgress = 1f;
                gameEnded = true;
                if (EventOnGameEnd != null) EventOnGameEnd();
            }
        }
    }
}
