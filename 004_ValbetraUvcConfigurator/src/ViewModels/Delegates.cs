/*
 * Delegate signatures for view-model callbacks: initialisation with maximum, minimum, exhaust and
 * supply speeds, load-request command arguments, and exhaust/supply speed changes.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public delegate void InitHandler(double speedMax, double speedMin, double exSpeed, double supSpeed);

    public delegate void LoadRequestCommandEventHandler(LoadRequestCommandEventArgs args);

    public delegate void SpeedChangedHandler(double exhaust, double supply);
}
