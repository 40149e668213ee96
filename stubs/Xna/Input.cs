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
        Back = 8,
        Tab = 9,
        Enter = 13,
        Pause = 19,
        CapsLock = 20,
        Escape = 27,
        Space = 32,
        PageUp = 33,
        PageDown = 34,
        End = 35,
        Home = 36,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        Insert = 45,
        Delete = 46,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        NumPad0 = 96, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        Multiply = 106,
        Add = 107,
        Subtract = 109,
        Decimal = 110,
        Divide = 111,
        F1 = 112, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 160,
        RightShift = 161,
        LeftControl = 162,
        RightControl = 163,
        LeftAlt = 164,
        RightAlt = 165
    }

    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 1 << 1,
        DPadLeft = 1 << 2,
        DPadRight = 1 << 3,
        Start = 1 << 4,
        Back = 1 << 5,
        LeftStick = 1 << 6,
        RightStick = 1 << 7,
        LeftShoulder = 1 << 8,
        RightShoulder = 1 << 9,
        BigButton = 1 << 11,
        A = 1 << 12,
        B = 1 << 13,
        X = 1 << 14,
        Y = 1 << 15,
        LeftThumbstickLeft = 1 << 21,
        RightTrigger = 1 << 22,
        LeftTrigger = 1 << 23,
        RightThumbstickUp = 1 << 24,
        RightThumbstickDown = 1 << 25,
        RightThumbstickRight = 1 << 26,
        RightThumbstickLeft = 1 << 27,
        LeftThumbstickUp = 1 << 28,
        LeftThumbstickDown = 1 << 29,
        LeftThumbstickRight = 1 << 30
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

        public static KeyboardState GetState()
        {
            return GetState(PlayerIndex.One);
        }

        public static KeyboardState GetState(PlayerIndex playerIndex)
        {
            return playerIndex == PlayerIndex.One ? new KeyboardState(heldKeys) : new KeyboardState();
        }
    }

    /// <summary>A gamepad that is not connected: every button is up.</summary>
    public struct GamePadState
    {
        public bool IsConnected
        {
            get { return false; }
        }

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
