/*
 * Declares the events and geometry members a scrollable item exposes; every member except
 * Reposition matches a Windows Forms Control member in name and type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telveren.Gui
{
    public interface ITelverenScrollable
    {
        event MouseEventHandler MouseDown;
        event MouseEventHandler MouseMove;
        event MouseEventHandler MouseUp;
        event EventHandler Reposition;
        event EventHandler Resize;
        Size Size { get; set; }
        Point Location { get; set; }
        Int32 Height { get; set; }
        Int32 Width { get; set; }
        Control Parent { get; set; }
    }
}
