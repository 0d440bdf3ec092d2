/*
 * Two forecast kinds; DONGNAE is 0 and therefore the default.
 */
namespace TelsaVo.UI
{
    enum ForecastType
    {
        DONGNAE, WEEK
    }
}
