/*
 * Two-state switch; ON is 0, so it is the default value.
 */
namespace TelsaVo
{
    public enum NotifyFlag
    {
        ON, OFF
    }
}
