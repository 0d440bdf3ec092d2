/*
 * A control that paints itself from one of two images stretched over its client area, then draws
 * centered text and a one-pixel border on top. OnMouseDown, OnMouseUp and OnPaint all draw through
 * Draw. The mouse handlers repaint at once through CreateGraphics. Setting the images, Pressed or
 * ButtonStatus does not repaint, so callers use ForceRedraw or wait for the next paint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TelsaVo.UI
{
    // 누름에 따라서 모양이 달라지는 image 버튼
    public class BorderImageButton: System.Windows.Forms.Control
    {
        //버튼 테두리 색상
        private System.Drawing.Color borderColor;

        public System.Drawing.Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

       // 일반 모습 이미지
       private Image _backgroundImage;

       public Image BackgroundImage
       {
           get { return _backgroundImage; }
           set { _backgroundImage = value; }
       }

        // 누른 모습 이미지 
        private Image _pressedImage;

        public Image PressedImage
        {
            get { return _pressedImage; }
            set { _pressedImage = value; }
        }

        // 버튼 눌림 상태
        private bool _pressed;

        public bool Pressed
        {
            get { return _pressed; }
            set { _pressed = value; }
        }

        // 버튼의 속성 ( 체크여부, 체크 해제여부, 보통 )
        private ImageButtonStatus _buttonStatus;

        public ImageButtonStatus ButtonStatus
        {
            get { return _buttonStatus; }
            set { _buttonStatus = value; }
        }

        /// <summary>
        /// Repaints before the base handler raises MouseDown, so the pressed look is already
        /// showing while the button is held.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            _pressed = true;
            using (Graphics g = this.CreateGraphics())
                Draw(g);
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Switches back to the normal image before MouseUp listeners run, unless the status is
        /// CHECKED.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            _pressed = false;
            using (Graphics g = this.CreateGraphics())
                Draw(g);
            base.OnMouseUp(e);

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e.Graphics);
            base.OnPaint(e);
        }

        /// <summary>
        /// Draws in the order image, text, border, so the image never covers the border.
        /// </summary>
        private void Draw(Graphics g)
        {
                // The pressed image is used while the button is pressed, or whenever its status is
                // CHECKED. A pressed or checked button with no pressed image keeps the normal image.
                if ((_pressed || _buttonStatus == ImageButtonStatus.CHECKED) && _pressedImage != null)
                {
                    g.DrawImage(_pressedImage, this.ClientRectangle,
                        new Rectangle(0, 0, _pressedImage.Width, _pressedImage.Height),
                        GraphicsUnit.Pixel);
                }
                else
                {
                     g.DrawImage(_backgroundImage, this.ClientRectangle,
                       new Rectangle(0, 0, _backgroundImage.Width, _backgroundImage.Height),
                       GraphicsUnit.Pixel);
                }

                // text 출력
                if (Text.Length > 0)
                {
                    SizeF stringSize = g.MeasureString(Text, base.Font);
                    // Centers the text in the client area; for example, a 100x30 client and a
                    // 40x12 measured string put it at (30, 9).
                    g.DrawString(Text, base.Font, new SolidBrush(TextColor),
                                    ( this.ClientSize.Width - stringSize.Width ) /2.0f, 
                                    ( this.ClientSize.Height - stringSize.Height )/2.0f);
                }

                // DrawRectangle covers width+1 by height+1 pixels, so subtracting one keeps the
                // right and bottom edges inside the client area.
                using (Pen borderPen = new Pen(BorderColor))
                {
                    // 테두리 출력
                    g.DrawRectangle(borderPen, 0, 0,
                        this.ClientSize.Width-1, this.ClientSize.Height -1);
                }
        }

        // 글자 색상
        protected virtual System.Drawing.Color TextColor
        {
            // Defaults to ForeColor, and subclasses can override it to change the text color.
            get { return base.ForeColor; }
        }

        /// <summary>
        /// Paints immediately without waiting for a paint message, for use after changing state
        /// properties that do not redraw themselves.
        /// </summary>
        public void ForceRedraw()
        {
            using (Graphics g = this.CreateGraphics())
                Draw(g);
        }
    }
}
