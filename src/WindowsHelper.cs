using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace KbdUtil
{
    /// <summary>
    /// Only the nation class is declared; its value is passed straight to GetUserGeoID, so it must
    /// match the Windows GEOCLASS constant.
    /// </summary>
    public enum SYSGEOCLASS : uint
    {
        GEOCLASS_NATION = 16
    }

    /// <summary>
    /// Passed to GetGeoInfoW as the requested geo type; GetCountryInfo depends on this type
    /// returning a tag with the country at offset 3.
    /// </summary>
    public enum SYSGEOTYPE : uint
    {
        GEO_RFC1766 = 6
    }

    /// <summary>
    /// Values are passed unchanged to ShowWindow and compared against the showCmd of a window
    /// placement, so they must match the Windows SW_ constants. ShowMaximized and Maximize share
    /// the value 3.
    /// </summary>
    public enum WindowShowStyle : uint
    {
        /// <summary>Activates and displays a window. If the window is minimized or 
        /// maximized, the system restores it to its original size and position. 
        /// An application should specify this flag when displaying the window 
        /// for the first time.</summary>
        ShowNormal = 1,
        /// <summary>Activates the window and displays it as a minimized window.</summary>
        ShowMinimized = 2,
        /// <summary>Maximizes the specified window.</summary>
        ShowMaximized = 3,
        /// <summary>Activates the window and displays it as a maximized window.</summary>      
        Maximize = 3,
        /// <summary>Minimizes the specified window and activates the next top-level 
        /// window in the Z order.</summary>
        Minimize = 6
    }

    internal class WindowsHelper
    {

        #region structs

        /// <summary>
        /// Declared as classes rather than structs, so instances are passed to native calls by
        /// reference without an explicit ref.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class _RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
            public _RECT() { }
            public _RECT(int left, int top, int right, int bottom)
            {
                this.Left = left;
                this.Top = top;
                this.Right = right;
                this.Bottom = bottom;
            }

        }

        [StructLayout(LayoutKind.Sequential)]
        public class _POINT
        {
            public int x;
            public int y;

            public _POINT() { }
            public _POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }

        }

        /// <summary>
        /// Field order must follow the native WINDOWPLACEMENT layout, because GetWindowPlacement
        /// fills it in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class _WindowPlacement
        {
            public int length;
            public int flags;       //4
            public int showCmd;     //4
            public _POINT minPosition;  //8
            public _POINT maxPosition;  //8
            public _RECT normalPosition;    //16
            public _WindowPlacement()
            {
                // GetWindowPlacement needs length set to the structure size before the call, so
                // every instance sets it here.
                length = Marshal.SizeOf(this);
            }
        }
        #endregion

        #region used apis

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        public static extern int GetWindowPlacement(IntPtr hWnd, [In, Out]_WindowPlacement lpwndpl);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, WindowShowStyle nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool GetClientRect(IntPtr hWnd, [Out] _RECT lpRect);

        /// <summary>
        /// The same string yields the same message id in every process, which lets the launcher and
        /// the target window agree on a message without a shared constant.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// Blocks until the target window has processed the message.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint SendMessage(
            IntPtr hWnd,
            uint Msg,
            int wParam,
            int lParam);

        [DllImport("kernel32.dll")]
        public static extern uint GetUserGeoID(SYSGEOCLASS geoClass);

         [DllImport("kernel32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)] 
        public static extern uint GetGeoInfoW(uint location, 
            uint geoType, 
            [MarshalAs(UnmanagedType.LPWStr)]
            StringBuilder geoData, 
            int dataLength, 
            ushort langId);

        [DllImport("kernel32.dll")]
        public static extern ushort GetUserDefaultLangID();
        #endregion

        #region Apis wrap

        public IntPtr FindAWindow(string className)
        {
            IntPtr hwnd = FindWindow(className, null);
            return hwnd;
        }

        public bool IsWindowMinimized(IntPtr hwnd)
        {
            _WindowPlacement wp = new _WindowPlacement();
            // The return value is ignored, so on failure showCmd keeps its default of 0 and the
            // method returns false.
            GetWindowPlacement(hwnd, wp);
            if (wp.showCmd == (long)WindowShowStyle.ShowMinimized)
                return true;
            return false;
        }

        public bool IsWindowFullSize(IntPtr hWnd)
        {
            _WindowPlacement wp = new _WindowPlacement();
            // A zero return means the placement could not be read, and the window is reported as
            // not full size.
            if (GetWindowPlacement(hWnd, wp) == 0)
                return false;

            Rectangle desktopBounds = Screen.PrimaryScreen.WorkingArea;
            
            // For a minimized window, the restored size is compared with the right and bottom
            // edges of the primary screen's working area.
            if (wp.showCmd == (long)WindowShowStyle.ShowMinimized)
            {
                if (wp.normalPosition.Right - wp.normalPosition.Left == desktopBounds.Right
                    && wp.normalPosition.Bottom - wp.normalPosition.Top == desktopBounds.Bottom)
                    return true;
            }
            else if (wp.showCmd == (long)WindowShowStyle.ShowNormal)
            {
                // For a normal window, the restored rectangle must start at 0 and reach the right
                // and bottom edges of the working area.
                if (wp.normalPosition.Left == 0 && wp.normalPosition.Top == 0
                    && wp.normalPosition.Right == desktopBounds.Right && wp.normalPosition.Bottom == desktopBounds.Bottom)
                    return true;            	
            }
            return false;

        }
        /// <summary> 
        /// if the message window is avaliable, bring it to top or popup 
        /// </summary> 
        /// <param name="hWnd">notify message window handle</param> 
        public bool ShowAWindow(IntPtr hWnd, WindowShowStyle nCmdShow)
        {
            return ShowWindow(hWnd, nCmdShow);
        }

        /// <summary>
        /// Sends a registered window message via the window handle.
        /// </summary>
        /// <param name="hWnd">The handle of the window to receive the message.</param>
        /// <param name="msgText">The message to </param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        public void SendMessages(IntPtr hWnd, string msgText, int wParam, int lParam)
        {
            // Registering inside each call keeps callers working with message names only; the id
            // is stable for the session.
            uint Msg = RegisterWindowMessage(msgText);
            SendMessage(hWnd, Msg, wParam, lParam);
            
        }

        /// <summary>
        /// This method retrieves the 2 letter country code from the windows operating system.
        /// </summary>
        /// <returns>The 2 letter country code in upper case.</returns>
        public string GetCountryInfo()
        {
            string country = string.Empty;
            try
            {
                uint geoId = GetUserGeoID(SYSGEOCLASS.GEOCLASS_NATION);
                ushort lLangId = GetUserDefaultLangID();

                StringBuilder sbCountry = new StringBuilder(256);
                // The capacity of 256 is passed as the buffer length in characters. Language id 0
                // lets the system choose the language.
                uint ret = GetGeoInfoW(geoId, (uint)SYSGEOTYPE.GEO_RFC1766, sbCountry, sbCountry.Capacity, 0);
                if (ret > 0)
                {
                    // An RFC 1766 tag such as "en-us" gives "us" from offset 3. A shorter tag
                    // throws, the exception is swallowed and an empty string is returned.
                    country = sbCountry.ToString().Substring(3,2);
                }
            }
            catch (Exception)
            {
                
            }
            // The result is an upper-case code, or empty when the lookup fails.
            return country.ToUpperInvariant();
        }

        #endregion

    }
}
