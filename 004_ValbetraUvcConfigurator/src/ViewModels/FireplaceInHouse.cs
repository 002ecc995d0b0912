/*
 * Whether the house has a fireplace: NotPresent is 0 and Present is 1.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public enum FireplaceInHouse
    {
        NotPresent,

        Present
    }
}
