/*
 * Turns live device readings into display strings for a calibration status panel. SetDepending
 * must run first: it takes the data handlers from the DataManager and subscribes to their Changed
 * events. After that, pressure, fan-control and flow strings are reformatted whenever a source
 * changes. Flows are computed only once initial calibration is reported done and no calibration is
 * running. ChangeCalibrationStatus sets the running flag and resets both flows to a hyphen.
 */
using System.ComponentModel;
using Valbetra.Uvc.Configurator.Models;
using GalaSoft.MvvmLight;
using Valbetra.Uvc.Rtdb;
using System.Globalization;
using System;

namespace Valbetra.Uvc.Configurator.ViewModels
{
	[Localizable( false )]
	public sealed class CalibrationFansStatusViewModel : ViewModelBase, IRtdbDependent
	{

		#region Fields
		private string supplySpeed;
		private string exhaustSpeed;

		private string supplyPressure;
		private string exhaustPressure;

		private string exhaustFlow;
		private string supplyFlow;

		FloatRtdbDataHandler po1;
		FloatRtdbDataHandler po2;

		UIntRtdbDataHandler supFanCtrl;
		UIntRtdbDataHandler extFanCtrl;
		UIntRtdbDataHandler nominalFlowEx;
		UIntRtdbDataHandler calFlow;
		UIntRtdbDataHandler weeklyCalFlowEx;
		UIntRtdbDataHandler weeklyCalFlowSupl;

		/// <summary>
		/// isCalibration is set only by ChangeCalibrationStatus. isCalibrationDone copies
		/// InitialCalDone each time its Changed event fires, so it stays false until the first
		/// notification arrives.
		/// </summary>
		bool isCalibration;
		bool isCalibrationDone;
		#endregion

		#region Constructors

		/// <summary>
		/// Each display string starts as a placeholder until its first source change. Flows use a
		/// hyphen, while pressures and speeds use a longer dash character.
		/// </summary>
		public CalibrationFansStatusViewModel()
		{
			SupplyPressure = "—";
			ExhaustPressure = "—";

			SupplySpeed = "—";
			ExhaustSpeed = "—";

			ExhaustFlow = "-";
			SupplyFlow = "-";
		}
		#endregion

		#region Properties

		public string ExhaustFlow
		{
			get
			{
				return exhaustFlow;
			}
			private set
			{
				exhaustFlow = value;
				RaisePropertyChanged( "ExhaustFlow" );
			}
		}

		public string SupplyFlow
		{
			get
			{
				return supplyFlow;
			}
			private set
			{
				supplyFlow = value;
				RaisePropertyChanged( "SupplyFlow" );
			}
		}

		public string SupplySpeed
		{
			get
			{
				return supplySpeed;
			}
			private set
			{
				supplySpeed = value;
				RaisePropertyChanged( "SupplySpeed" );
			}
		}

		public string ExhaustSpeed
		{
			get
			{
				return exhaustSpeed;
			}
			private set
			{
				exhaustSpeed = value;
				RaisePropertyChanged( "ExhaustSpeed" );
			}
		}


		public string SupplyPressure
		{
			get
			{
				return supplyPressure;
			}
			private set
			{
				supplyPressure = value;
				RaisePropertyChanged( "SupplyPressure" );
			}
		}

		public string ExhaustPressure
		{
			get
			{
				return exhaustPressure;
			}
			private set
			{
				exhaustPressure = value;
				RaisePropertyChanged( "ExhaustPressure" );
			}
		}


		#endregion

		#region IRtdbDependent Members

		public void SetDepending( DataManager dataManager )
		{
			calFlow = dataManager.CalibrationFlow;
			weeklyCalFlowEx = dataManager.WeeklyCalibrationFlowEx;
			weeklyCalFlowSupl = dataManager.WeeklyCalibrationFlowSupl;
			nominalFlowEx = dataManager.NominalFlowEx;
			po1 = dataManager.PressOut1;
			po2 = dataManager.PressOut2;
			supFanCtrl = dataManager.SupplyFanCtrl;
			extFanCtrl = dataManager.ExtractFANCtrl;
			// One handler serves both pressure sources and rewrites both strings, whichever source
			// changed.
			po1.Changed += PressureChanged;
			po2.Changed += PressureChanged;

			supFanCtrl.Changed += FanCtrlChanged;
			extFanCtrl.Changed += FanCtrlChanged;

			// Flow is recalculated when the fan control or a calibration flow it is computed from
			// changes.
			nominalFlowEx.Changed += FlowChanged;
			supFanCtrl.Changed += FlowChanged;
			extFanCtrl.Changed += FlowChanged;
			calFlow.Changed += FlowChanged;
			weeklyCalFlowEx.Changed += FlowChanged;
			weeklyCalFlowSupl.Changed += FlowChanged;

			// This only records the flag and triggers no flow update, so flows first appear on the
			// next change of a flow source after the flag turns true.
			dataManager.InitialCalDone.Changed += () =>
			{
				isCalibrationDone = dataManager.InitialCalDone.Value;
			};
		}

		private void PressureChanged()
		{
			// The "{0:0}" format drops the decimals by rounding. No culture is passed, so the
			// current culture applies.
			SupplyPressure = string.Format( "{0:0}", po1.Value );
			ExhaustPressure = string.Format( "{0:0}", po2.Value );
		}

		private void FlowChanged()
		{
			if (isCalibrationDone && !isCalibration)
			{
				// A zero weekly value skips the division and leaves the previous ExhaustFlow
				// string in place. Example: fan control 60, calibration flow 150, weekly 40 gives
				// 60*150/40 = 225. The product is formed before the cast to double, and Math.Round
				// rounds halves to even.
				if ( weeklyCalFlowEx.Value != 0 )
				{
					var exFlow = ( (double)( extFanCtrl.Value * calFlow.Value ) / weeklyCalFlowEx.Value );
					ExhaustFlow = Math.Round( exFlow ).ToString( CultureInfo.InvariantCulture );
				}
				if ( weeklyCalFlowSupl.Value != 0 )
				{
					var suplFlow = ( (double)( supFanCtrl.Value * calFlow.Value ) / weeklyCalFlowSupl.Value );
					SupplyFlow = Math.Round( suplFlow ).ToString( CultureInfo.InvariantCulture );
				}
			}
		}

		/// <summary>
		/// Both flows show a hyphen at once. While isCalibr is true, FlowChanged skips its updates,
		/// so the hyphens stay until a source changes after the flag returns to false.
		/// </summary>
		public void ChangeCalibrationStatus( bool isCalibr )
		{
			isCalibration = isCalibr;
			ExhaustFlow = "-";
			SupplyFlow = "-";
		}

		private void FanCtrlChanged()
		{
			SupplySpeed = supFanCtrl.Value.ToString( CultureInfo.InvariantCulture );
			ExhaustSpeed = extFanCtrl.Value.ToString( CultureInfo.InvariantCulture );
		}


		/// <summary>
		/// An empty list, because this view model subscribes to its handlers directly in
		/// SetDepending.
		/// </summary>
		public System.Collections.Generic.IEnumerable<ParameterNames> GetDependencies()
		{
			return new ParameterNames[0];
		}

		#endregion
	}
}
