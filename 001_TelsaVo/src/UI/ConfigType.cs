/*
 * Two configuration modes; VIEW is 0 and therefore the default.
 */
namespace TelsaVo.UI
{
    enum ConfigType
    {
        VIEW, FIND
    }
}
