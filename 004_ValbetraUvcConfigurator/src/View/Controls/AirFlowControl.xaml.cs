/*
 * Code-behind that highlights one of three borders when the bound view model reports a selection.
 * Setting ViewModel moves the Selected subscription to the new view model and makes it the
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    public partial class AirFlowControl : UserControl
    {
        public AirFlowControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All three borders are cleared first, so at most one stays highlighted. None leaves all
        /// three cleared, and an unlisted value throws after clearing.
        /// </summary>
        private void ViewModelSelected(AirFlowSelection obj)
        {
            ClearStyle(brdImage);
            ClearStyle(brdPair);
            ClearStyle(brdSpeed);

            switch (obj)
            {
                case AirFlowSelection.None:
                    break;
                case AirFlowSelection.Image:
                    SetStyle(brdImage);
                    break;
                case AirFlowSelection.Pair:
                    SetStyle(brdPair);
                    break;
                case AirFlowSelection.Speed:
                    SetStyle(brdSpeed);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("obj");
            }
        }

        private void SetStyle(Border brdr)
        {
            // The 5-unit negative margin offsets the 5-unit border, so the highlight grows outward
            // and the content keeps its position.
            brdr.BorderThickness = new Thickness(5.0);
            brdr.Margin = new Thickness(-5);
        }

        private void ClearStyle(Border brdr)
        {
            brdr.BorderThickness = new Thickness(0.0, 0.0, 0.0, 0.0);
            brdr.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
        }

        public AirFlowViewModel ViewModel
        {
            get { return DataContext as AirFlowViewModel; }
            // The previous view model's handler is removed; a null value throws after DataContext
            // is set.
            set { if (ViewModel != null) ViewModel.Selected -= ViewModelSelected; DataContext = value; value.Selected += ViewModelSelected;}
        }
    }
}
