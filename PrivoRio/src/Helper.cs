/*
 * Provides two static helpers: one switches between the wait cursor and a hidden default cursor,
 * and one adds a prefix to a file's base name while keeping its folder and extension.
 */
using System.IO;
using TDMaths;
using Microsoft.WindowsCE.Forms;
using Sensors;
using System.Windows.Forms;
using TDMaths.Math.Primitive3D;
using TDMaths.Math.Collision3D;
using TDMaths.Math;
namespace PrivoRio
{
	public static class Helper
    {
        public static void SetCursorWaiting(bool waiting)
        {
            if (waiting)
            {
                Cursor.Current = Cursors.WaitCursor;
                Cursor.Show();
            }
            else
            {
                Cursor.Current = Cursors.Default;
                // The default cursor is hidden rather than shown, so the cursor is visible only
                // while waiting.
                Cursor.Hide();
            }
        }

        /// <summary>
        /// Example: path "data", fileName "sub/map.txt" and prefix "hd_" give
        /// "data/sub/hd_map.txt", using the platform's path separator.
        /// </summary>
        public static string GetFileNameWithPrefix(string path, string fileName, string prefix)
        {
            //src folder name
            string fullFileName = Path.Combine(path, fileName);
            string srcFolderName = Path.GetDirectoryName(fullFileName);
            //file name to be added
            string newFileName = prefix + Path.GetFileNameWithoutExtension(fullFileName) +
                Path.GetExtension(fullFileName);
            //combine and return
            return (Path.Combine(srcFolderName, newFileName));
        }
	}
}
