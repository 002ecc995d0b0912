/*
 * Combines change events from one or more database rows into a single Changed event, and exposes
 * the current value through the abstract GetValue. The subclass keeps the latest unsigned reading
 * and answers bit tests against its low 16 bits.
 */
using System;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Configurator.Policy;

namespace Valbetra.Uvc.Configurator.Models
{
    abstract public class RtdbDataHandler : IRtdbDataHandler
    {
        /// <summary>
        /// Every row passed in is subscribed, so a change on any of them raises Changed. With no
        /// rows, nothing here ever raises it.
        /// </summary>
        protected RtdbDataHandler(params IRtdbRow[] rows)
        {
            foreach (var row in rows)
            {
                row.Changed += OnChanged;
            }
        }

        public object  Value
        {
 	        get { return GetValue(); }
        }

        protected abstract object GetValue();

        public event Action Changed;

        protected virtual void OnChanged(IRtdbRow sender)
        {
            RaiseChanged();
        }

        private void RaiseChanged()
        {
            var handler = Changed;
            if (handler != null)
            {
                handler();
            }
        }
    }

    public class SystemComponentsRtdbDataHandler : RtdbDataHandler
    {
        private UInt32 components;
        
        private UInt32 val;

        public SystemComponentsRtdbDataHandler(UIntRtdbRow row)
            :base(row)
        {
        }

        /// <summary>
        /// Hides the object-typed base Value, so callers only get the typed value through a
        /// SystemComponentsRtdbDataHandler reference.
        /// </summary>
        public new UInt32 Value
        {
            get
            {
                return val;
            }
        }

        /// <summary>
        /// Stores the reading before raising Changed so listeners read the new value. For example,
        /// 0x00030005 gives components 0x0005.
        /// </summary>
        protected override void OnChanged(IRtdbRow sender)
        {
            val = ((UIntRtdbRow)sender).Data;
            components = val & 0xFFFF;
            base.OnChanged(sender);
        }

        protected override object GetValue()
        {
            return this.val;
        }

        public bool CheckComponent(BoardComponents bc)
        {
            // True when any bit of bc is set in the low 16 bits.
            return (this.components & (uint)bc) != 0;
        }
    }
}
