/*
 * Defines one InControl action set with four colour buttons, Start, and directional actions that
 * feed two two-axis actions, Move and Rotate. Two factories bind a new set either to keyboard keys
 * or to gamepad controls. Any binding added to a directional action also drives its axis.
 */
using InControl;

public class PlayerInputs : PlayerActionSet
{
    public PlayerAction Green;
    public PlayerAction Red;
    public PlayerAction Blue;
    public PlayerAction Yellow;
    public PlayerAction MoveLeft;
    public PlayerAction MoveRight;
    public PlayerAction MoveUp;
    public PlayerAction MoveDown;
    public PlayerAction RotateLeft;
    public PlayerAction RotateRight;
    public PlayerAction RotateUp;
    public PlayerAction RotateDown;
    public PlayerAction Start;

    public PlayerTwoAxisAction Move;
    public PlayerTwoAxisAction Rotate;

    public PlayerInputs()
    {
        Green = CreatePlayerAction("Green");
        Red = CreatePlayerAction("Red");
        Blue = CreatePlayerAction("Blue");
        Yellow = CreatePlayerAction("Yellow");
        MoveLeft = CreatePlayerAction("Left");
        MoveRight = CreatePlayerAction("Right");
        MoveUp = CreatePlayerAction("Up");
        MoveDown = CreatePlayerAction("Down");
        Start = CreatePlayerAction("Start");

        // Arguments go in the order negative X, positive X, negative Y, positive Y, so Move.X is
        // positive for right and Move.Y is positive for up.
        Move = CreateTwoAxisPlayerAction(MoveLeft, MoveRight, MoveDown, MoveUp);

        RotateLeft = CreatePlayerAction("RotateLeft");
        RotateRight = CreatePlayerAction("RotateRight");
        RotateUp = CreatePlayerAction("RotateUp");
        RotateDown = CreatePlayerAction("RotateDown");

        // Right and left are given in the reverse order, so Rotate.X is positive for RotateLeft;
        // PlayerCharacter feeds that sign straight into AddTorque.
        Rotate = CreateTwoAxisPlayerAction(RotateRight, RotateLeft, RotateDown, RotateUp);
    }

    public static PlayerInputs CreateWithKeyboardBindings()
    {
        var playerActions = new PlayerInputs();
        // Colour buttons map to E, R, Q and F, movement to WASD and rotation to the arrow keys.
        playerActions.Green.AddDefaultBinding(Key.E);
        playerActions.Red.AddDefaultBinding(Key.R);
        playerActions.Blue.AddDefaultBinding(Key.Q);
        playerActions.Yellow.AddDefaultBinding(Key.F);

        playerActions.MoveUp.AddDefaultBinding(Key.W);
        playerActions.MoveDown.AddDefaultBinding(Key.S);
        playerActions.MoveLeft.AddDefaultBinding(Key.A);
        playerActions.MoveRight.AddDefaultBinding(Key.D);

        playerActions.RotateUp.AddDefaultBinding(Key.UpArrow);
        playerActions.RotateDown.AddDefaultBinding(Key.DownArrow);
        playerActions.RotateLeft.AddDefaultBinding(Key.LeftArrow);
        playerActions.RotateRight.AddDefaultBinding(Key.RightArrow);

        playerActions.Start.AddDefaultBinding(Key.Return);

        return playerActions;
    }

    public static PlayerInputs CreateWithJoystickBindings()
    {
        var playerActions = new PlayerInputs();
        // Action1 to Action4 are InControl's generic face-button positions.
        playerActions.Green.AddDefaultBinding(InputControlType.Action1);
        playerActions.Red.AddDefaultBinding(InputControlType.Action2);
        playerActions.Blue.AddDefaultBinding(InputControlType.Action3);
        playerActions.Yellow.AddDefaultBinding(InputControlType.Action4);

        playerActions.MoveUp.AddDefaultBinding(InputControlType.LeftStickUp);
        playerActions.MoveDown.AddDefaultBinding(InputControlType.LeftStickDown);
        playerActions.MoveLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
        playerActions.MoveRight.AddDefaultBinding(InputControlType.LeftStickRight);

        playerActions.RotateUp.AddDefaultBinding(InputControlType.RightStickUp);
        playerActions.RotateDown.AddDefaultBinding(InputControlType.RightStickDown);
        // On a gamepad, left and right rotation come from the bumpers while up and down use the
        // right stick, and PlayerCharacter reads only Rotate.X.
        playerActions.RotateLeft.AddDefaultBinding(InputControlType.LeftBumper);
        playerActions.RotateRight.AddDefaultBinding(InputControlType.RightBumper);
        
        // Second bindings on the same directional actions, so either the left stick or the D-pad
        // moves the character.
        playerActions.MoveUp.AddDefaultBinding(InputControlType.DPadUp);
        playerActions.MoveDown.AddDefaultBinding(InputControlType.DPadDown);
        playerActions.MoveLeft.AddDefaultBinding(InputControlType.DPadLeft);
        playerActions.MoveRight.AddDefaultBinding(InputControlType.DPadRight);
        
        playerActions.Start.AddDefaultBinding(InputControlType.Start);

        return playerActions;
    }
}
