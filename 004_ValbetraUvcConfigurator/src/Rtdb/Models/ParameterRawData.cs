/*
 * Pairs a parameter name with the raw data read for it; RealTimeDataBase.SetNewData writes that
 * data into the row of that name.
 */
namespace Valbetra.Uvc.Rtdb.Models
{
    public class ParameterRawData
    {
        public ParameterRawData(ParameterNames name, RawData data)
        {
            Name = name;
            Data = data;
        }

        public ParameterNames Name { get; private set; }

        public RawData Data { get; private set; }
    }
}
