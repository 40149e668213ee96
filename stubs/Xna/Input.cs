// Stand-in for the XNA Framework 3.1: keyboard and gamepad input.
// The keyboard of PlayerIndex.One holds the keys the host loop (or a test, through
// Keyboard.SetHeldKeys) sets; other players' keyboards hold none. No gamepad is connected.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>Key values are the Windows virtual-key codes.</summary>
    public enum Keys
    {
        None = 0,
        Enter = 13,
        Escape = 27,
        Space = 32,
        Up = 38,
        Down = 40
    }

    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 1 << 1,
        DPadLeft = 1 << 2,
        Start = 1 << 4,
        Back = 1 << 5,
        A = 1 << 12,
        B = 1 << 13,
        X = 1 << 14,
        LeftThumbstickLeft = 1 << 21,
        LeftThumbstickUp = 1 << 28,
        LeftThumbstickDown = 1 << 29
    }

    public struct KeyboardState
    {
        private readonly Keys[] pressedKeys;

        public KeyboardState(params Keys[] keys)
        {
            pressedKeys = keys == null ? new Keys[0] : (Keys[])keys.Clone();
        }

        public bool IsKeyDown(Keys key)
        {
            return pressedKeys != null && Array.IndexOf(pressedKeys, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }

    public static class Keyboard
    {
        private static Keys[] heldKeys = new Keys[0];

        /// <summary>Holds these keys down on PlayerIndex.One's keyboard until the next call.</summary>
        public static void SetHeldKeys(params Keys[] keys)
        {
            heldKeys = keys == null ? new Keys[0] : (Keys[])keys.Clone();
        }

        public static KeyboardState GetState(PlayerIndex playerIndex)
        {
            return playerIndex == PlayerIndex.One ? new KeyboardState(heldKeys) : new KeyboardState();
        }
    }

    /// <summary>A gamepad that is not connected: every button is up.</summary>
    public struct GamePadState
    {
        public bool IsButtonDown(Buttons button)
        {
            return false;
        }

        public bool IsButtonUp(Buttons button)
        {
            return true;
        }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState();
        }
    }
}
