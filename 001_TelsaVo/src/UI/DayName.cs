/*
 * Three consecutive days in order, with TODAY 0, TOMORROW 1 and THEDAYAFTERTOMORROW 2.
 */
namespace TelsaVo.UI
{
    enum DayName
    {
        TODAY, TOMORROW, THEDAYAFTERTOMORROW
    }
}
