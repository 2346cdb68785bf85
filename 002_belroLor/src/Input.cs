/*
 * Polls the keyboard through OpenTK and keeps static mouse state that can be converted to game
 * coordinates. Keys are named by the integer codes handled in jsCodeToWinCode, which maps each one
 * to an OpenTK Key. isKeyPress reports a key on every poll while it is held, whereas isKeyDown
 * reports it once per press. isKeyDown records the key in delCode, and update, called each frame
 * after the isKeyDown checks, moves keys still held into noCode so later checks return false until
 * release clears both lists.
 */
using System.Collections.Generic;
using OpenTK.Input;

namespace belroLor {
    public class IInput {
        /// <summary>
        /// Mouse event flags and button are plain shared fields; nothing in this class sets or
        /// clears them.
        /// </summary>
        public static bool onMouseDown;
        public static bool onMouseMove;
        public static bool onMouseUp;
        public static int onMouseButton;
        /// <summary>
        /// Raw window position of the pointer, before scene offset and zoom.
        /// </summary>
        public static double mouseX, mouseY;  	     //MouseX,Y

        public static double getGameMouseX() {
            // Undoes the scene offset and zoom, e.g. mouseX 300, SceneDX 100 and SZoomX 2 give
            // 100.
            return (mouseX - IVal.SceneDX) / IVal.SZoomX;
        }

        public static double getGameMouseY() {
            return (mouseY - IVal.SceneDY) / IVal.SZoomY;

        }

        /// <summary>
        /// Keys that isKeyDown has reported; holds duplicates when the same key is checked several
        /// times before update.
        /// </summary>
        private static List<int> delCode = new List<int>();
        /// <summary>
        /// Keys already reported and still held, which isKeyDown suppresses until they are
        /// released.
        /// </summary>
        private static List<int> noCode = new List<int>();

        public static bool isKeyDown(int keyCode) {
            // Keeps returning true until update runs, so two checks of one key in the same frame
            // both see the press.
            if (noCode.IndexOf(keyCode) < 0 && Keyboard.GetState().IsKeyDown(jsCodeToWinCode(keyCode))) {
                delCode.Add(keyCode);
                return true;
            }

            return false;
        }

        public static bool isKeyPress(int keyCode) {
            // No suppression here: true on every call while the key is held.
            if (Keyboard.GetState().IsKeyDown(jsCodeToWinCode(keyCode))) {
                return true;
            }
            return false;
        }

        public static void update() {
            // Walks backwards because entries are removed inside the loop. Trace for one key k: in
            // frame 1 isKeyDown returns true and delCode becomes [k]; update sees k still down and
            // adds it to noCode; in frame 2 isKeyDown returns false; after release update drops k
            // from both lists, so the next press is reported again.
            for (int i = delCode.Count - 1; i >= 0; i--) {
                if (Keyboard.GetState().IsKeyDown(jsCodeToWinCode(delCode[i]))) {
                    if (noCode.IndexOf(delCode[i]) < 0) {
                        noCode.Add(delCode[i]);
                    }
                }
                else if (Keyboard.GetState().IsKeyUp(jsCodeToWinCode(delCode[i]))) {
                    if (noCode.IndexOf(delCode[i]) >= 0) {
                        noCode.Remove(delCode[i]);
                    }
                    // Remove deletes the first equal entry rather than index i; with duplicates of
                    // one released key, each iteration still removes one copy, so all are gone
                    // after the pass.
                    delCode.Remove(delCode[i]);
                }
            }
        }


        //按键映射系统
        private static Key jsCodeToWinCode(int key) {
            // Only the listed codes map to keys; letters and digits use their character codes,
            // e.g. 65 gives A and 48 gives Number0.
            switch (key) {
                case 8:return Key.BackSpace;
                case 9:return Key.Tab;
                case 12:return Key.Clear;
                case 13:return Key.Enter;
                case 16:return Key.ShiftLeft;
                case 17:return Key.ControlLeft;
                case 18:return Key.AltLeft;
                case 19:return Key.Pause;
                case 20:return Key.CapsLock;
                case 27:return Key.Escape;
                case 32:return Key.Space;
                case 33:return Key.PageUp;
                case 34:return Key.PageDown;
                case 35:return Key.End;
                case 36:return Key.Home;
                case 37:return Key.Left;
                case 38:return Key.Up;
                case 39:return Key.Right;
                case 40:return Key.Down;
                case 42:return Key.PrintScreen;
                case 45:return Key.Insert;
                case 46:return Key.Delete;
                case 48:return Key.Number0;
                case 49:return Key.Number1;
                case 50:return Key.Number2;
                case 51:return Key.Number3;
                case 52:return Key.Number4;
                case 53:return Key.Number5;
                case 54:return Key.Number6;
                case 55:return Key.Number7;
                case 56:return Key.Number8;
                case 57:return Key.Number9;
                case 65:return Key.A;
                case 66:return Key.B;
                case 67:return Key.C;
                case 68:return Key.D;
                case 69:return Key.E;
                case 70:return Key.F;
                case 71:return Key.G;
                case 72:return Key.H;
                case 73:return Key.I;
                case 74:return Key.J;
                case 75:return Key.K;
                case 76:return Key.L;
                case 77:return Key.M;
                case 78:return Key.N;
                case 79:return Key.O;
                case 80:return Key.P;
                case 81:return Key.Q;
                case 82:return Key.R;
                case 83:return Key.S;
                case 84:return Key.T;
                case 85:return Key.U;
                case 86:return Key.V;
                case 87:return Key.W;
                case 88:return Key.X;
                case 89:return Key.Y;
                case 90:return Key.Z;
                case 96:return Key.Keypad0;
                case 97:return Key.Keypad1;
                case 98:return Key.Keypad2;
                case 99:return Key.Keypad3;
                case 100:return Key.Keypad4;
                case 101:return Key.Keypad5;
                case 102:return Key.Keypad6;
                case 103:return Key.Keypad7;
                case 104:return Key.Keypad8;
                case 105:return Key.Keypad9;
                case 106:return Key.KeypadMultiply;
                case 107:return Key.KeypadPlus;
                case 108:return Key.KeypadEnter;
                case 109:return Key.KeypadMinus;
                case 110:return Key.KeypadPeriod;
                case 111:return Key.KeypadDivide;
                case 112:return Key.F1;
                case 113:return Key.F2;
                case 114:return Key.F3;
                case 115:return Key.F4;
                case 116:return Key.F5;
                case 117:return Key.F6;
                case 118:return Key.F7;
                case 119:return Key.F8;
                case 120:return Key.F9;
                case 121:return Key.F10;
                case 122:return Key.F11;
                case 123:return Key.F12;
                case 187:return Key.Plus;
                case 189:return Key.Minus;
                case 219:return Key.BracketLeft;
                case 221:return Key.BracketRight;
                case 220:return Key.BackSlash;
                case 186:return Key.Semicolon;
                case 222:return Key.Quote;
                case 188:return Key.Comma;
                case 190:return Key.Period;
                case 191:return Key.Slash;
            }
        
            // Any other code falls back to the enum's zero value, so the key queries then test
            // that key instead of failing.
            return default(Key);
        }
    }
}
