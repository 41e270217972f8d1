/*
 * Gives a form stepped rounded corners by setting its Region to a 36-point polygon. It also
 * defines CJRL, a serializable record holding an id, a creation time and six string or flag
 * values. The region is rebuilt from the form's current width and height on every Paint call, so
 * it follows resizing. Its four corners are traced clockwise, nine points each.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace dalretix
{
    /// <summary>
    /// The attribute lets serializers that require it store or copy CJRL instances; all state lives
    /// in the auto-properties below.
    /// </summary>
    [Serializable]
    public class CJRL
    {
        /// <summary>
        /// Copies each argument into its property without validation, so null strings stay null;
        /// the important argument goes to the lowercase important property.
        /// </summary>
        public CJRL(
            int id
            , System.DateTime dt
            , string efect
            , string important
            , string prevalue
            , string testValue
            , string resultValue
            , bool states
            )
        {
            this.FinanceId = id;
            this.CreateDate = dt;
            this.Efect = efect;
            this.important = important;
            this.PreValue = prevalue;
            this.TestValue = testValue;
            this.ResultValue = resultValue;
            this.States = states;
        }

        public int FinanceId
        {
            get;
            set;
        }
        public System.DateTime CreateDate
        {
            get;
            set;
        }
        public string Efect
        {
            get;
            set;
        }
        public string important
        {
            get;
            set;
        }
        public string PreValue
        {
            get;
            set;
        }
        public string TestValue
        {
            get;
            set;
        }
        public string ResultValue
        {
            get;
            set;
        }
        public bool States
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 让form圆角
    /// </summary>
    public static class RoundFormDrawMessage
    {
        /// <summary>
        /// 设置form的圆角区域
        /// </summary>
        public static void Paint(this object sender, System.Windows.Forms.PaintEventArgs e)
        {

            // The cast throws InvalidCastException unless sender is a Form, so this must only
            // handle a form's Paint event.
            System.Windows.Forms.Form frm = (System.Windows.Forms.Form)sender;
            List<System.Drawing.Point> ls = new List<System.Drawing.Point>();
            int ww = frm.Width;
            int hh = frm.Height;
            // Top-left corner: the points step from (-1,4) to (4,-1). The straight edges run one
            // pixel outside the form, so only the corner pixels are cut away.
            ls.Add(new System.Drawing.Point(-1, 4));
            ls.Add(new System.Drawing.Point(0, 4));
            ls.Add(new System.Drawing.Point(0, 2));
            ls.Add(new System.Drawing.Point(1, 2));
            ls.Add(new System.Drawing.Point(1, 1));
            ls.Add(new System.Drawing.Point(2, 1));
            ls.Add(new System.Drawing.Point(2, 0));
            ls.Add(new System.Drawing.Point(4, 0));
            ls.Add(new System.Drawing.Point(4, -1));

            // Top-right corner: for a 300-pixel width, the points run from (296,-1) to (301,4).
            ls.Add(new System.Drawing.Point(ww - 4, -1));
            ls.Add(new System.Drawing.Point(ww - 4, 0));
            ls.Add(new System.Drawing.Point(ww - 2, 0));
            ls.Add(new System.Drawing.Point(ww - 2, 1));
            ls.Add(new System.Drawing.Point(ww - 1, 1));
            ls.Add(new System.Drawing.Point(ww - 1, 2));
            ls.Add(new System.Drawing.Point(ww, 2));
            ls.Add(new System.Drawing.Point(ww, 4));
            ls.Add(new System.Drawing.Point(ww + 1, 4));

            // Bottom-right corner: for a height of 200, the points go from (301,196) down to
            // (296,201).
            ls.Add(new System.Drawing.Point(ww + 1, hh - 4));
            ls.Add(new System.Drawing.Point(ww, hh - 4));
            ls.Add(new System.Drawing.Point(ww, hh - 2));
            ls.Add(new System.Drawing.Point(ww - 1, hh - 2));
            ls.Add(new System.Drawing.Point(ww - 1, hh - 1));
            ls.Add(new System.Drawing.Point(ww - 2, hh - 1));
            ls.Add(new System.Drawing.Point(ww - 2, hh));
            ls.Add(new System.Drawing.Point(ww - 4, hh));
            ls.Add(new System.Drawing.Point(ww - 4, hh + 1));

            // Bottom-left corner mirrors the top-left; the last point (-1,hh-4) closes the polygon
            // back to the first.
            ls.Add(new System.Drawing.Point(4, hh + 1));
            ls.Add(new System.Drawing.Point(4, hh));
            ls.Add(new System.Drawing.Point(2, hh));
            ls.Add(new System.Drawing.Point(2, hh - 1));
            ls.Add(new System.Drawing.Point(1, hh - 1));
            ls.Add(new System.Drawing.Point(1, hh - 2));
            ls.Add(new System.Drawing.Point(0, hh - 2));
            ls.Add(new System.Drawing.Point(0, hh - 4));
            ls.Add(new System.Drawing.Point(-1, hh - 4));
            // The polygon becomes the form's clipping region; the path is disposed once the region
            // is built.
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddPolygon(ls.ToArray());
            frm.Region = new Region(gp);
            gp.Dispose();
        }
    }
}
