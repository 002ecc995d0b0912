/*
 * Code-behind for the settings tabs. It follows the DataContext, and when the current settings
 * view model raises PartChanged, it selects the tab whose Tag matches the part's Id.
 */
using System.Windows;
using System.Windows.Controls;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    /// <summary>
    /// Interaction logic for SettingsControl.xaml
    /// </summary>
    public partial class SettingsControl : UserControl
    {
        public SettingsControl()
        {
            InitializeComponent();
            DataContextChanged += SettingsControlDataContextChanged;
        }

        private void SettingsControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Subscribing to the new model and unsubscribing from the old one means only the
            // current DataContext can switch tabs; a DataContext that is not an ISettingsViewModel
            // is ignored.
            var newVm = e.NewValue as ISettingsViewModel;
            if (newVm != null)
            {
                newVm.PartChanged += PartChanged;
            }
            var old = e.OldValue as ISettingsViewModel;
            if (old != null)
            {
                old.PartChanged -= PartChanged;
            }
        }

        private void PartChanged(SettingPartViewModel obj)
        {
            // Items that are not a TabItem are skipped, every matching tab gets IsSelected set,
            // and no tab is deselected here.
            foreach(var it in tabCtrlSettings.Items)
            {
                var tabItem = it as TabItem;
                if(tabItem != null)
                {
                    if ((Policy.CitizenId) tabItem.Tag == obj.Id) tabItem.IsSelected = true;
                }
            }
        }
    }
}
