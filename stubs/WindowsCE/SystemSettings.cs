/*
 * Stand-in for Microsoft.WindowsCE.Forms, the device's screen settings. The orientation is only
 * remembered here; nothing rotates a desktop screen. The type is the ScreenOrientation enum that
 * desktop System.Windows.Forms already holds.
 */
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public static class SystemSettings
    {
        public static ScreenOrientation ScreenOrientation { get; set; }
    }
}
