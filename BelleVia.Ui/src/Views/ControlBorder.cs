/*
 * Keeps a rounded border drawn around one control by painting on its parent. Any change to the
 * control's position, size, visibility or parent, or to the colour or corner size, invalidates the
 * parent, and the parent's Paint handler draws the outline. Attach moves that handler from the old
 * parent to the new one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BelleVia.Ui.Views
{
    /// <summary>
    /// Draws a rounded border around a control (the code and login boxes) on the control's parent.
    /// The parent's Paint event holds this object, so it lives as long as the parent does.
    /// </summary>
    public class ControlBorder
    {
        private readonly Control _control;
        private Control _parent;
        private Color _borderColor = Color.Black;
        private Size _roundSize = new Size(5, 5);

        public ControlBorder(Control control)
        {
            _control = control;
            _control.Move += OnControlChanged;
            _control.Resize += OnControlChanged;
            _control.VisibleChanged += OnControlChanged;
            _control.ParentChanged += OnParentChanged;
            // The control may not have a parent yet; Attach then stores null and nothing is drawn
            // until ParentChanged brings one.
            Attach(_control.Parent);
        }

        public Color BorderColor
        {
            set { _borderColor = value; Repaint(); }
        }

        /// <summary>Width and height of the ellipse that rounds each corner.</summary>
        public Size RoundSize
        {
            set { _roundSize = value; Repaint(); }
        }

        private void Attach(Control parent)
        {
            // Unhooking the old parent stops it from drawing a border for a control it no longer
            // holds.
            if (_parent != null)
                _parent.Paint -= OnParentPaint;
            _parent = parent;
            if (_parent != null)
                _parent.Paint += OnParentPaint;
            Repaint();
        }

        private void OnParentChanged(object sender, EventArgs e)
        {
            Attach(_control.Parent);
        }

        private void OnControlChanged(object sender, EventArgs e)
        {
            Repaint();
        }

        private void Repaint()
        {
            if (_parent != null)
                _parent.Invalidate();
        }

        private void OnParentPaint(object sender, PaintEventArgs e)
        {
            if (!_control.Visible)
                return;
            Rectangle bounds = _control.Bounds;
            // The outline starts 2 pixels above and left of the control and ends 1 past its right
            // and bottom edges: a 100x20 control at (10,10) gives a rectangle at (8,8) sized
            // 103x23, right edge 111.
            Rectangle border = new Rectangle(bounds.X - 2, bounds.Y - 2, bounds.Width + 3, bounds.Height + 3);
            using (Pen pen = new Pen(_borderColor))
            {
                // The corner ellipse is clamped to the outline's size; a zero or negative size
                // falls back to a square-cornered rectangle.
                int w = Math.Min(_roundSize.Width, border.Width);
                int h = Math.Min(_roundSize.Height, border.Height);
                if (w <= 0 || h <= 0)
                {
                    e.Graphics.DrawRectangle(pen, border);
                    return;
                }
                using (GraphicsPath path = new GraphicsPath())
                {
                    // Four quarter arcs clockwise from the top-left corner; GraphicsPath joins
                    // consecutive arcs with straight lines and CloseFigure closes the left side.
                    path.AddArc(border.Left, border.Top, w, h, 180, 90);
                    path.AddArc(border.Right - w, border.Top, w, h, 270, 90);
                    path.AddArc(border.Right - w, border.Bottom - h, w, h, 0, 90);
                    path.AddArc(border.Left, border.Bottom - h, w, h, 90, 90);
                    path.CloseFigure();
                    e.Graphics.DrawPath(pen, path);
                }
            }
        }
    }
}
