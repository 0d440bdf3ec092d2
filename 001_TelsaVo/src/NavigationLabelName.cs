/*
 * Seven navigation label names, from WARNING through CITYWEATHER, ordinals 0 to 6.
 */
using TelsaVo.UI;

namespace TelsaVo
{
    public enum NavigationLabelName
    {
        WARNING, WEATHER, DONGNAE_FORECAST, WEEK_FORECAST, CONFIG, INFO, CITYWEATHER
    }
}
