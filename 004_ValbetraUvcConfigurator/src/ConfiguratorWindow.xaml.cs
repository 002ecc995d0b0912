/*
 * Main configurator window. SetViewModel puts the view model into DataContext so the window's
 * bindings read from it. The constructor listens for DateTimeEditor messages and shows each editor
 * as a modal child of this window. WindowClosed ends the whole application.
 */
using System;
using System.Windows;
using Valbetra.Uvc.Configurator.View;
using Valbetra.Uvc.Configurator.ViewModels;
using GalaSoft.MvvmLight.Messaging;

namespace Valbetra.Uvc.Configurator
{
    public interface IConfiguratorView
    {
        System.Windows.Threading.Dispatcher Dispatcher { get; }

        void Show();

        void SetViewModel(IConfiguratorViewModel vm);
    }

    public partial class ConfiguratorWindow : Window, IConfiguratorView
    {
        #region [ Constructors ]

        public ConfiguratorWindow()
        {
            InitializeComponent();
            // This window is the recipient, so any DateTimeEditor sent through Messenger.Default
            // reaches ShowWindowAsDialog for as long as the registration lasts.
            Messenger.Default.Register<DateTimeEditor>(this, ShowWindowAsDialog);
        }
        #endregion [ Constructors ]

        #region [ Implementation of IConfiguratorView interface ]

        // ShowWindowAsDialog handles helper views of ConfiguratorView - DateTimeEditor.
        private void ShowWindowAsDialog(DateTimeEditor obj)
        {
            // An editor that already has an Owner is skipped, so a second message for the same
            // instance does not show it again, and null messages are ignored.
            if (obj != null && obj.Owner == null)
            {
                obj.Owner = this;
                obj.ShowDialog();
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        #region IConfiguratorView Members

        public void SetViewModel(IConfiguratorViewModel vm)
        {
            DataContext = vm;
        }


        #endregion IConfiguratorView Members

        #endregion [ Implementation of IConfiguratorView interface ]
    }
}
