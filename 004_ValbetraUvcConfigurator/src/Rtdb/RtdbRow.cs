/*
 * Typed rows of the real-time database: each row holds the last raw value written to it, decodes
 * it into Data of its own type and tells listeners through Changed. Writes come only through the
 * internal IRtdbRowWriter, so code outside this assembly can read rows but cannot set them.
 * Subclasses supply only Decode.
 */
using System;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Rtdb
{
    internal interface IRtdbRowWriter
    {
        void SetRaw(RawData raw);
    }

    public abstract class RtdbRow<T> : IRtdbRow, IRtdbRowWriter
    {
        protected RtdbRow(IRtdbConfigEntry config)
        {
            Config = config;
            // Data stays default(T) until the first SetRaw, because Decode is not run for this
            // initial raw value.
            Raw = new RawData(0);
        }

        public ParameterNames Name
        {
            get { return Config.Parameter; }
        }

        public IRtdbConfigEntry Config { get; private set; }

        public T Data { get; private set; }

        object IRtdbRow.Data
        {
            get { return Data; }
        }

        public RawData Raw { get; private set; }

        public event Action<IRtdbRow> Changed;

        void IRtdbRowWriter.SetRaw(RawData raw)
        {
            Raw = raw;
            Data = Decode(raw);
            // The delegate is copied first, so a handler removed between the check and the call
            // cannot leave a null to invoke. Changed fires on every write, even when the value is
            // the same.
            Action<IRtdbRow> handler = Changed;
            if (handler != null)
                handler(this);
        }

        protected abstract T Decode(RawData raw);
    }

    public class UIntRtdbRow : RtdbRow<uint>
    {
        public UIntRtdbRow(IRtdbConfigEntry config) : base(config)
        {
        }

        protected override uint Decode(RawData raw)
        {
            return raw.RawValue;
        }
    }

    public class IntRtdbRow : RtdbRow<int>
    {
        public IntRtdbRow(IRtdbConfigEntry config) : base(config)
        {
        }

        protected override int Decode(RawData raw)
        {
            return RtdbDataConverter.ToInt(raw);
        }
    }

    public class FloatRtdbRow : RtdbRow<float>
    {
        public FloatRtdbRow(IRtdbConfigEntry config) : base(config)
        {
        }

        protected override float Decode(RawData raw)
        {
            return RtdbDataConverter.ToFloat(raw);
        }
    }
}
