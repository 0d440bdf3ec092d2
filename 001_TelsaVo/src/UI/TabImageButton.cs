using System.Drawing;

namespace TelsaVo.UI
{
    // 눌리거나 체크되면 글자 색상이 바뀌는 지역 tab 버튼
    public class TabImageButton : ImageButton
    {
        // 눌린 tab 의 글자 색상
        private Color pressedColor;

        public Color PressedColor
        {
            get { return pressedColor; }
            set { pressedColor = value; }
        }

        protected override Color TextColor
        {
            get { return (Pressed || ButtonStatus == ImageButtonStatus.CHECKED) ? pressedColor : base.TextColor; }
        }
    }
}
