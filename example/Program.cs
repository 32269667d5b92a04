// The console host: it plays the engine's part, building the scene "Startscene" in code and running
// one frame per typed line.
using System;
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// The two gamepads the host drives; Frame empties their Values on every line, so a control is
    /// held only on the lines that name it.
    /// </summary>
    static readonly InputDevice[] pads = { new InputDevice("pad1"), new InputDevice("pad2") };
    /// <summary>
    /// Sides whose arm touched the button on the frame before; Touch uses it to pick OnTriggerEnter
    /// or OnTriggerStay and to send OnTriggerExit once when a side stops.
    /// </summary>
    static readonly HashSet<string> touching = new HashSet<string>();
    static int frame;
    /// <summary>
    /// Counts only builds made through SceneManager; the direct BuildStartscene calls from Main and
    /// the tests leave it at 0, so loads=1 means one reload.
    /// </summary>
    static int loads;
    /// <summary>
    /// These fields are reassigned on every build, so after a reload Status reads the new scene's
    /// objects.
    /// </summary>
    static Collider buttonCollider;
    static DriverArm leftArm;
    static DriverArm rightArm;
    static GameObject leftTip;
    static GameObject rightTip;
    static P2Hitter[] hitters;
    static GameObject follower;

    static Program()
    {
        // A LoadScene of this name lands here at the end of a frame, after the old root objects
        // that were not kept are destroyed.
        SceneManager.Register("Startscene", () =>
        {
            loads++;
            BuildStartscene();
        });
        foreach (var pad in pads)
        {
            InputManager.AttachDevice(pad);
        }
    }

    static void Main()
    {
        BuildStartscene();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Frame(line));
        }
    }

    public static void BuildStartscene()
    {
        // Made before the first frame, so the first join press is heard.
        var deviceManager = DeviceManager.Instance;

        // Status finds the three sources by child name under the MusicManager, so these names must
        // match its lookups.
        var music = new GameObject("MusicManager").AddComponent<MusicManager>();
        foreach (var sound in new[] { "BGM", "MotorSFX", "Explosion" })
        {
            var source = new GameObject(sound);
            source.transform.parent = music.transform;
            source.AddComponent<AudioSource>();
        }

        var cockpit = new GameObject("Cockpit");
        leftArm = Arm(cockpit, DriverArm.Side.LEFT, -0.5f);
        rightArm = Arm(cockpit, DriverArm.Side.RIGHT, 0.5f);
        // AddComponent runs Awake and OnEnable at once, so only objects built before this line
        // exist while they run.
        cockpit.AddComponent<DriverController>();
        var button = new GameObject("CockpitButton");
        button.transform.localPosition = new Vector3(0, 0, 1);
        button.AddComponent<Rigidbody>();
        buttonCollider = button.AddComponent<Collider>();
        button.AddComponent<PushableButton>();

        var body = new GameObject("TentacleBody");
        body.AddComponent<Rigidbody>();
        leftTip = Tip("LeftTip", -1);
        rightTip = Tip("RightTip", 1);
        var tentacles = body.AddComponent<P2TentacleControls>();
        // These references are set after AddComponent, so they are still null during its Awake and
        // OnEnable and are first there for Start on the first frame.
        tentacles.playerBody = body;
        tentacles.leftTentacleTip = leftTip;
        tentacles.rightTentacleTip = rightTip;

        // One hitter per button, each with the Animator whose StartHitting bool Status reports
        // under the button's name.
        hitters = new[] { P2Hitter.BUTTON.L1, P2Hitter.BUTTON.L2, P2Hitter.BUTTON.R1, P2Hitter.BUTTON.R2 }.Select(b =>
        {
            var hitter = new GameObject("Hitter" + b);
            hitter.AddComponent<Animator>();
            var p2Hitter = hitter.AddComponent<P2Hitter>();
            p2Hitter.buttonToUse = b;
            return p2Hitter;
        }).ToArray();

        var checker = body.AddComponent<DistanceChecker>();
        checker.objectToCheck = leftTip;
        checker.thresholdDistance = 12;

        follower = new GameObject("Follower");
        // Starting at (-1,1,0) against the left tip's (-1,0,0) gives an offset of (0,1,0), which
        // the follower test checks through y=1.00.
        follower.transform.localPosition = new Vector3(-1, 1, 0);
        follower.AddComponent<CrappyGameObjectLinker>().linkTo = leftTip;
    }

    static DriverArm Arm(GameObject cockpit, DriverArm.Side side, float x)
    {
        // The object takes the enum's name, LEFT or RIGHT; the bounds of ±1 are where the arms
        // stop in the stick test.
        var arm = new GameObject(side.ToString());
        arm.transform.parent = cockpit.transform;
        arm.transform.localPosition = new Vector3(x, 0, 0);
        arm.AddComponent<Rigidbody>();
        arm.AddComponent<SpringJoint>();
        var driverArm = arm.AddComponent<DriverArm>();
        driverArm.ArmType = side;
        driverArm.BoundsMin = new Vector2(-1, -1);
        driverArm.BoundsMax = new Vector2(1, 1);
        driverArm.force = 50;
        driverArm.forceMax = 3;
        driverArm.drag = 5;
        driverArm.zDefault = 0;
        driverArm.zPushed = 0.5f;
        return driverArm;
    }

    static GameObject Tip(string name, float x)
    {
        var tip = new GameObject(name);
        tip.transform.localPosition = new Vector3(x, 0, 0);
        tip.AddComponent<Rigidbody>();
        return tip;
    }

    /// <summary>
    /// Runs one typed line: the keys, pad controls and touches held, for one frame or for the
    /// last token's xN frames. Returns the state after it.
    /// </summary>
    public static string Frame(string line)
    {
        // A last token like x40 repeats the line's input for 40 frames; if its number does not
        // parse, times is left 0 and the token stays, and Math.Max below still runs one frame.
        var tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        var times = 1;
        if (tokens.Count > 0 && tokens[^1].StartsWith("x") && int.TryParse(tokens[^1].Substring(1), out times))
        {
            tokens.RemoveAt(tokens.Count - 1);
        }
        // Held input is rebuilt from this line alone: nothing named on an earlier line stays held.
        Input.heldKeys.Clear();
        foreach (var pad in pads)
        {
            pad.Values.Clear();
        }
        // Tokens without a colon are KeyCode names; Enum.Parse is case-sensitive and throws on an
        // unknown name.
        foreach (var token in tokens.Where(t => !t.Contains(':')))
        {
            Input.heldKeys.Add(Enum.Parse<KeyCode>(token));
        }
        // A token such as pad1:LeftTrigger=0.5 splits into pad, control and value, and without
        // =value the control reads 1; touch:left has a colon but no pad prefix, so only Touch
        // reads it.
        foreach (var token in tokens.Where(t => t.StartsWith("pad")))
        {
            var control = token.Split(':', '=');
            var value = control.Length > 2 ? float.Parse(control[2], System.Globalization.CultureInfo.InvariantCulture) : 1;
            pads.First(p => p.Name == control[0]).Values[Enum.Parse<InputControlType>(control[1])] = value;
        }
        for (var i = 0; i < Math.Max(times, 1); i++)
        {
            // Input is sampled before the touches and the engine frame, so this frame's scripts
            // see this line's controls.
            InputManager.Update();
            Touch("left", leftArm, tokens);
            Touch("right", rightArm, tokens);
            Engine.RunFrame();
            frame++;
        }
        return Status();
    }

    // The stand-in detects no collisions, so the host plays an arm's touch on the cockpit button.
    static void Touch(string side, DriverArm arm, List<string> tokens)
    {
        // With touch:left on three lines and then absent, the arm gets OnTriggerEnter,
        // OnTriggerStay twice, then one OnTriggerExit.
        var now = tokens.Contains("touch:" + side);
        if (now)
        {
            arm.gameObject.SendMessage(touching.Contains(side) ? "OnTriggerStay" : "OnTriggerEnter", buttonCollider);
            touching.Add(side);
        }
        else if (touching.Remove(side))
        {
            arm.gameObject.SendMessage("OnTriggerExit", buttonCollider);
        }
    }

    /// <summary>
    /// Builds one line of space-separated name=value fields whose values hold no spaces, which
    /// GameTests.Field relies on; the hitter fields sit between tipR and follower.
    /// </summary>
    static string Status()
    {
        var music = MusicManager.Instance.transform;
        var players = DeviceManager.Instance.Players.Select(p => p.Device?.Name ?? "keyboard");
        var hits = hitters.Select(h => h.buttonToUse + "=" + h.GetComponent<Animator>().GetBool("StartHitting"));
        return string.Join(" ", new[]
        {
            "frame=" + frame,
            "players=" + string.Join(",", players),
            "armL=" + V(leftArm.transform.localPosition),
            "velL=" + V(leftArm.GetComponent<Rigidbody>().velocity),
            "springL=" + leftArm.GetComponent<SpringJoint>().spring,
            "armR=" + V(rightArm.transform.localPosition),
            "velR=" + V(rightArm.GetComponent<Rigidbody>().velocity),
            "springR=" + rightArm.GetComponent<SpringJoint>().spring,
            "motor=" + music.Find("MotorSFX").GetComponent<AudioSource>().isPlaying,
            "bgm=" + FormattableString.Invariant($"{music.Find("BGM").GetComponent<AudioSource>().volume:0.00}"),
            "explosion=" + music.Find("Explosion").GetComponent<AudioSource>().isPlaying,
            "tipL=" + V(leftTip.transform.position),
            "tipR=" + V(rightTip.transform.position),
        }.Concat(hits).Concat(new[]
        {
            "follower=" + V(follower.transform.position),
            "loads=" + loads,
        }));
    }

    static string V(Vector3 v)
    {
        // Invariant culture keeps a dot as the decimal separator, so commas only separate the
        // three components.
        return FormattableString.Invariant($"{v.x:0.00},{v.y:0.00},{v.z:0.00}");
    }
}
