/*
 * Groups six unsigned rows, three unit and three external set points, under one handler by passing
 * them all to the base constructor. The properties read each row's Data at call time instead of
 * caching it. GetValue throws NotSupportedException, so callers must use the named properties.
 */
using System;

using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Models
{
    /// <summary>
    /// Handler for PPM1Unit, PPM2Unit, PPM3Unit, PPM1External, PPM2External, PPM3External
    /// </summary>
    public class VocSetpointRtdbDataHandler : RtdbDataHandler
    {

        #region Fields

        private readonly UIntRtdbRow                u1;
        private readonly UIntRtdbRow                u2;
        private readonly UIntRtdbRow                u3;
        private readonly UIntRtdbRow                e1;
        private readonly UIntRtdbRow                e2;
        private readonly UIntRtdbRow                e3;

        #endregion

        #region Constructors

        /// <summary>
        /// The fields keep each row so the properties can read it by name. The base array holds the
        /// same rows, with the unit rows first.
        /// </summary>
        public VocSetpointRtdbDataHandler(
            UIntRtdbRow u1, UIntRtdbRow u2, UIntRtdbRow u3, 
            UIntRtdbRow e1, UIntRtdbRow e2, UIntRtdbRow e3)
            : base(new [] {u1, u2, u3, e1, e2, e3})
        {
            this.u1 = u1;
            this.u2 = u2;
            this.u3 = u3;
            this.e1 = e1;
            this.e2 = e2;
            this.e3 = e3;
        }

        /// <summary>
        /// Value should never used
        /// </summary>
        protected override object GetValue()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each getter returns the row's current Data, so two reads can differ if the row updates
        /// in between, and nothing is raised here.
        /// </summary>
        public uint PPM1Unit
        {
            get{ return u1.Data; }
        }

        public uint PPM2Unit
        {
            get { return u2.Data; }
        }

        public uint PPM3Unit
        {
            get { return u3.Data; }
        }

        public uint PPM1External
        {
            get{ return e1.Data; }
        }

        public uint PPM2External
        {
            get { return e2.Data; }
        }

        public uint PPM3External
        {
            get { return e3.Data; }
        }

        #endregion
    }
}
