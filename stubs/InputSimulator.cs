// Stands in for the InputSimulator package (namespace WindowsInput), which no registry here
// serves: only the members that MainWindow calls.
using System;
using System.Runtime.InteropServices;

namespace WindowsInput
{
    public enum VirtualKeyCode : byte
    {
        BACK = 0x08
    }

    public static class InputSimulator
    {
        private const uint KEYEVENTF_KEYUP = 0x0002;

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        /// <summary>
        /// Sends a key down and a key up of the key to the focused window.
        /// </summary>
        public static void SimulateKeyPress(VirtualKeyCode keyCode)
        {
            keybd_event((byte)keyCode, 0, 0, UIntPtr.Zero);
            keybd_event((byte)keyCode, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
        }
    }
}
