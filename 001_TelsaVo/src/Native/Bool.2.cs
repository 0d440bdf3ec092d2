/*
 * Integer-backed boolean for native calls that use 0 and 1.
 */
namespace TelsaVo.Native
{
    public enum Bool
    {
        False = 0,
        True = 1
    }
}
