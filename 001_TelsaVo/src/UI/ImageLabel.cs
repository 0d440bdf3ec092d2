/*
 * A control that paints its BackgroundImage at the top-left corner at the image's own size, and
 * paints nothing while no image is set.
 */
using System.Windows.Forms;
using System.Drawing;

namespace TelsaVo.UI
{
    class ImageLabel : Control
    {
        private Image _backgroundImage;

        public Image BackgroundImage
        {
            get
            {
                return _backgroundImage;
            }
            set
            {
                _backgroundImage = value;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The image is drawn before base.OnPaint, so Paint event handlers draw on top of it.
            Draw(e.Graphics);
            base.OnPaint(e);
        }

        public void Draw(Graphics g)
        {
            if(BackgroundImage != null)
                g.DrawImage(this.BackgroundImage, 0, 0);
        }
    }
}
