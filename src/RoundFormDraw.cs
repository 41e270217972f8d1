/*
 * Clips a Windows Forms window to a rectangle with small stepped corners. Paint treats its sender
 * as a Form and builds a closed polygon from the form's current Width and Height. It turns that
 * polygon into the form's Region, so the shape is rebuilt from the current size on each call.
 */
using System.Collections.Generic;
using System.Drawing ;
using System.Drawing .Drawing2D;
using System.Windows.Forms ;

namespace dalretix
{
 
    public static class RoundFormDraw
    {
        public static void Paint(this object sender, PaintEventArgs e)
        {
            // The sender must be a Form, or this cast throws InvalidCastException.
            Form form = (Form) sender;
            // Points run clockwise from the left top corner. Their order matters because
            // AddPolygon joins each point to the next and closes the last back to the first.
            var points = new List<Point>();
            int iWidth = form.Width;
            int iHeight = form.Height;
            //Left Top
            points.Add(new Point(-1, 4));
            points.Add(new Point(0, 4));
            // Each corner is a staircase that trims a few pixels. Along the left top corner, x
            // goes 0, 1, 2, 4 while y drops 4, 2, 1, 0.
            points.Add(new Point(0, 2));
            points.Add(new Point(1, 2));
            points.Add(new Point(1, 1));
            points.Add(new Point(2, 1));
            points.Add(new Point(2, 0));
            points.Add(new Point(4, 0));
            points.Add(new Point(4, -1));
            //Right Top
            points.Add(new Point(iWidth - 4, -1));
            points.Add(new Point(iWidth - 4, 0));
            points.Add(new Point(iWidth - 2, 0));
            points.Add(new Point(iWidth - 2, 1));
            points.Add(new Point(iWidth - 1, 1));
            points.Add(new Point(iWidth - 1, 2));
            points.Add(new Point(iWidth, 2));
            points.Add(new Point(iWidth, 4));
            points.Add(new Point(iWidth + 1, 4));
            //Right Bottom
            points.Add(new Point(iWidth + 1, iHeight - 4));
            points.Add(new Point(iWidth, iHeight - 4));
            points.Add(new Point(iWidth, iHeight - 2));
            points.Add(new Point(iWidth - 1, iHeight - 2));
            points.Add(new Point(iWidth - 1, iHeight-1));

            points.Add(new Point(iWidth - 2,iHeight-1));
            points.Add(new Point(iWidth-2, iHeight));
            points.Add(new Point(iWidth-4, iHeight));
            points.Add(new Point(iWidth - 4, iHeight + 1));
            //Left Bottom
            points.Add(new Point(4, iHeight + 1));
            points.Add(new Point(4, iHeight));
            points.Add(new Point(2, iHeight));
            points.Add(new Point(2, iHeight - 1));
            points.Add(new Point(1, iHeight - 1));
            points.Add(new Point(1, iHeight - 2));
            points.Add(new Point(0, iHeight - 2));
            points.Add(new Point(0, iHeight - 4));
            points.Add(new Point(-1, iHeight - 4));
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points.ToArray());
            // The Region is built from the path before the path is disposed.
            form.Region = new Region(path);
            path.Dispose();
        }
    }
}
