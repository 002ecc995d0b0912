/*
 * Base view model for objects that carry a CitizenId and a free-or-held flag. Each instance
 * registers itself with the IPoliceman resolved from the shared container while it is being built.
 * Arrest and Release then set IsFree, and every set raises a change notification even when the
 * value is unchanged.
 */
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.ViewModels;
using Valbetra.Uvc.Core;
using Unity;

namespace Valbetra.Uvc.Configurator.Policy
{
    public abstract class CitizenViewModel : ViewModelLocal, ICitizen
    {
        private readonly CitizenId citId;
        private bool isFree;

        protected CitizenViewModel(CitizenId id)
        {
            isFree = false;

            citId = id;

            // This runs before any derived constructor body, so the object is registered while
            // derived fields are not yet set.
            InstanceManager.Container.Resolve<IPoliceman>().Register(this);
        }

        public virtual void Arrest()
        {
            IsFree = false;
        }

        public virtual void Release()
        {
            IsFree = true;
        }

        public virtual bool IsFree
        {
            get { return isFree; }
            private set
            {
                isFree = value;
                RaisePropertyChanged("IsFree");
            }
        }

        public CitizenId Id
        {
            get { return citId; }
        }
    }
}
