/*
 * Sets up an enum view-model manager for the Social and NonSocial housing kinds, labelled by
 * ToString, with (HousingKind)(-1) as the first base argument.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class HousingViewModelManager : EnumViewModelManager<HousingKind, HousingItemViewModel>
    {
        public HousingViewModelManager() :
            base((HousingKind)(-1), new[] { HousingKind.Social, HousingKind.NonSocial }, v => v.ToString())
        {
        }
    }
}
