// A small working replacement for the InControl input library, written from the scripts' calls:
// gamepads whose control values the host sets, the keyboard through the engine stand-in's Input, and
// player action sets that the host moves on one frame at a time.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public enum InputControlType
    {
        Action1, Action3, Start, LeftTrigger, RightTrigger, LeftBumper, RightBumper,
        LeftStickLeft, LeftStickRight, LeftStickUp, LeftStickDown,
        RightStickLeft, RightStickRight, RightStickUp, RightStickDown
    }

    // Named as the engine's KeyCode names the same key.
    public enum Key
    {
        Space, Return, F, Q, E, W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public class InputDevice
    {
        public readonly string Name;

        // The values of the controls held this frame; the host sets them.
        public readonly Dictionary<InputControlType, float> Values = new Dictionary<InputControlType, float>();
        internal Dictionary<InputControlType, float> lastValues = new Dictionary<InputControlType, float>();

        public InputDevice(string name)
        {
            Name = name;
        }

        internal float GetValue(InputControlType control)
        {
            return Values.TryGetValue(control, out var value) ? value : 0;
        }
    }

    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();
        internal static readonly List<PlayerActionSet> actionSets = new List<PlayerActionSet>();

        /// <summary>
        /// The attached device whose control last went from released to pressed.
        /// </summary>
        public static InputDevice ActiveDevice { get; private set; }

        public static void AttachDevice(InputDevice device)
        {
            devices.Add(device);
        }

        /// <summary>
        /// Called once at the start of every frame, before the engine's frame.
        /// </summary>
        public static void Update()
        {
            foreach (var device in devices)
            {
                if (device.Values.Any(c => c.Value > 0 && !(device.lastValues.TryGetValue(c.Key, out var last) && last > 0)))
                {
                    ActiveDevice = device;
                }
                device.lastValues = new Dictionary<InputControlType, float>(device.Values);
            }
            foreach (var actionSet in actionSets.ToArray())
            {
                actionSet.Update();
            }
        }
    }

    public abstract class PlayerActionSet
    {
        readonly List<PlayerAction> actions = new List<PlayerAction>();
        readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();

        /// <summary>
        /// Null: the keyboard's keys and the ActiveDevice's controls. Set: that device alone.
        /// </summary>
        public InputDevice Device { get; set; }

        protected PlayerActionSet()
        {
            InputManager.actionSets.Add(this);
        }

        public void Destroy()
        {
            InputManager.actionSets.Remove(this);
        }

        protected PlayerAction CreatePlayerAction(string name)
        {
            var action = new PlayerAction();
            actions.Add(action);
            return action;
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            var action = new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);
            twoAxisActions.Add(action);
            return action;
        }

        internal void Update()
        {
            actions.ForEach(a => a.Update(Device == null, Device ?? InputManager.ActiveDevice));
            twoAxisActions.ForEach(a => a.Update());
        }
    }

    public class PlayerAction
    {
        readonly List<KeyCode> keys = new List<KeyCode>();
        readonly List<InputControlType> controls = new List<InputControlType>();
        float lastValue;

        /// <summary>
        /// The largest bound value this frame: a held key reads 1.
        /// </summary>
        public float Value { get; private set; }

        public bool IsPressed => Value > 0;
        public bool WasPressed => Value > 0 && lastValue <= 0;
        public bool WasReleased => Value <= 0 && lastValue > 0;

        public void AddDefaultBinding(Key key)
        {
            keys.Add(System.Enum.Parse<KeyCode>(key.ToString()));
        }

        public void AddDefaultBinding(InputControlType control)
        {
            controls.Add(control);
        }

        internal void Update(bool readKeys, InputDevice device)
        {
            lastValue = Value;
            var keyValue = readKeys && keys.Any(Input.GetKey) ? 1 : 0;
            Value = controls.Select(c => device?.GetValue(c) ?? 0).Append(keyValue).Max();
        }
    }

    public class PlayerTwoAxisAction
    {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;
        bool wasZero = true;

        public float X { get; private set; }
        public float Y { get; private set; }

        /// <summary>
        /// True on the frame the axes move off zero.
        /// </summary>
        public bool WasPressed { get; private set; }

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
        }

        internal void Update()
        {
            X = positiveX.Value - negativeX.Value;
            Y = positiveY.Value - negativeY.Value;
            var isZero = X == 0 && Y == 0;
            WasPressed = wasZero && !isZero;
            wasZero = isZero;
        }
    }
}
