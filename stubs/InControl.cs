// Stand-in for the InControl input library (namespace InControl): action sets with key and pad
// bindings, read once a frame by InControlManager. The host holds and releases keys and pad
// controls, and attaches and detaches pads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public enum Key { E, R, Q, F, W, S, A, D, UpArrow, DownArrow, LeftArrow, RightArrow, Return }

    public enum InputControlType
    {
        Action1, Action2, Action3, Action4, LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
        RightStickUp, RightStickDown, LeftBumper, RightBumper, DPadUp, DPadDown, DPadLeft, DPadRight, Start
    }

    /// <summary>A game pad. Pressing one of its controls makes it the active device.</summary>
    public class InputDevice
    {
        public readonly string name;
        internal readonly HashSet<InputControlType> held = new HashSet<InputControlType>();

        public InputDevice(string name) { this.name = name; }

        public void Hold(InputControlType control, bool down)
        {
            if (down && held.Add(control))
                InputManager.ActiveDevice = this;
            else if (!down)
                held.Remove(control);
        }
    }

    public static class InputManager
    {
        public static event Action<InputDevice> OnDeviceDetached;
        public static InputDevice ActiveDevice { get; internal set; }
        public static readonly List<InputDevice> Devices = new List<InputDevice>();
        internal static readonly HashSet<Key> keys = new HashSet<Key>();

        public static void HoldKey(Key key, bool down)
        {
            if (down)
                keys.Add(key);
            else
                keys.Remove(key);
        }

        public static void Attach(InputDevice device) { Devices.Add(device); }

        public static void Detach(InputDevice device)
        {
            Devices.Remove(device);
            if (ActiveDevice == device)
                ActiveDevice = null;
            if (OnDeviceDetached != null) OnDeviceDetached(device);
        }
    }

    public class PlayerAction
    {
        readonly PlayerActionSet owner;
        readonly List<Key> keys = new List<Key>();
        readonly List<InputControlType> controls = new List<InputControlType>();
        bool now, before;

        internal PlayerAction(PlayerActionSet owner) { this.owner = owner; }

        public bool IsPressed { get { return now; } }
        public bool WasPressed { get { return now && !before; } }

        public void AddDefaultBinding(Key key) { keys.Add(key); }
        public void AddDefaultBinding(InputControlType control) { controls.Add(control); }

        /// <summary>Without a device: the keyboard and the active pad; with one: that pad only.</summary>
        internal void Update()
        {
            before = now;
            InputDevice pad = owner.Device ?? InputManager.ActiveDevice;
            now = owner.Device == null && keys.Any(InputManager.keys.Contains) || pad != null && controls.Any(pad.held.Contains);
        }
    }

    public class PlayerTwoAxisAction
    {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
        }

        public float X { get { return Axis(negativeX, positiveX); } }
        public float Y { get { return Axis(negativeY, positiveY); } }

        static float Axis(PlayerAction negative, PlayerAction positive)
        {
            return (positive.IsPressed ? 1f : 0f) - (negative.IsPressed ? 1f : 0f);
        }
    }

    public class PlayerActionSet
    {
        internal static readonly List<PlayerActionSet> live = new List<PlayerActionSet>();
        readonly List<PlayerAction> actions = new List<PlayerAction>();

        public InputDevice Device { get; set; }

        protected PlayerActionSet() { live.Add(this); }

        /// <summary>
        /// The name is ignored in this stub; InControl's PlayerAction keeps it as its Name.
        /// </summary>
        protected PlayerAction CreatePlayerAction(string name)
        {
            var action = new PlayerAction(this);
            actions.Add(action);
            return action;
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            return new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);
        }

        /// <summary>The set is read no more; its actions keep their last values.</summary>
        public void Destroy() { live.Remove(this); }

        internal void Update() { actions.ForEach(a => a.Update()); }
    }

    /// <summary>Reads every live action set once a frame; the scene creates it first.</summary>
    public class InControlManager : MonoBehaviour
    {
        void Update()
        {
            PlayerActionSet.live.ToList().ForEach(s => s.Update());
        }
    }
}
