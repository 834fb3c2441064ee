/*
 * Keeps the end-screen holder hidden from Awake until BackgroundController raises its game-end
 * event, then shows it.
 */
using UnityEngine;

public class UI_EndScreen : MonoBehaviour
{
    public GameObject holder;

    protected void Awake()
    {
        holder.SetActive(false);
        BackgroundController.EventOnGameEnd += OnGameEnd;
    }

    protected void OnGameEnd()
    {
        holder.SetActive(true);
    }

    protected void OnDisable()
    {
        BackgroundController.EventOnGameEnd -= OnGameEnd;
    }
}
