/*
 * Drives one arm of player 0, using the left or right stick and grab button depending on ArmType.
 * The stick steers the arm's Rigidbody velocity inside a local x/y rectangle. Holding grab pushes
 * the arm forward in z and engages its SpringJoint with whatever Rigidbody the trigger last
 * touched, also activating any PushableButton on that body. Update waits until DeviceManager has a
 * player and then takes Players[0].
 */
using UnityEngine;
using InControl;

public class DriverArm : MonoBehaviour
{
    PlayerActions Actions;
    public enum Side
    {
        LEFT,
        RIGHT
    }
    public Side ArmType;

    /// <summary>
    /// Force is applied as a velocity, since it is assigned directly to Body.velocity, not added as
    /// a force.
    /// </summary>
    Vector3 Force;
    public Vector3 MaxForce;
    Vector2 Direction;
    Vector3 Position;
    /// <summary>
    /// Limits for the arm's local x and y. Reaching a limit clamps the position and zeroes that
    /// axis of Force.
    /// </summary>
    public Vector2 BoundsMin;
    public Vector2 BoundsMax;

    Rigidbody Body;
    SpringJoint Joint;

    /// <summary>
    /// force is the stick's acceleration per second, forceMax caps each axis, and drag decays each
    /// axis toward zero per second.
    /// </summary>
    public float force;
    public float forceMax;
    public float drag;

    /// <summary>
    /// Local z where the arm rests when released and where it stops when pushed.
    /// </summary>
    public float zDefault;
    public float zPushed;

    bool isPushing = true;
    bool isGrabbing = true;

    public Rigidbody otherBody;

    private void Awake()
    {
        // Position is captured before ReleaseArm runs. Later, MoveArmPhysics refreshes it every
        // frame, so PushArm anchors at the current position.
        Position = this.transform.localPosition;
        Body = GetComponent<Rigidbody>();
        Joint = GetComponent<SpringJoint>();

        // The arm starts released, with spring 0 and no connected body.
        ReleaseArm();
    }

    void Update()
    {
        if (Actions == null)
        {
            // Players[0] is taken once. Later changes to the list are not picked up because
            // Actions stays set.
            if (DeviceManager.Instance.Players.Count > 0)
            {
                Actions = DeviceManager.Instance.Players[0];
            }
        }
        else
        {
            HandleInput();
        }
    }

    /// <summary>
    /// LEFT uses Grab and Direction, while RIGHT uses RGrab and RDirection.
    /// </summary>
    void HandleInput()
    {
        switch (ArmType)
        {
            case Side.LEFT:
                if (Actions.Grab.WasPressed)
                {
                    PushArm();
                }
                if (Actions.Grab.WasReleased)
                {
                    ReleaseArm();
                }

                MoveArmPhysics(Actions.Direction);
                break;
            case Side.RIGHT:
                if (Actions.RGrab.WasPressed)
                {
                    PushArm();
                }
                if (Actions.RGrab.WasReleased)
                {
                    ReleaseArm();
                }

                MoveArmPhysics(Actions.RDirection);
                break;
        }
    }

    void PushArm()
    {
        isPushing = true;
        // Spring 2000 anchored at the arm's current local position. PushableButton is activated
        // once per press, and only when the touched body carries one.
        Joint.spring = 2000;
        Joint.connectedAnchor = Position;
        Joint.connectedBody = otherBody;

        if (otherBody != null)
        {
            var buttonToActivate = otherBody.GetComponent<PushableButton>();
            if (buttonToActivate != null)
            {
                buttonToActivate.Activate();
            }
        }
    }

    void ReleaseArm()
    {
        isPushing = false;
        // Zeroing Force stops stick motion at once, and spring 0 lets the joint go slack.
        Force = Vector3.zero;
        Joint.spring = 0;
        Joint.connectedBody = null;
    }

    void OnTriggerEnter(Collider other)
    {
        // otherBody becomes null if the collider has no Rigidbody. OnTriggerStay keeps it
        // refreshed while overlapping.
        otherBody = other.GetComponent<Rigidbody>();
    }

    void OnTriggerStay(Collider other)
    {
        otherBody = other.GetComponent<Rigidbody>();
    }

    void OnTriggerExit(Collider other)
    {
        // Only clears when the body that is leaving is the current one, so leaving some other
        // collider keeps the current target.
        if (otherBody == other.GetComponent<Rigidbody>())
        {
            otherBody = null;
        }
    }

