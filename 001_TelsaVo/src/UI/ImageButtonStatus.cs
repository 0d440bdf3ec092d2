/*
 * Two button states; NORMAL is 0 and therefore the default.
 */
namespace TelsaVo.UI
{
    public enum ImageButtonStatus
    {
        NORMAL, CHECKED
    }
}
