/*
 * Holds the six defrost settings as range view models with fixed bounds and defaults, keeps them
 * in step with device data and turns them back into raw parameters. SetDepending must run before
 * device changes reach the settings; each DataManager Changed event then copies its value into the
 * matching setting. GetDependencies and GetRtdbData list the same six parameter names in the same
 * order, one per setting, so a new setting has to be added to both lists and to the subscriptions.
 */
using System.Collections.Generic;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Policy;
// ReSharper disable PossibleInvalidOperationException

namespace Valbetra.Uvc.Configurator.ViewModels
{
	public class DefrostSettingsViewModel : SettingPartViewModel, IRtdbDependent, IRtdbUpdates
	{
		/// <summary>
		/// Created once in the constructor and never replaced, so bindings and the Changed handlers
		/// always refer to the same instances.
		/// </summary>
		private readonly RangeSettingViewModel outdoorTempLimit;
		private readonly RangeSettingViewModel exhaustTempLowLimit;
		private readonly RangeSettingViewModel exhaustTempUpLimit;
		private readonly RangeSettingViewModel minEfficiency;
		private readonly RangeSettingViewModel minTimeBeforeDefrost;
		private readonly RangeSettingViewModel minDefrostTime;

		public DefrostSettingsViewModel()
			: base(CitizenId.SettingDefrost, ResetSettingsAvailable.Prohibited)
		{
			// Each setting starts at its default, here -3 within -5 to 0, until a device value is
			// copied in.
			outdoorTempLimit = new RangeSettingViewModel
					{
						Minimum = -5,
						Maximum = 0,
						Value = -3
					};

			exhaustTempLowLimit = new RangeSettingViewModel
					{
						Minimum = 2,
						Maximum = 6,
						Value = 5
					};

			exhaustTempUpLimit = new RangeSettingViewModel
					{
						Minimum = 7,
						Maximum = 10,
						Value = 8
					};

			minEfficiency = new RangeSettingViewModel
			{
				Minimum = 0.6,
				Maximum = 0.8,
				Value = 0.6,
				Exponent = 0.05,
				ValueFormat = "0.00"
			};

			minTimeBeforeDefrost = new RangeSettingViewModel
			{
				Minimum = 30,
				Maximum = 180,
				Value = 90
			};

			minDefrostTime = new RangeSettingViewModel
			{
				Minimum = 0,
				Maximum = 15,
				Value = 10
			};
		}

		public RangeSettingViewModel OutdoorTempLimit
		{
			get
			{
				return outdoorTempLimit;
			}
		}

		public RangeSettingViewModel ExhaustTempLowLimit
		{
			get { return exhaustTempLowLimit; }
		}

		public RangeSettingViewModel ExhaustTempUpLimit
		{
			get { return exhaustTempUpLimit; }
		}

		public RangeSettingViewModel MinEfficiency
		{
			get { return minEfficiency; }
		}

		public RangeSettingViewModel MinTimeBeforeDefrost
		{
			get { return minTimeBeforeDefrost; }
		}

		public RangeSettingViewModel MinDefrostTime
		{
			get { return minDefrostTime; }
		}

		#region IRtdbDependent Members

		/// <summary>
		/// Calling this again adds a second handler to each event. The lambdas capture dataManager,
		/// so each change reads the value current at that moment rather than at subscription.
		/// </summary>
		public void SetDepending(DataManager dataManager)
		{
			dataManager.OutdoorTempLimit.Changed 
				+= () => outdoorTempLimit.Value = dataManager.OutdoorTempLimit.Value;
			dataManager.DefrostTempLowLimit.Changed
				+= () => exhaustTempLowLimit.Value = dataManager.DefrostTempLowLimit.Value;
			dataManager.DefrostTempUpLimit.Changed
				+= () => exhaustTempUpLimit.Value = dataManager.DefrostTempUpLimit.Value;
			dataManager.DefrostEffLimit.Changed
				+= () => minEfficiency.Value = dataManager.DefrostEffLimit.Value;
			dataManager.DefrostMinTimeBefore.Changed
				+= () => minTimeBeforeDefrost.Value = dataManager.DefrostMinTimeBefore.Value;
			dataManager.DefrostMinTime.Changed
				+= () => minDefrostTime.Value = dataManager.DefrostMinTime.Value;
		}

		#endregion

		#region IRtdbDependent Members

		/// <summary>
		/// Same names and order as GetRtdbData, which writes outdoorTempLimit to
		/// DefrostNightTempLimit and the two exhaust limits to ExhaustLowTempLimit and
		/// ExhaustHighTempLimit.
		/// </summary>
		public IEnumerable<Rtdb.ParameterNames> GetDependencies()
		{
			return new[] 
			{
				Rtdb.ParameterNames.DefrostNightTempLimit,
				Rtdb.ParameterNames.ExhaustLowTempLimit,
				Rtdb.ParameterNames.ExhaustHighTempLimit,
				Rtdb.ParameterNames.DefrostEffLimit,
				Rtdb.ParameterNames.DefrostMinTimeBefore,
				Rtdb.ParameterNames.DefrostMinTime,
			};
		}

		#endregion

		#region IRtdbUpdates Members

		/// <summary>
		/// The raw encoding follows the type passed: the temperature and efficiency limits go as
		/// double, the others are cast to uint, which truncates any fraction.
		/// </summary>
		public IEnumerable<Rtdb.Models.ParameterRawData> GetRtdbData()
		{
			// Values are read at call time, so the array reflects whatever the settings hold then,
			// whether edited in the view or copied from the device.
			return
				new[]
				{
					new Rtdb.Models.ParameterRawData(
									Rtdb.ParameterNames.DefrostNightTempLimit,
									Rtdb.RtdbDataConverter.ToRaw(outdoorTempLimit.Value)),

					new Rtdb.Models.ParameterRawData(
									Rtdb.ParameterNames.ExhaustLowTempLimit,
									Rtdb.RtdbDataConverter.ToRaw(exhaustTempLowLimit.Value)),

					new Rtdb.Models.ParameterRawData(
									Rtdb.ParameterNames.ExhaustHighTempLimit,
									Rtdb.RtdbDataConverter.ToRaw(exhaustTempUpLimit.Value)),
					
					new Rtdb.Models.ParameterRawData(
									Rtdb.ParameterNames.DefrostEffLimit,
									Rtdb.RtdbDataConverter.ToRaw(minEfficiency.Value)),

					new Rtdb.Models.ParameterRawData(
									Rtdb.ParameterNames.DefrostMinTimeBefore,
									Rtdb.RtdbDataConverter.ToRaw((uint)minTimeBeforeDefrost.Value)),

					new Rtdb.Models.ParameterRawData(
									Rtdb.ParameterNames.DefrostMinTime,
									Rtdb.RtdbDataConverter.ToRaw((uint)minDefrostTime.Value)),
				};
		}

		#endregion
	}
}
