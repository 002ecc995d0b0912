/*
 * Presents one of two switches as a selectable component for WPF binding: the constructor fixes
 * the id and maps it to a localized caption, while IsSelected raises change notifications through
 * the base class.
 */
using Valbetra.Uvc.Configurator.Properties;
using System;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class SwitchComponentViewModel : ViewModelLocal, IComponentViewModel
    {
        private readonly string name;

        private bool isSelected;

        private readonly SwitchId swid;

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
                // Notifies on every assignment, including one that leaves the value unchanged.
                base.RaisePropertyChanged("IsSelected");
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public SwitchId Id
        {
            get
            {
                return this.swid;
            }
        }

        public SwitchComponentViewModel(SwitchId switchId)
        {
            this.swid = switchId;
            switch (switchId)
            {
                case SwitchId.A:
                    this.name = Resources.MainTabl_SwitchACaption;
                    return;
                case SwitchId.B:
                    this.name = Resources.MainTabl_SwitchBCaption;
                    return;
                // Any value outside A and B, such as a cast (SwitchId)2, is rejected, so an
                // instance never exists without a caption.
                default:
                    throw new ArgumentOutOfRangeException("switchId");
            }
        }

        public enum SwitchId
        {
            A = 0,
            B = 1
        }
    }
}
