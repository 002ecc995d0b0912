/*
 * Plain data holder with five independently settable values and no validation, so any of them may
 * be left unset.
 */
using Valbetra.Uvc;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;
using Melbeto.Communication;

namespace Valbetra.Uvc.Configurator.Models
{
    public class DeviceDescriptor
    {
        public string Port
        {
            get; set;
        }
        public string Serial
        {
            get; set;
        }
        public string BoardName
        {
            get; set;
        }
        /// <summary>
        /// Unsigned, so it cannot hold negative values; reads 0 until assigned, while the string
        /// properties read null.
        /// </summary>
        public uint RtdbGenerateVersion
        {
            get; set;
        }
        public string FirmwareVersion
        {
            get; set;
        }
        
    }
}
