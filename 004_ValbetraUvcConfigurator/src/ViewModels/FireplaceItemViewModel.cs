/*
 * Binds the generic enum item view model to FireplaceInHouse, adding nothing.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class FireplaceItemViewModel : EnumItemViewModel<FireplaceInHouse>
    {
    }
}
