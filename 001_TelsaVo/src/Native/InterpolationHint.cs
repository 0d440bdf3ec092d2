/*
 * Interpolation modes for native image scaling, numbered 0 to 4 from default through bicubic.
 */
namespace TelsaVo.Native
{
    public enum InterpolationHint
    {
        InterpolationHintDefault = 0x00000000,
        InterpolationHintNearestNeighbor = 0x00000001,
        InterpolationHintBilinear = 0x00000002,
        InterpolationHintAveraging = 0x00000003,
        InterpolationHintBicubic = 0x00000004
    }
}
