/*
 * Adds device identification and reset commands on top of SerialDeviceBase's SendCommand.
 */
namespace EltaNia.Modbus.Serial
{
    public class ElectronicInstrumentsBase : SerialDeviceBase
    {
        #region Info

        public virtual string GetDevID()
        {
            string res = SendCommand(CommonDevCommands.devID, true);

            try
            {
                // Appends up to three more reply lines; any exception from ReadLine ends the loop,
                // and the text collected so far is returned.
                int lineCount = 3;
                while ((lineCount--) > 0)
                    res += this.Serial.ReadLine();
            }
            catch
            {
            }

            return res;
        }

        #endregion Info

        #region Commands Shortcuts

        public void Reset()
        {
            SendCommand(CommonDevCommands.devReset, false);
        }

        #endregion Commands Shortcuts
    }
    
}
