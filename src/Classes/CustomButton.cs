/*
 * A Windows Forms button that draws itself entirely from the colours in its CustomStyle. The mouse
 * handlers record hover and press state and invalidate the control, and OnPaint then chooses a
 * fill and border colour from that state. The text is always drawn centred in ForeColor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sync.Classes
{
    /// <summary>
    /// Flat button that paints itself from its CustomStyle colours, with the text centred in ForeColor.
    /// </summary>
    public class CustomButton : Button
    {
        /// <summary>
        /// Set by the mouse handlers below and read only in OnPaint.
        /// </summary>
        private bool mouseHover;
        private bool mousePressed;

        /// <summary>
        /// The property has no setter, so the designer must serialize the style's colour properties
        /// instead of assigning a new object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CustomButtonStyle CustomStyle { get; } = new CustomButtonStyle();

        protected override void OnMouseEnter(EventArgs e)
        {
            mouseHover = true;
            base.OnMouseEnter(e);
            // Invalidating after each state change makes OnPaint run again with the new colours.
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mouseHover = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            mousePressed = true;
            base.OnMouseDown(e);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            mousePressed = false;
            base.OnMouseUp(e);
            Invalidate();
        }

        /// <summary>
        /// Precedence is pressed, then hover, then focus, then normal; only hover changes the
        /// border, so a pressed button keeps the normal Border colour even while hovered.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Color fillColor = CustomStyle.NormalColor;
            Color borderColor = CustomStyle.Border;
            if (mousePressed)
            {
                fillColor = CustomStyle.ClickColor;
            }
            else if (mouseHover)
            {
                fillColor = CustomStyle.MouseHoverColor;
                borderColor = CustomStyle.MouseHoverBorderColor;
            }
            else if (Focused)
            {
                fillColor = CustomStyle.SelectionColor;
            }

            // Brush and pen are created per paint and disposed at once, so no GDI objects are held
            // between paints.
            using (SolidBrush brush = new SolidBrush(fillColor))
            using (Pen pen = new Pen(borderColor))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
                // DrawRectangle covers width + 1 pixels, so a 100×30 button uses 99 and 29 to keep
                // the right and bottom edges inside the control.
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    /// <summary>
    /// The colours of a CustomButton in each of its states.
    /// </summary>
    public class CustomButtonStyle
    {
        public Color Border { get; set; }
        public Color ClickColor { get; set; }
        public Color MouseHoverBorderColor { get; set; }
        public Color MouseHoverColor { get; set; }
        public Color NormalColor { get; set; }
        public Color SelectionColor { get; set; }
    }
}
