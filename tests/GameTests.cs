using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene through its one-line frame, from a fresh world.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Every GameObject has a Transform, so this reaches all objects, kept ones included; a child
    /// already destroyed with its parent returns early from Destroy.
    /// </summary>
    public GameTests()
    {
        foreach (var transform in Object.FindObjectsOfType<Transform>())
        {
            Object.DestroyImmediate(transform.gameObject);
        }
        MusicManager.alreadyThere = false;
        Program.BuildStartscene();
        // An empty frame runs Start on the new behaviours before any test input arrives.
        Program.Frame("");
    }

    /// <summary>
    /// Takes the first field starting with name=; First throws if the status has no such field.
    /// </summary>
    static string Field(string status, string name)
    {
        return status.Split(' ').First(f => f.StartsWith(name + "=")).Substring(name.Length + 1);
    }

    [Fact]
    public void PlayersJoinOncePerDevice()
    {
        var joined = new System.Collections.Generic.List<int>();
        DeviceManager.Instance.OnPlayerJoined += joined.Add;

        // A second Space press adds no player, and pressing both again after a release joins no
        // one new, so the event fires only with 0 and then 1.
        Assert.Equal("keyboard", Field(Program.Frame("Space"), "players"));
        Assert.Equal("keyboard", Field(Program.Frame("Space"), "players"));
        Assert.Equal("keyboard,pad1", Field(Program.Frame("pad1:Action1"), "players"));
        Program.Frame("");
        Assert.Equal("keyboard,pad1", Field(Program.Frame("Space pad1:Action1"), "players"));
        Assert.Equal(new[] { 0, 1 }, joined);
    }

    [Fact]
    public void AControllerPressBeatsAKeyboardPressInTheSameFrame()
    {
        Assert.Equal("pad1", Field(Program.Frame("Space pad1:Action1"), "players"));
    }

    [Fact]
    public void TheSticksMoveTheArmsToTheirBoundsAndGrabPressesTheButton()
    {
        Program.Frame("Space");
        // Left stick left and right stick right for 40 frames carry the arms from x -0.5 and 0.5
        // to the bounds -1 and 1 set in Program.Arm.
        var status = Program.Frame("A RightArrow x40");
        Assert.Equal("-1.00,0.00,0.00", Field(status, "armL"));
        Assert.Equal("1.00,0.00,0.00", Field(status, "armR"));

        // Touching the button with Grab held sets the spring to 2000, starts the motor, lowers bgm
        // to 0.20 and connects a joint to the button's body; releasing Q drops the spring to 0.
        status = Program.Frame("touch:left Q");
        Assert.Equal("2000", Field(status, "springL"));
        Assert.Equal("True", Field(status, "motor"));
        Assert.Equal("0.20", Field(status, "bgm"));
        Assert.Contains(Object.FindObjectsOfType<SpringJoint>(), j => j.connectedBody == Object.FindObjectsOfType<PushableButton>()[0].GetComponent<Rigidbody>());

        Assert.Equal("0", Field(Program.Frame("touch:left"), "springL"));
    }

    [Fact]
    public void TheSticksPushTheTipsAlongTheBodyAxes()
    {
        var tentacles = Object.FindObjectsOfType<P2TentacleControls>()[0];
        tentacles.armStrengthUpDown = 10;
        var left = tentacles.leftTentacleTip.GetComponent<Rigidbody>();
        var right = tentacles.rightTentacleTip.GetComponent<Rigidbody>();
        Program.Frame("pad1:Action1");

        // A 0.1 stick push leaves both velocities at zero, while a full push gives 30 × 0.02 = 0.6
        // on the left tip's x and -10 × 0.02 = -0.2 on the right tip's y.
        Program.Frame("pad1:LeftStickLeft=0.1 pad1:RightStickUp=0.1");
        Assert.Equal(0, left.velocity.x);
        Assert.Equal(0, right.velocity.y);

        Program.Frame("pad1:LeftStickLeft pad1:RightStickUp");
        Assert.Equal(30 * Time.deltaTime, left.velocity.x, 4);
        Assert.Equal(-10 * Time.deltaTime, right.velocity.y, 4);
    }

    [Fact]
    public void HittersFollowTheKeysThenTheSecondPlayersButtons()
    {
        Program.Frame("Space");
        var status = Program.Frame("K I L O");
        Assert.All(new[] { "L1", "L2", "R1", "R2" }, b => Assert.Equal("True", Field(status, b)));
        Assert.Equal("False", Field(Program.Frame(""), "L1"));

        Program.Frame("pad2:Action1");
        // The bumpers set L1 and R1, and a 0.5 left trigger sets L2, but a 0.1 right trigger
        // leaves R2 off.
        status = Program.Frame("pad2:LeftBumper pad2:RightBumper pad2:LeftTrigger=0.5 pad2:RightTrigger=0.1");
        Assert.Equal("L1=True L2=True R1=True R2=False", string.Join(" ", new[] { "L1", "L2", "R1", "R2" }.Select(b => b + "=" + Field(status, b))));

        Assert.Equal("False", Field(Program.Frame(""), "L1"));
    }

    [Fact]
    public void ATipPastTwelveExplodesOnceAndReloadsTheScene()
    {
        var log = new StringWriter();
        // Debug.Log writes to the console here, so the captured output counts the LOST!!! lines.
        Console.SetOut(log);
        Program.Frame("Space");
        Program.Frame("touch:left Q");

        var status = Program.Frame("A x60");
        Assert.Equal(1, log.ToString().Split("LOST!!!").Length - 1);
        Assert.True(float.Parse(Field(status, "tipR").Split(',')[0], System.Globalization.CultureInfo.InvariantCulture) > 2);
        Assert.Equal("False", Field(status, "motor"));
        Assert.Equal("1.00", Field(status, "bgm"));
        Assert.Equal("True", Field(status, "explosion"));
        Assert.Equal("0", Field(status, "loads"));

        // 150 more frames are 3 seconds at 0.02 s each; the single reload leaves one MusicManager,
        // one DriverController and only the keyboard player.
        status = Program.Frame("x150");
        Assert.Equal("1", Field(status, "loads"));
        Assert.Single(Object.FindObjectsOfType<MusicManager>());
        Assert.Single(Object.FindObjectsOfType<DriverController>());
        Assert.Equal("keyboard", Field(status, "players"));
    }

    [Fact]
    public void TheFollowerKeepsItsFirstOffsetFromTheLeftTip()
    {
        Program.Frame("Space");
        var tip = Field(Program.Frame("A x5"), "tipL").Split(',');
        // It moves in FixedUpdate, before the physics step: it follows the tip of the frame before.
        Assert.Equal(tip[0] + ",1.00," + tip[2], Field(Program.Frame(""), "follower"));
    }

    [Fact]
    public void ArmSpeedIsCappedByForceMaxAndFallsByDrag()
    {
        Program.Frame("Space");
        // Four frames of D reach the 3.00 cap of forceMax; the 0.10 drop on the next, released
        // frame equals drag 5 times the 0.02 s frame.
        Assert.Equal("3.00,0.00,0.00", Field(Program.Frame("D x4"), "velL"));
        Assert.Equal("2.90,0.00,0.00", Field(Program.Frame(""), "velL"));
    }
}
