/*
 * Declares the fifteen button actions and two stick directions that one player has. Two factories
 * each build a fresh set with those same actions but different bindings: keys for the keyboard
 * player, controls for a pad. The keyboard set leaves L1 and R1 unbound, while the controller set
 * binds all fifteen.
 */
using InControl;

/// <summary>
/// One player's actions, bound either to the keyboard or to a controller.
/// </summary>
public class PlayerActions : PlayerActionSet
{
    public PlayerAction Confirm;
    public PlayerAction Start;
    public PlayerAction Action3;
    public PlayerAction Grab;
    public PlayerAction RGrab;
    public PlayerAction L1;
    public PlayerAction R1;
    public PlayerAction Left;
    public PlayerAction Right;
    public PlayerAction Up;
    public PlayerAction Down;
    public PlayerAction RLeft;
    public PlayerAction RRight;
    public PlayerAction RUp;
    public PlayerAction RDown;
    public PlayerTwoAxisAction Direction;
    public PlayerTwoAxisAction RDirection;

    public PlayerActions()
    {
        Confirm = CreatePlayerAction("Confirm");
        Start = CreatePlayerAction("Start");
        Action3 = CreatePlayerAction("Action3");
        Grab = CreatePlayerAction("Grab");
        RGrab = CreatePlayerAction("RGrab");
        L1 = CreatePlayerAction("L1");
        R1 = CreatePlayerAction("R1");
        Left = CreatePlayerAction("Left");
        Right = CreatePlayerAction("Right");
        Up = CreatePlayerAction("Up");
        Down = CreatePlayerAction("Down");
        RLeft = CreatePlayerAction("RLeft");
        RRight = CreatePlayerAction("RRight");
        RUp = CreatePlayerAction("RUp");
        RDown = CreatePlayerAction("RDown");
        // The argument order is negative X, positive X, negative Y, positive Y, so Direction reads
        // right minus left and up minus down; swapping Down and Up would invert its Y.
        Direction = CreateTwoAxisPlayerAction(Left, Right, Down, Up);
        RDirection = CreateTwoAxisPlayerAction(RLeft, RRight, RDown, RUp);
    }

    // K, I, L and O are left free: P2Hitter reads them itself.
    public static PlayerActions KeyboardBindings()
    {
        // No key is bound to L1 or R1, so those actions stay released for a keyboard player.
        var actions = new PlayerActions();
        actions.Confirm.AddDefaultBinding(Key.Space);
        actions.Start.AddDefaultBinding(Key.Return);
        actions.Action3.AddDefaultBinding(Key.F);
        actions.Grab.AddDefaultBinding(Key.Q);
        actions.RGrab.AddDefaultBinding(Key.E);
        actions.Left.AddDefaultBinding(Key.A);
        actions.Right.AddDefaultBinding(Key.D);
        actions.Up.AddDefaultBinding(Key.W);
        actions.Down.AddDefaultBinding(Key.S);
        actions.RLeft.AddDefaultBinding(Key.LeftArrow);
        actions.RRight.AddDefaultBinding(Key.RightArrow);
        actions.RUp.AddDefaultBinding(Key.UpArrow);
        actions.RDown.AddDefaultBinding(Key.DownArrow);
        return actions;
    }

    /// <summary>
    /// Each stick direction is its own action, so a stick pushed half left gives Left a value of
    /// 0.5 and Direction an X of -0.5.
    /// </summary>
    public static PlayerActions ControllerBindings()
    {
        var actions = new PlayerActions();
        actions.Confirm.AddDefaultBinding(InputControlType.Action1);
        actions.Action3.AddDefaultBinding(InputControlType.Action3);
        actions.Start.AddDefaultBinding(InputControlType.Start);
        // The triggers drive Grab and RGrab, the same actions that Q and E drive in the keyboard
        // set.
        actions.Grab.AddDefaultBinding(InputControlType.LeftTrigger);
        actions.RGrab.AddDefaultBinding(InputControlType.RightTrigger);
        actions.L1.AddDefaultBinding(InputControlType.LeftBumper);
        actions.R1.AddDefaultBinding(InputControlType.RightBumper);
        actions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        actions.Right.AddDefaultBinding(InputControlType.LeftStickRight);
        actions.Up.AddDefaultBinding(InputControlType.LeftStickUp);
        actions.Down.AddDefaultBinding(InputControlType.LeftStickDown);
        actions.RLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        actions.RRight.AddDefaultBinding(InputControlType.RightStickRight);
        actions.RUp.AddDefaultBinding(InputControlType.RightStickUp);
        actions.RDown.AddDefaultBinding(InputControlType.RightStickDown);
        return actions;
    }
}
