/*
 * Contract exposing settable firmware and PC application version strings.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface ISoftwareUpgradeViewModel
    {
        string FirmwareVersion { get; set; }
        string PCAppVersion { get; set; }
    }
}
