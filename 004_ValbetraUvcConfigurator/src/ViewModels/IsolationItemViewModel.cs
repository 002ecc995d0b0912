using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Класс VM для IsolationOfHouseKind в комбобоксе
    /// </summary>
    public class IsolationItemViewModel : EnumItemViewModel<IsolationOfHouseKind>
    {

    }
}