    void MoveArmPhysics(PlayerTwoAxisAction Direction)
    {
        // While pushing, z moves forward at 2.5 until local z reaches zPushed. When released, it
        // moves back at -0.5 until it is at or below zDefault.
        if (isPushing)
        {
            if (this.transform.localPosition.z < zPushed)
            {
                Force.z = 2.5f;
            }
            else
            {
                Force.z = 0;
            }
        }
        else
        {
            if (this.transform.localPosition.z > zDefault)
            {
                Force.z = -0.5f;
            }
            else
            {
                Force.z = 0;
            }
        }

        // Drag pulls each axis toward zero without crossing it. For example, with drag 5 and
        // deltaTime 0.02, Force.x 0.06 would become -0.04 and is set to 0.
        if (Force.x > 0)
        {
            Force.x -= drag * Time.deltaTime;
            if (Force.x < 0)
                Force.x = 0;
        }
        else
        {

            Force.x += drag * Time.deltaTime;
            if (Force.x > 0)
                Force.x = 0;
        }
        if (Force.y > 0)
        {
            Force.y -= drag * Time.deltaTime;
            if (Force.y < 0)
                Force.y = 0;
        }
        else
        {
            Force.y += drag * Time.deltaTime;
            if (Force.y > 0)
                Force.y = 0;
        }

        Force.x += force * Direction.X * Time.deltaTime;
        // Y is negated, so pushing the stick up gives negative local y velocity.
        Force.y += force * -Direction.Y * Time.deltaTime;

        // forceMax caps each axis in both directions.
        Force.x = Mathf.Clamp(Force.x, -forceMax, forceMax);
        Force.y = Mathf.Clamp(Force.y, -forceMax, forceMax);

        // Velocity is set in Update, once per rendered frame.
        Body.velocity = Force;

        // The position is read back and clamped directly on the transform. Zeroing that axis of
        // Force stops the next frame from pushing past the limit again.
        Position = this.transform.localPosition;

        if (Position.x < BoundsMin.x)
        {
            Position.x = BoundsMin.x;
            Force.x = 0;
        }
        if (Position.x > BoundsMax.x)
        {
            Position.x = BoundsMax.x;
            Force.x = 0;
        }
        if (Position.y < BoundsMin.y)
        {
            Position.y = BoundsMin.y;
            Force.y = 0;
        }
        if (Position.y > BoundsMax.y)
        {
            Position.y = BoundsMax.y;
            Force.y = 0;
        }

        this.transform.localPosition = Position;
    }

    /// <summary>
    /// Uses the same drag, stick and clamp steps as MoveArmPhysics, but moves the transform
    /// directly with no Rigidbody and no z motion.
    /// </summary>
    void MoveArmFake(PlayerTwoAxisAction Direction)
    {
        if (Force.x > 0)
        {
            Force.x -= drag * Time.deltaTime;
            if (Force.x < 0)
                Force.x = 0;
        }
        else
        {

            Force.x += drag * Time.deltaTime;
            if (Force.x > 0)
                Force.x = 0;
        }
        if (Force.y > 0)
        {
            Force.y -= drag * Time.deltaTime;
            if (Force.y < 0)
                Force.y = 0;
        }
        else
        {
            Force.y += drag * Time.deltaTime;
            if (Force.y > 0)
                Force.y = 0;
        }

        Force.x += force * Direction.X * Time.deltaTime;
        Force.y += force * -Direction.Y * Time.deltaTime;

        Force.x = Mathf.Clamp(Force.x, -forceMax, forceMax);
        Force.y = Mathf.Clamp(Force.y, -forceMax, forceMax);

        // The step is Force times 0.1 per frame, not scaled by deltaTime. For example, Force.x 2
        // moves 0.2 units every frame.
        Position += Force * 0.1f;

        if (Position.x < BoundsMin.x)
        {
            Position.x = BoundsMin.x;
            Force.x = 0;
        }
        if (Position.x > BoundsMax.x)
        {
            Position.x = BoundsMax.x;
            Force.x = 0;
        }
        if (Position.y < BoundsMin.y)
        {
            Position.y = BoundsMin.y;
            Force.y = 0;
        }
        if (Position.y > BoundsMax.y)
        {
            Position.y = BoundsMax.y;
            Force.y = 0;
        }

        this.transform.localPosition = Position;
    }
}
