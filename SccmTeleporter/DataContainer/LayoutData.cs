/*
 * Holds a window's position, size and state, starting at the top-left corner with 1440 by 960 in
 * Normal state until other values are assigned.
 */
using System.Windows;

namespace weldeDor.sccmTeleporerr.DataContainer
{
    [System.Serializable()]
    public class LayoutData
    {
        public int Top { get; set; }

        public int Left { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public WindowState State { get; set; }

        public LayoutData()
        {
            this.Top = 0;
            this.Left = 0;
            this.Width = 1440;
            this.Height = 960;
            this.State = WindowState.Normal;
        }
    }
}
