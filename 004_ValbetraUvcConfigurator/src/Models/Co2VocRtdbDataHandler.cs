/*
 * Chooses between CO2 and VOC mode from two unsigned RTDB rows: whenever either row changes, IsCo2
 * is recomputed, and GetValue reports that flag as the handler's value.
 */
namespace Valbetra.Uvc.Configurator.Models
{
    using Valbetra.Uvc.Rtdb;

    /// <summary>
    /// co2 vs voc выбор.
    /// </summary>
    public class Co2VocRtdbDataHandler : RtdbDataHandler
    {
        private readonly UIntRtdbRow co2;
        private readonly UIntRtdbRow voc;
        private bool isCo2;

        public Co2VocRtdbDataHandler(UIntRtdbRow co2, UIntRtdbRow voc)
            : base(co2, voc)
        {
            this.co2 = co2;
            this.voc = voc;
        }

        public bool IsCo2 { get => isCo2; private set => isCo2 = value; }

        public bool IsVoc => !this.IsCo2;

        protected override void OnChanged(IRtdbRow sender)
        {
            // Only a strictly larger CO2 value selects CO2, so equal values (both zero included)
            // mean VOC; the flag is set before base.OnChanged so listeners already see the new
            // value.
            this.IsCo2 = this.co2.Data > this.voc.Data;
            base.OnChanged(sender);
        }

        protected override object GetValue()
        {
            return this.IsCo2;
        }
    }
}
