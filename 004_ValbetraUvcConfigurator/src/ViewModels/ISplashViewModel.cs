/*
 * Splash contract: read-only found-device text, a HideWindow event, and next, demo and rescan
 * commands.
 */
using System;
using System.Windows.Input;

namespace Valbetra.Uvc.Configurator.ViewModels {
    public interface ISplashViewModel {
        string DeviceFound { get; }
        event Action HideWindow;
        ICommand NextCommand { get; }
        ICommand DemoCommand { get; }
        ICommand RescanCommand { get; }
    }
}
