using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Telveren
{
    /// <summary>
    /// The data of a key that a keyboard hook receives.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KeyboardHookStruct
    {
        public int vkCode;
        public int scanCode;
        public int flags;
        public int time;
        public int dwExtraInfo;
    }

    /// <summary>
    /// Access to the system for the library, created by the calling program and set as
    /// Globals.SystemEnvironment. Keyboard hooks see every key-down message that reaches the
    /// program's windows before they do; a hook procedure that returns 1 swallows the key.
    /// </summary>
    public class SystemEnvironment
    {
        public const int WM_KEYDOWN = 0x100;
        public const int WM_SYSKEYDOWN = 0x104;

        public delegate int KeyboardHookProc(int code, int wParam, ref KeyboardHookStruct lParam);

        private readonly Dictionary<IntPtr, HookFilter> hooks = new Dictionary<IntPtr, HookFilter>();
        private readonly List<string> libraries = new List<string>();
        private int nextHook = 1;

        /// <summary>
        /// Hands the messages of the program's message loop to a hook procedure.
        /// </summary>
        private class HookFilter : IMessageFilter
        {
            private readonly KeyboardHookProc proc;

            public HookFilter(KeyboardHookProc proc)
            {
                this.proc = proc;
            }

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN)
                    return false;
                KeyboardHookStruct data = new KeyboardHookStruct();
                data.vkCode = (int)m.WParam & 0xFF;
                data.time = System.Environment.TickCount;
                return proc(0, m.Msg, ref data) == 1;
            }
        }

        /// <summary>
        /// The handle of a library that holds hook procedures. The hooks of this class run in the
        /// program itself, so the handle only names the library.
        /// </summary>
        public IntPtr LoadLib(string name)
        {
            lock (libraries)
            {
                if (!libraries.Contains(name))
                    libraries.Add(name);
                return new IntPtr(libraries.IndexOf(name) + 1);
            }
        }

        public IntPtr SetWindowsHook(int hookType, KeyboardHookProc proc, IntPtr library, int threadId)
        {
            HookFilter filter = new HookFilter(proc);
            IntPtr handle;
            lock (hooks)
            {
                handle = new IntPtr(nextHook++);
                hooks.Add(handle, filter);
            }
            Application.AddMessageFilter(filter);
            return handle;
        }

        public bool UnhookWindowsHook(IntPtr hook)
        {
            HookFilter filter;
            lock (hooks)
            {
                if (!hooks.TryGetValue(hook, out filter))
                    return false;
                hooks.Remove(hook);
            }
            Application.RemoveMessageFilter(filter);
            return true;
        }
    }
}
