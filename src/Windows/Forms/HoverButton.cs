/*
 * Draws one square frame out of a horizontal image strip and switches frames with the mouse: frame
 * 0 at rest, frame 1 while hovered, frame 2 while pressed. The ImageStrip setter fixes the frame
 * size and makes the strip's top-left colour transparent, and the mouse overrides only move the
 * source offset and repaint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace Peltaro.Windows.Forms
{
    public class HoverButton : PictureBox
    {
        int _x;
        int _dy;
        Rectangle _rect;
        ImageAttributes _imageAttr;
        Bitmap _imageStrip;

        public override Color BackColor {
            get {
                // With alpha 0 and white colour, the control always reports a fully transparent
                // background.
                return Color.FromArgb(0x00FFFFFF);
            }
        }

        public Image ImageStrip {
            get { return _imageStrip; }
            set {
                // Copies the image, so the strip is frames side by side, each as wide as the strip
                // is high. The copy and attributes of an earlier strip are released.
                if (_imageStrip != null) {
                    _imageStrip.Dispose();
                    _imageAttr.Dispose();
                }
                _imageStrip = new Bitmap(value);
                Color transparentColor = _imageStrip.GetPixel(0, 0);
                _imageAttr = new ImageAttributes();
                _imageAttr.SetColorKey(transparentColor, transparentColor);
                _dy = _imageStrip.Height;
                _rect = new Rectangle(0, 0, _dy, _dy);
                _x = 0;
                Size = new Size(_dy,_dy);
                base.BackColor = Color.FromArgb(0x00FFFFFF);
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (_imageStrip == null) {
                return;
            }
            // For example, a 96×32 strip gives 32×32 frames, and the pressed frame is read from x
            // = 64.
            pe.Graphics.DrawImage(_imageStrip, _rect, _x, 0, _dy, _dy, GraphicsUnit.Pixel, _imageAttr);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _x = _dy;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _x = _dy + _dy;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing the button shows the hover frame again, since the pointer is still over
            // the control.
            _x = _dy;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _x = 0;
            Invalidate();
        }
    }

}
