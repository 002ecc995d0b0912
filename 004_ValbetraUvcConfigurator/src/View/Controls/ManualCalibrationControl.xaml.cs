using System.Windows;
using System.Windows.Controls;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.View.Controls
{
    public partial class ManualCalibrationControl : UserControl
    {
        private readonly StepInfoView[] steps;

        public ManualCalibrationControl()
        {
            InitializeComponent();
            steps = new[] { stepConMenEx, stepEntDesEx, stepAdjEx, stepConMenSp, stepEntDesSp, stepAdjSp };
            for (var i = 0; i < steps.Length; i++)
                steps[i].ViewModel.Message = Properties.Resources.StepInfoView_DefaultCaption + " " + (i + 1);
            DataContextChanged += ManualCalibrationControlDataContextChanged;
        }

        /// <summary>
        /// AirFlowControl.ViewModel is a plain property (it also hooks the Selected event), so the two
        /// fan view models are handed over here rather than bound.
        /// </summary>
        private void ManualCalibrationControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var old = e.OldValue as IManualCalibrationViewModel;
            if (old != null)
            {
                old.Stepped -= ShowStep;
                old.Init -= Init;
            }
            var vm = e.NewValue as IManualCalibrationViewModel;
            if (vm == null) return;
            exAirFlow.ViewModel = vm.ExAirFlowVm;
            supAirFlow.ViewModel = vm.SupAirFlowVm;
            vm.Stepped += ShowStep;
            vm.Init += Init;
            ShowStep();
        }

        /// <summary>
        /// Hands the board's speed range and speeds to the two fans, so the sliders start there and
        /// a move of one sends the other fan's current speed.
        /// </summary>
        private void Init(double speedMax, double speedMin, double exSpeed, double supSpeed)
        {
            var vm = (IManualCalibrationViewModel) DataContext;
            foreach (var fan in new[] { vm.ExAirFlowVm, vm.SupAirFlowVm })
            {
                fan.SpeedMin = speedMin;
                fan.SpeedMax = speedMax;
            }
            vm.ExAirFlowVm.Speed = exSpeed;
            vm.SupAirFlowVm.Speed = supSpeed;
        }

        /// <summary>
        /// Marks the current step and the ones before it as done, and selects the matching part of
        /// the fan the step works on: connect → image, enter → pair, adjust → speed.
        /// </summary>
        private void ShowStep()
        {
            var vm = DataContext as IManualCalibrationViewModel;
            if (vm == null) return;
            foreach (var s in steps)
            {
                var step = (ManualCalibSteps)s.Tag;
                s.ViewModel.IsCurrent = vm.Step == step;
                s.ViewModel.IsDone = vm.Step > step;
            }
            vm.ExAirFlowVm.Select(Selection(vm.Step, ManualCalibSteps.ConMenEx));
            vm.SupAirFlowVm.Select(Selection(vm.Step, ManualCalibSteps.ConMenSp));
        }

        private static AirFlowSelection Selection(ManualCalibSteps step, ManualCalibSteps first)
        {
            switch (step - first)
            {
                case 0: return AirFlowSelection.Image;
                case 1: return AirFlowSelection.Pair;
                case 2: return AirFlowSelection.Speed;
                default: return AirFlowSelection.None;
            }
        }
    }
}
