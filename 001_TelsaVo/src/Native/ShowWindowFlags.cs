/*
 * Window show commands carrying the Win32 SW_ values.
 */
namespace TelsaVo.Native
{
    enum ShowWindowFlags : int
    {
        SW_HIDE = 0,
        SW_SHOWNORMAL = 1,
        SW_SHOW = 5,
        SW_SHOWNA = 8,
    }
}
