/*
 * Read-only set of parameter names that IBoardCommunicator.ParamsRead takes. It adds only a
 * constructor that accepts any sequence of names to ReadOnlyArray.
 */
using System.Collections.Generic;
using Valbetra.Uvc.Core.Containers;
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Utils
{
    public class SubscribedParameters : ReadOnlyArray<ParameterNames>
    {
        #region [ Constructors ]

        public SubscribedParameters(IEnumerable<ParameterNames> elements)
            : base(elements)
        {
            
        }

        #endregion [ Constructors ]
    }
}
