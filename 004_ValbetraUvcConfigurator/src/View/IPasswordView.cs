/*
 * Password view contract: it receives its view model and can be closed.
 */
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View
{
    public interface IPasswordView
    {
        void Close();
        
        void SetViewModel(IPasswordViewModel vm);
    }
}
