/*
 * Splash view contract, implemented by SplashWindow, exposing its view model.
 */
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View
{
    interface ISplashView
    {
        ISplashViewModel ViewModel { get; }

        void SetViewModel(ISplashViewModel vm);
    }
}
