// Stand-in for the Fluid touch-control library, written for this program: the small shared
// types (transitions and event arguments) of controls drawn with Windows Forms/System.Drawing.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>How a panel appears; this stand-in shows every panel at once, without animation.</summary>
    public enum ShowTransition
    {
        None,
        FromBottom,
        FromTop,
        FromLeft,
        FromRight
    }

    /// <summary>Paint arguments: the host's Graphics and the control's absolute rectangle on the host.</summary>
    public class FluidPaintEventArgs : EventArgs
    {
        public FluidPaintEventArgs(Graphics graphics, Rectangle controlBounds)
        {
            Graphics = graphics;
            ControlBounds = controlBounds;
            Clip = controlBounds;
        }

        public Graphics Graphics { get; private set; }

        public Rectangle ControlBounds { get; private set; }

        public SizeF ScaleFactor => new SizeF(1f, 1f);

        /// <summary>The visible part of the control (its rectangle cut by its parents').</summary>
        internal Rectangle Clip { get; set; }
    }

    public class ListBoxItemEventArgs : EventArgs
    {
        public ListBoxItemEventArgs(int index, object item)
        {
            Index = index;
            Item = item;
        }

        public int Index { get; private set; }

        public object Item { get; private set; }
    }
}

namespace Fluid.Classes
{
    public class DialogEventArgs : EventArgs
    {
        public DialogEventArgs(DialogResult result)
        {
            Result = result;
        }

        public DialogResult Result { get; private set; }
    }
}
