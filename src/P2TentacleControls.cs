/*
 * Pushes two tentacle tips with forces taken from player 0's stick directions. The left stick's
 * four directions move the left tip and the right stick's move the right tip. The push directions
 * come from playerBody's axes, captured once at Start, so rotating the body later does not change
 * them. Each direction whose value exceeds 0.1 adds a force scaled by that value and by the
 * matching strength, and invertY flips the vertical sense.
 */
using UnityEngine;
using InControl;

public class P2TentacleControls : MonoBehaviour
{
    public GameObject leftTentacleTip;
    public GameObject rightTentacleTip;
    private Rigidbody leftTentacleRigid;
    private Rigidbody rightTentacleRigid;
    public GameObject playerBody;
    public bool invertY = true;
    public float armStrengthLR = 30f;
    public float armStrengthUpDown = 30f;
    PlayerActions Actions;

    Vector3 leftDir;
    Vector3 fwdDir;
    Vector3 upDir;

    // Use this for initialization
    void Start()
    {
        // leftDir is the body's right axis. Left input pushes along it, and Right input pushes
        // against it.
        leftDir = playerBody.transform.right;
        upDir = playerBody.transform.up;
        fwdDir = -playerBody.transform.forward;
        leftTentacleRigid = leftTentacleTip.GetComponent<Rigidbody>();
        rightTentacleRigid = rightTentacleTip.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // Players[0] is taken once the first player joins and then kept.
        if (Actions == null)
        {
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

    void HandleInput()
    {
        // Forces are added in Update, once per frame. For example, Left at 0.5 with armStrengthLR
        // 30 adds 15 along leftDir.
        if (Actions.Left.Value > 0.1f)
        {
            leftTentacleRigid.AddForce(leftDir * Actions.Left.Value * armStrengthLR);
        }
        if (Actions.Right.Value > 0.1f)
        {
            leftTentacleRigid.AddForce(-leftDir * Actions.Right.Value * armStrengthLR);
        }
        if (Actions.Down.Value > 0.1f)
        {
            // With invertY true, the factor is -1, so Down pushes along upDir and Up pushes
            // against it.
            leftTentacleRigid.AddForce(-upDir * (invertY ? -1 : 1) * Actions.Down.Value * armStrengthUpDown);
        }
        if (Actions.Up.Value > 0.1f)
        {
            leftTentacleRigid.AddForce(upDir * (invertY ? -1 : 1) * Actions.Up.Value * armStrengthUpDown);
        }
        if (Actions.RLeft.Value > 0.1f)
        {
            // The right tip uses the same axes and strengths, driven by the right stick's RLeft,
            // RRight, RDown and RUp values.
            rightTentacleRigid.AddForce(leftDir * Actions.RLeft.Value * armStrengthLR);
        }
        if (Actions.RRight.Value > 0.1f)
        {
            rightTentacleRigid.AddForce(-leftDir * Actions.RRight.Value * armStrengthLR);
        }
        if (Actions.RDown.Value > 0.1f)
        {
            rightTentacleRigid.AddForce(-upDir * (invertY ? -1 : 1) * Actions.RDown.Value * armStrengthUpDown);
        }
        if (Actions.RUp.Value > 0.1f)
        {
            rightTentacleRigid.AddForce(upDir * (invertY ? -1 : 1) * Actions.RUp.Value * armStrengthUpDown);
        }
    }
}
