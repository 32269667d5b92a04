/*
 * Turns button presses into registered players and tracks which input device drives menu
 * navigation. Every frame, Listen checks a shared controller binding set first and then a keyboard
 * binding set. A press on any of six actions moves the Navigator to that device. If no registered
 * player already uses that device, it also appends a new PlayerActions to Players and raises
 * OnPlayerJoined with that player's index. A keyboard player is stored with a null Device, so at
 * most one keyboard player can join.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;
using System;

public class DeviceManager : MonoBehaviour
{
    static DeviceManager instance;

    PlayerActions KeyboardListener;
    PlayerActions ControllerListener;

    const int maxPlayers = 4;

    public PlayerActions Navigator { get; private set; }

    public List<PlayerActions> Players { get; private set; }

    /// <summary>
    /// If no instance is set yet, this creates a persistent object. The new component's Awake then
    /// sets instance to itself as well.
    /// </summary>
    public static DeviceManager Instance
    {
        get
        {
            if (instance == null)
            {
                var deviceManager = new GameObject("DeviceManager");
                instance = deviceManager.AddComponent<DeviceManager>();
                DontDestroyOnLoad(deviceManager);
            }

            return instance;
        }
    }

    public event Action<int> OnPlayerJoined;

    /// <summary>
    /// Whichever DeviceManager wakes last becomes the instance. No check is made for an existing
    /// one.
    /// </summary>
    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);

        //instantiate with expected player number just to give the list some space
        Players = new List<PlayerActions>(maxPlayers);
    }

    /// <summary>
    /// Navigator starts on the keyboard. The two listener sets are only polled for presses and are
    /// never added as players.
    /// </summary>
    void OnEnable()
    {
        Navigator = PlayerActions.KeyboardBindings();
        KeyboardListener = PlayerActions.KeyboardBindings();
        ControllerListener = PlayerActions.ControllerBindings();
    }

    void OnDisable()
    {
        Navigator.Destroy();
        KeyboardListener.Destroy();
        ControllerListener.Destroy();
        Reset();
    }

    /// <summary>
    /// True when any of these six actions went down this frame.
    /// </summary>
    bool Listener(PlayerActions actions)
    {
        return actions.Confirm.WasPressed ||
            actions.Start.WasPressed ||
            actions.Action3.WasPressed ||
            actions.Grab.WasPressed ||
            actions.Direction.WasPressed ||
            actions.RDirection.WasPressed;
    }

    void Update()
    {
        Listen();
    }

    void Listen()
    {
        // The controller set is checked first, so in a frame where both sets fire, the keyboard
        // branch is skipped.
        if (Listener(ControllerListener))
        {
            // ActiveDevice is the device used most recently, so it stands for the controller that
            // pressed.
            var device = InputManager.ActiveDevice;
            //if last device used is a navigation device, then default navigation with it, else with keyboard
            if (Navigator.Device != device)
            {
                // A fresh controller binding set tied to that device replaces the navigator. The
                // old set is destroyed so its bindings stop being polled.
                var navigatorController = PlayerActions.ControllerBindings();
                navigatorController.Device = device;
                Navigator.Destroy();
                Navigator = navigatorController;
            }

            // Each device joins at most once. Later presses from an already registered device only
            // move navigation.
            if (DeviceAvailable(device))
            {
                AddPlayer(PlayerActions.ControllerBindings(), device);
            }
        }
        else if (Listener(KeyboardListener))
        {
            //if last device used is a navigation device, then default navigation with it, else with keyboard
            if (Navigator.Device != null)
            {
                // A null Navigator.Device means navigation is already on the keyboard, so it is
                // only rebuilt when a controller held it.
                var navigatorKeyboard = PlayerActions.KeyboardBindings();
                navigatorKeyboard.Device = null;
                Navigator.Destroy();
                Navigator = navigatorKeyboard;
            }

            if (DeviceAvailable(null))
            {
                AddPlayer(PlayerActions.KeyboardBindings(), null);
            }
        }
    }

    /// <summary>
    /// The new player's index is Count - 1 after adding, so the first player to join is announced
    /// as 0 and the second as 1.
    /// </summary>
    void AddPlayer(PlayerActions actions, InputDevice device)
    {
        //assign device to player
        actions.Device = device;

        //add player
        Players.Add(actions);
        Debug.Log("Registered Player #" + (Players.Count - 1));

        //alert listeners for player joinage
        if (OnPlayerJoined != null)
        {
            OnPlayerJoined(Players.Count - 1);
        }

    }

    /// <summary>
    /// Removes the first player bound to the device. The number logged is how many players remain
    /// afterwards.
    /// </summary>
    void RemovePlayer(InputDevice device)
    {
        var player = GetPlayerByDevice(device);

        Players.Remove(player);
        Debug.Log("Removed Player #" + Players.Count);
    }

    /// <summary>
    /// Returns the first player whose Device matches, or null. Passing null matches the keyboard
    /// player.
    /// </summary>
    PlayerActions GetPlayerByDevice(InputDevice device)
    {
        for (int i = 0; i < Players.Count; i++)
        {
            var player = Players[i];
            if (player.Device == device)
                return player;
        }

        return null;
    }

    public void Reset()
    {
        Players.Clear();
    }

    /// <summary>
    /// Uses the same scan as GetPlayerByDevice and returns true only when no player is bound to the
    /// device.
    /// </summary>
    bool DeviceAvailable(InputDevice device)
    {
        for (int i = 0; i < Players.Count; i++)
        {
            var player = Players[i];
            if (player.Device == device)
                return false;
        }

        return true;
    }
}
