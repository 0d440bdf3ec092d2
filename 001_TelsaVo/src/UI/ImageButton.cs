namespace TelsaVo.UI
{
    // 테두리 색상 없이 쓰는 image 버튼
    public class ImageButton : BorderImageButton
    {
    }
}
