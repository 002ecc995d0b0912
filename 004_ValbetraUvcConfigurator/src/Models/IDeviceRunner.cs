using System.Collections.Generic;

namespace Valbetra.Uvc.Configurator.Models
{
    /// <summary>
    /// Этот интерфейс ожидается от запускалки устройства, например 
    /// последовательного порта или ethernet. Или любой другой возможности адресоваться
    /// к внешним устройствам.
    /// </summary>
    public interface IDeviceRunner
    {
        /// <summary>
        /// Полученный от устройства список.
        /// </summary>
        IList<DeviceDescriptor> FindDevice();        
    }
}
