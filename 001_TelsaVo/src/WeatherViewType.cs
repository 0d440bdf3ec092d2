/*
 * Two view modes; MY_AREA is 0 and therefore the default.
 */
namespace TelsaVo
{
    public enum WeatherViewType
    {
        MY_AREA, CURRENT_AREA
    }
}
