// Stand-in for the Xbox 360 controller, a device this machine lacks: a virtual SDL game controller
// (SDL_JoystickAttachVirtual, SDL2 2.0.14 and later) that MonoGame's own GamePad sees as pad one.
// A test drives it through the calls below; a person drives it through keys the game never reads:
// I J K L left stick, Z = A, X = B, C = X, V = Y, G = Start, H = Back, U / O = LB / RB, 7 / 9 = LT / RT.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XboxController
{
    public static class VirtualGamePad
    {
        private const string SDL = "libSDL2-2.0.so.0";
        private const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;

        [DllImport(SDL)] private static extern int SDL_NumJoysticks();
        [DllImport(SDL)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL)] private static extern int SDL_JoystickDetachVirtual(int device_index);
        [DllImport(SDL)] private static extern IntPtr SDL_JoystickOpen(int device_index);
        [DllImport(SDL)] private static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(SDL)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(SDL)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        // SDL's game controller order: buttons and axes of the virtual controller's mapping.
        private static readonly Buttons[] msButtons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };
        private const int AXIS_LEFT_X = 0, AXIS_LEFT_Y = 1, AXIS_TRIGGER_LEFT = 4, AXIS_TRIGGER_RIGHT = 5;

        private static readonly Dictionary<Keys, Buttons> msKeyButtons = new Dictionary<Keys, Buttons>
        {
            { Keys.Z, Buttons.A }, { Keys.X, Buttons.B }, { Keys.C, Buttons.X }, { Keys.V, Buttons.Y },
            { Keys.G, Buttons.Start }, { Keys.H, Buttons.Back }, { Keys.U, Buttons.LeftShoulder }, { Keys.O, Buttons.RightShoulder }
        };

        private static Game mGame;
        private static int mDeviceIndex = -1;
        private static IntPtr mJoystick;
        private static HashSet<Keys> mStickKeys = new HashSet<Keys>();

        /// <summary>Attaches the virtual pad when no real one is connected, and maps the keys to it.</summary>
        public static bool Attach(Game game)
        {
            mGame = game;
            mJoystick = IntPtr.Zero;
            if (SDL_NumJoysticks() > 0)
                return false;
            Reconnect();
            game.Window.KeyDown += (s, e) => OnKey(e.Key, true);
            game.Window.KeyUp += (s, e) => OnKey(e.Key, false);
            return mJoystick != IntPtr.Zero;
        }

        public static void Press(Buttons button) { SetButton(button, true); }
        public static void Release(Buttons button) { SetButton(button, false); }

        /// <summary>Moves the left stick (X right, Y up, each -1 to 1).</summary>
        public static void MoveLeftStick(Vector2 position)
        {
            SDL_JoystickSetVirtualAxis(mJoystick, AXIS_LEFT_X, ToAxis(position.X));
            SDL_JoystickSetVirtualAxis(mJoystick, AXIS_LEFT_Y, ToAxis(-position.Y));
            Pump();
        }

        public static void SetTriggers(float left, float right)
        {
            SDL_JoystickSetVirtualAxis(mJoystick, AXIS_TRIGGER_LEFT, ToAxis(left));
            SDL_JoystickSetVirtualAxis(mJoystick, AXIS_TRIGGER_RIGHT, ToAxis(right));
            Pump();
        }

        /// <summary>Unplugs the pad.</summary>
        public static void Disconnect()
        {
            SDL_JoystickClose(mJoystick);
            SDL_JoystickDetachVirtual(mDeviceIndex);
            mJoystick = IntPtr.Zero;
            Pump();
        }

        /// <summary>Plugs the pad (back) in.</summary>
        public static void Reconnect()
        {
            mDeviceIndex = SDL_JoystickAttachVirtual(SDL_JOYSTICK_TYPE_GAMECONTROLLER, 6, msButtons.Length, 0);
            if (mDeviceIndex >= 0)
                mJoystick = SDL_JoystickOpen(mDeviceIndex);
            Pump();
        }

        private static void SetButton(Buttons button, bool down)
        {
            SDL_JoystickSetVirtualButton(mJoystick, Array.IndexOf(msButtons, button), (byte)(down ? 1 : 0));
            Pump();
        }

        private static short ToAxis(float value) { return (short)(MathHelper.Clamp(value, -1f, 1f) * short.MaxValue); }

        /// <summary>Hands the SDL events to MonoGame, as its run loop does each frame.</summary>
        private static void Pump()
        {
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mGame);
            platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(platform, null);
        }

        private static void OnKey(Keys key, bool down)
        {
            if (mJoystick == IntPtr.Zero)
                return;
            if (msKeyButtons.TryGetValue(key, out Buttons button))
                SDL_JoystickSetVirtualButton(mJoystick, Array.IndexOf(msButtons, button), (byte)(down ? 1 : 0));
            else if (key == Keys.D7 || key == Keys.D9)
                SDL_JoystickSetVirtualAxis(mJoystick, key == Keys.D7 ? AXIS_TRIGGER_LEFT : AXIS_TRIGGER_RIGHT, down ? short.MaxValue : (short)0);
            else if (key == Keys.I || key == Keys.J || key == Keys.K || key == Keys.L)
            {
                if (down) mStickKeys.Add(key); else mStickKeys.Remove(key);
                int x = (mStickKeys.Contains(Keys.L) ? 1 : 0) - (mStickKeys.Contains(Keys.J) ? 1 : 0);
                int y = (mStickKeys.Contains(Keys.K) ? 1 : 0) - (mStickKeys.Contains(Keys.I) ? 1 : 0);
                SDL_JoystickSetVirtualAxis(mJoystick, AXIS_LEFT_X, (short)(x * short.MaxValue));
                SDL_JoystickSetVirtualAxis(mJoystick, AXIS_LEFT_Y, (short)(y * short.MaxValue));
            }
        }
    }
}
