/*
 * Splash window whose view model can ask it to close. SetViewModel moves the HideWindow
 * subscription from the previous DataContext to the new one. The handler then calls Close on the
 * window.
 */
using Valbetra.Uvc.Configurator.View;
using Valbetra.Uvc.Configurator.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;

namespace Valbetra.Uvc.Configurator
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow : Window, ISplashView
    {
        #region [ Constructors ]

        public SplashWindow()
        {
            InitializeComponent();
        }

        #endregion [ Constructors ]

        #region [ ISplashView Members ]

        public ISplashViewModel ViewModel
        {
            // The direct cast returns null for a null DataContext but throws InvalidCastException
            // if DataContext holds an object of another type.
            get { return (ISplashViewModel)DataContext; }
        }

        public void SetViewModel(ISplashViewModel vm)
        {
            // Detach old ViewModel        
            ISplashViewModel oldViewModel = this.DataContext as ISplashViewModel;
            // Unsubscribing the old view model first keeps a replaced view model from closing this
            // window later.
            if (oldViewModel != null)
            {
                oldViewModel.HideWindow -= HideWindow;
            }
            this.DataContext = vm;

            // Add WindowCloser
            ISplashViewModel newViewModel = this.DataContext as ISplashViewModel;
            // Passing null leaves DataContext null and attaches no handler.
            if (newViewModel != null)
            {
                newViewModel.HideWindow += HideWindow;
            }
        }

        private void HideWindow()
        {
            Close();
        }

        #endregion [ ISplashView Members ]
    }
}
