/*
 * Raises a KeyDown event for hardware key presses by installing a low-level keyboard hook through
 * Globals.SystemEnvironment. Start loads telveren.dll, installs HookProc and marks the listener
 * started, and Stop or the finalizer removes the hook again. HookProc runs for every key message
 * and passes only key-down messages on to subscribers.
 */
using System;
using System.Windows.Forms;

namespace Telveren.Gui
{
    public class KeyboardListener
    {
        public const int WH_KEYBOARD_LL_WIN = 13;
        public const int WH_KEYBOARD_LL_CE = 20;
        public const int WM_KEYDOWN = 0x100;
        public const int WM_KEYUP = 0x101;
        public const int WM_SYSKEYDOWN = 0x104;
        public const int WM_SYSKEYUP = 0x105;

        public event KeyEventHandler KeyDown = null;

        public bool Started { get; set; }

        public IntPtr basePtr = IntPtr.Zero;
        public IntPtr hhook = IntPtr.Zero;
        /// <summary>
        /// Held in a field so the delegate handed to native code stays reachable for as long as the
        /// hook is installed.
        /// </summary>
        public SystemEnvironment.KeyboardHookProc del;

        public KeyboardListener()
        {
            Started = false;
            
        }

        ~KeyboardListener()
        {
            if (Started)
                Globals.SystemEnvironment.UnhookWindowsHook(hhook);
        }

        public void Start()
        {
            int hookNr = 0;
            basePtr = Globals.SystemEnvironment.LoadLib("telveren.dll");
            // When SimulateCe is set, the desktop hook id is used instead of the device one.
            if (Globals.SimulateCe)
                hookNr = WH_KEYBOARD_LL_WIN;
            else
                hookNr = WH_KEYBOARD_LL_CE;

            del = HookProc;
            hhook = Globals.SystemEnvironment.SetWindowsHook(hookNr, del, basePtr, 0);

            Started = true;
        }
        public void Stop()
        {
            Started = false;
            Globals.SystemEnvironment.UnhookWindowsHook(hhook);
        }

        /// <summary>
        /// Returns 1 only when a subscriber sets Handled on a key-down or system key-down message.
        /// Key-up messages, negative codes and the case with no subscriber all return 0. The
        /// virtual key code is cast straight to Keys.
        /// </summary>
        public int HookProc(int code, int wParam, ref KeyboardHookStruct lParam)
        {
            if (KeyDown != null)
            {
                if (code >= 0)
                {
                    Keys key = (Keys)lParam.vkCode;
                    KeyEventArgs e = new KeyEventArgs(key);
                    if ((wParam == WM_KEYDOWN || wParam == WM_SYSKEYDOWN) && (KeyDown != null))
                    {
                        KeyDown(this, e);
                    }
                    if (e.Handled) return 1;
                } 
            }
            return 0;
        }
    }
}
