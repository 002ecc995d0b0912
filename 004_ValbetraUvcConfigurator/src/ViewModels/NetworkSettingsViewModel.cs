/*
 * Mirrors the board's TCP/IP settings between the real-time database and the settings view.
 * SetDepending subscribes to the DataManager, so each parameter change is copied into the matching
 * address view model or into IsDhcp. GetDependencies names the six database parameters involved,
 * and GetRtdbData turns the current view values back into raw parameters for writing. The address
 * view models are created once and exposed by reference, so the view edits the same objects the
 * handlers update.
 */
using System.Collections.Generic;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// The board's network settings: address, mask, gateway, MAC and whether DHCP sets them.
    /// </summary>
    public class NetworkSettingsViewModel : SettingPartViewModel, IRtdbDependent, IRtdbUpdates
    {
        /// <summary>
        /// Readonly and never replaced: bindings and the Changed handlers all act on these
        /// instances, so their values change through SetValue, not by assignment.
        /// </summary>
        private readonly IpAddressViewModel ipAddress = new IpAddressViewModel();
        private readonly IpAddressViewModel subnetMask = new IpAddressViewModel();
        private readonly IpAddressViewModel defaultGateway = new IpAddressViewModel();
        private readonly MacAddressViewModel macAddress = new MacAddressViewModel();
        private bool isDhcp;

        public NetworkSettingsViewModel()
            : base(CitizenId.SettingTcpIp, ResetSettingsAvailable.Prohibited)
        {
        }

        public IpAddressViewModel IpAddress
        {
            get { return ipAddress; }
        }

        public IpAddressViewModel SubnetMask
        {
            get { return subnetMask; }
        }

        public IpAddressViewModel DefaultGateway
        {
            get { return defaultGateway; }
        }

        public MacAddressViewModel MacAddress
        {
            get { return macAddress; }
        }

        public bool IsDhcp
        {
            get { return isDhcp; }
            set
            {
                isDhcp = value;
                RaisePropertyChanged("IsDhcp");
            }
        }

        public void SetDepending(DataManager dataManager)
        {
            // Each handler reads the parameter's current Value when the event fires, not when it
            // subscribes, so the view model follows every later change; nothing unsubscribes these
            // handlers.
            dataManager.IpAddress.Changed += () => ipAddress.SetValue(dataManager.IpAddress.Value);
            dataManager.SubnetMask.Changed += () => subnetMask.SetValue(dataManager.SubnetMask.Value);
            dataManager.DefaultGateway.Changed += () => defaultGateway.SetValue(dataManager.DefaultGateway.Value);
            dataManager.MacAddress.Changed += () => macAddress.SetValue(dataManager.MacAddress.Value);
            dataManager.IsDhcp.Changed += () => IsDhcp = dataManager.IsDhcp.Value;
        }

        public IEnumerable<ParameterNames> GetDependencies()
        {
            // The MAC is one address but two database parameters, low and high, so it appears
            // twice in this list.
            return new[]
            {
                ParameterNames.IpAddress, ParameterNames.SubnetMask, ParameterNames.DefaultGateway,
                ParameterNames.MacAddressLow, ParameterNames.MacAddressHigh, ParameterNames.DhcpEnable
            };
        }

        /// <summary>
        /// The MAC goes as its low 32 bits and its high 16 bits.
        /// </summary>
        public IEnumerable<ParameterRawData> GetRtdbData()
        {
            var mac = macAddress.GetValue();
            // The MAC's Second part goes to MacAddressLow and its First part to MacAddressHigh;
            // swapping them would write the halves to the wrong registers. DHCP is sent as a raw 1
            // or 0.
            return new[]
            {
                new ParameterRawData(ParameterNames.IpAddress, RtdbDataConverter.ToRaw(ipAddress.GetValue())),
                new ParameterRawData(ParameterNames.SubnetMask, RtdbDataConverter.ToRaw(subnetMask.GetValue())),
                new ParameterRawData(ParameterNames.DefaultGateway, RtdbDataConverter.ToRaw(defaultGateway.GetValue())),
                new ParameterRawData(ParameterNames.MacAddressLow, RtdbDataConverter.ToRaw(mac.Second)),
                new ParameterRawData(ParameterNames.MacAddressHigh, RtdbDataConverter.ToRaw(mac.First)),
                new ParameterRawData(ParameterNames.DhcpEnable, RtdbDataConverter.ToRaw(isDhcp ? 1u : 0u))
            };
        }
    }
}
