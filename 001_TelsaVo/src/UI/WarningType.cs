/*
 * Two warning kinds; MET is 0 and therefore the default.
 */
namespace TelsaVo.UI
{
    public enum WarningType
    {
        MET, INFO
    }
}
