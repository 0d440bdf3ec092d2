/*
 * Win32 message ID WM_DESTROY, for comparing against received window messages.
 */
namespace TelsaVo.Native
{
    enum Win32Msgs : int
    {
        WM_DESTROY = 0x0002
    }
}
