/*
 * Counts button presses in a struggle and raises EventOnActionEnd, saying whether the attacker
 * won, once one side reaches howMuchInputs presses. There are two independent pairs of counters:
 * Pressed tracks A against X, while PressForDefense and PressForOffense track defense against
 * offense. Offense presses also play a punch sound and shake the camera. Counters are never reset,
 * so after a threshold is reached every later press raises the event again.
 */
using UnityEngine;

public class PlayerInteraction
{
    public delegate void OnActionEnd(bool attackerWon);
    public event OnActionEnd EventOnActionEnd;

    private int pressedA = 0;
    private int pressedX = 0;

    private int defenseXPresses = 0;
    private int offenseXPresses = 0;

    protected int howMuchInputs = 5;

    public void Pressed(bool a)
    {
        if (a) pressedA++;
        else pressedX++;

        CheckPressing();
    }

    public void PressForDefense()
    {
        defenseXPresses++;
        CheckPressing();
    }

    public void PressForOffense()
    {
        offenseXPresses++;
        SoundController.inst.PlaySound("Punch");
        CameraController.inst.Shake(0.5f);
        CheckPressing();
    }

    public void ForceInteractionEnd(bool bAttackerWon)
    {
        EventOnActionEnd(bAttackerWon);
    }

    protected void CheckPressing()
    {
        if (EventOnActionEnd != null)
        {
            // A reaching the threshold is a defender win, and X is an attacker win. A is checked
            // first, so with both at 5 the defender wins.
            if (pressedA >= howMuchInputs)
            {
                EventOnActionEnd(false);
            }
            else if (pressedX >= howMuchInputs)
            {
                EventOnActionEnd(true);
            }

            // This pair is checked apart from the A/X pair, so one call can raise the event twice
            // if both pairs are at the threshold.
            if (defenseXPresses >= howMuchInputs)
            {
                EventOnActionEnd(false);
            }
            else if (offenseXPresses >= howMuchInputs)
            {
                EventOnActionEnd(true);
            }
        }
    }
}
