// Stand-in for Unity Standard Assets' CrossPlatformInputManager: virtual buttons by name.
// A press stays "down" for GetButtonDown until read once.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private class VirtualButton
        {
            public bool pressed;
            public bool downPending;
        }

        private static readonly object sync = new object();
        private static readonly Dictionary<string, VirtualButton> buttons = new Dictionary<string, VirtualButton>();

        public static void SetButtonDown(string name)
        {
            lock (sync)
            {
                VirtualButton button = Get(name);
                if (button.pressed)
                    return;
                button.pressed = true;
                button.downPending = true;
            }
        }

        public static void SetButtonUp(string name)
        {
            lock (sync)
            {
                VirtualButton button = Get(name);
                if (!button.pressed)
                    return;
                button.pressed = false;
            }
        }

        /// <summary>True once after each press; reading it consumes it.</summary>
        public static bool GetButtonDown(string name)
        {
            lock (sync)
            {
                VirtualButton button;
                if (!buttons.TryGetValue(name, out button) || !button.downPending)
                    return false;
                // Reading clears the press, so a second GetButtonDown in the same frame returns
                // false here. Unity's version decides by frame number and returns true for every
                // read during that frame.
                button.downPending = false;
                return true;
            }
        }

        /// <summary>Forgets every button.</summary>
        public static void Reset()
        {
            lock (sync)
            {
                buttons.Clear();
            }
        }

        private static VirtualButton Get(string name)
        {
            VirtualButton button;
            if (!buttons.TryGetValue(name, out button))
            {
                button = new VirtualButton();
                buttons[name] = button;
            }
            return button;
        }
    }
}
