/*
 * Drives the opening presentation of the parachute fight from game state changes. Entering
 * WaitingForParachute shows the plane, fires the animator's Start trigger and the fire effect, and
 * plays an explosion sound. Entering Falling shows the end plane. NotifySpot plays a sound, and
 * NotifyParachuteDrop moves the game into ParachuteFight.
 */
using UnityEngine;
using UnityEngine.UI;


public class ParachuteFightDisplay : MonoBehaviour
{
    protected Animator anim;
    public GameObject fireEffect;

    public GameObject mig;
    public GameObject migEnd;

    protected void Awake()
    {
        anim = GetComponent<Animator>();
        GameController.EventOnStateChanged += OnSetState;
    }

    protected void OnDisable()
    {
        GameController.EventOnStateChanged -= OnSetState;
    }

    protected void OnSetState(GameState state)
    {
        if (state == GameState.WaitingForParachute)
        {
            PlayAnim();
        }
        else if(state == GameState.Falling)
        {
            migEnd.SetActive(true);
        }
    }

    protected void PlayAnim()
    {
        mig.SetActive(true);

        // The Animator must have a trigger parameter named Start.
        anim.SetTrigger("Start");
        fireEffect.SetActive(true);
        SoundController.inst.PlaySound("Explosion");
    }

    public void NotifySpot()
    {
        SoundController.inst.PlaySound("Spot");
    }

    public void NotifyParachuteDrop()
    {
        GameController.inst.SetState(GameState.ParachuteFight);
    }
}
