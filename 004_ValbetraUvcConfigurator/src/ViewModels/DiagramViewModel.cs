/*
 * Presents live controller readings on the main tab's diagram. SetDepending takes real-time data
 * handlers from a DataManager and subscribes to their Changed events, and each callback stores a
 * value in a property and raises PropertyChanged for it and for every property derived from it.
 * Temperatures become whole-degree strings, unit-mode bits become separate program flags, and
 * component bitmasks switch icons and sensor panels on or off. The Process methods recompute
 * combined flags, such as filter, CO2 and T5 visibility, whenever any of their inputs changes.
 * GetDependencies returns the parameter names the view model relies on.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
	using System;
	using System.Collections.Generic;
	using Valbetra.Uvc.Configurator.Models;
	using Valbetra.Uvc.Configurator.Policy;
	using Valbetra.Uvc.Rtdb;

	public class DiagramViewModel : CitizenViewModel, IDiagramViewModel
	{
		#region Constants and Fields
		/// <summary>
		/// Custom numeric format that rounds to a whole number and appends a degree sign, so 21.6
		/// becomes "22°".
		/// </summary>
		private const string DegreeFormat = "0°";

		private uint fanValue;

		private bool hrcIsEnabled;

		private bool isAfterCooler;

		private bool isAfterHeater;

		private bool isAuto;

		private bool isAway;

		private bool isHeatRecovery;

		private bool isManual;

		private bool isNight;

		private bool isPreCooler;

		private bool isPreHeater;

		private bool isWeek;

		// ReSharper disable InconsistentNaming
		private bool t5Is88;

		private MonitoringAlarms alarms;

		private string termo1;

		private string termo2;

		private string termo3;

		private string termo4;

		private string termo5;

		private bool isSummerMode;

		#endregion

		#region Constructors and Destructors

		public DiagramViewModel() : base(CitizenId.TabMain)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Уличный воздух, Температура
		/// </summary>
		public string Termo1
		{
			get
			{
				return this.termo1;
			}

			// Each setter stores the text and raises PropertyChanged; values arrive only from the
			// handler callbacks wired in AttachToHandlers.
			private set
			{
				this.termo1 = value;
				this.RaisePropertyChanged("Termo1");
			}
		}

		/// <summary>
		/// Температура после нагревателя
		/// </summary>
		public string Termo2
		{
			get
			{
				return this.termo2;
			}
			private set
			{
				this.termo2 = value;
				this.RaisePropertyChanged("Termo2");
			}
		}

		/// <summary>
		/// Температура приточный воздух
		/// </summary>
		public string Termo3
		{
			get
			{
				return this.termo3;
			}
			private set
			{
				this.termo3 = value;
				this.RaisePropertyChanged("Termo3");
			}
		}

		/// <summary>
		/// Температура удаляемый воздух
		/// </summary>
		public string Termo4
		{
			get
			{
				return this.termo4;
			}
			private set
			{
				this.termo4 = value;
				this.RaisePropertyChanged("Termo4");
			}
		}

		/// <summary>
		/// Температура вытяжной воздух
		/// </summary>
		public string Termo5
		{
			get
			{
				return this.termo5;
			}
			private set
			{
				this.termo5 = value;
				this.RaisePropertyChanged("Termo5");
			}
		}

		/// <summary>
		/// Режим рекуперации/обхода
		/// <para>Иконка</para>
		/// </summary>
		public bool IsHeatRecovery
		{
			get
			{
				// Reads false in summer mode regardless of the stored flag, so any change to
				// either input must also be announced for this property and for IsBypass.
				return !this.isSummerMode && this.isHeatRecovery;
			}
			private set
			{
				this.isHeatRecovery = value;
				this.RaisePropertyChanged("IsHeatRecovery");
				// IsBypass is derived from the same field, so its change is announced too.
				this.RaisePropertyChanged("IsBypass");
			}
		}

		/// <summary>
		/// Летний имитатор
		/// </summary>
		public bool IsSummerMode
		{
			get
			{
				return this.isSummerMode;
			}
			private set
			{
				this.isSummerMode = value;
				this.RaisePropertyChanged("IsSummerMode");
				// Summer mode feeds the IsHeatRecovery and IsBypass getters, so both names are
				// raised along with this one.
				this.RaisePropertyChanged("IsHeatRecovery");
				this.RaisePropertyChanged("IsBypass");
			}
		}

		/// <summary>
		/// Режим обхода/рекуперации
		/// <para>Иконка</para>
		/// </summary>
		public bool IsBypass
		{
			get
			{
				// True only when neither summer mode nor heat recovery is set; summer off and
				// recovery off gives true, while summer on makes both this and IsHeatRecovery
				// false.
				return !(this.isSummerMode || this.isHeatRecovery);
			}
		}

		/// <summary>
		/// Re-run from the CO2 value, board-components and HAC-components callbacks, because the
		/// result combines the value handler with two enable flags set elsewhere; CO2 counts as
		/// available when either the CO2 or the VOC sensor is enabled.
		/// </summary>
		private void ProcessCo2()
		{
			this.CO2Value = this.co2SensHandler.Value;
			this.IsCO2Available = this.IsCo2SensEnabled || this.IsVocSensEnabled;
			// The auto-properties set here and in the components callback raise nothing
			// themselves, so their changes are announced in this method.
			this.RaisePropertyChanged("IsCO2Available");
			this.RaisePropertyChanged("IsVocSensEnabled");
			this.RaisePropertyChanged("CO2Value");
			this.RaisePropertyChanged("Co2Source");
		}

		/// <summary>
		/// Включен ли на контроллере VOC датчик
		/// </summary>
		public bool IsVocSensEnabled { get; private set; }

		/// <summary>
		/// Включен ли на контроллере Co2 датчик
		/// </summary>
		public bool IsCo2SensEnabled { get; private set; }

		public bool IsCO2Available { get; private set; }

		public bool IsCo2 { get; private set; }

		/// <summary>
		/// Уровень СО2 (для HAC2) или эквивалент СО2 в воздухе 0..2000 ppm (для HRC2)
		/// </summary>
		public uint CO2Value { get; private set; }

		/// <summary>
		/// Re-run on the RH value and on board-component changes, because IsRhSensEnabled is set in
		/// the components callback but announced only here.
		/// </summary>
		private void ProcessRh()
		{
			this.RHValue = this.rhSensHandler.Value;
			this.RaisePropertyChanged("RHValue");
			this.RaisePropertyChanged("IsRhSensEnabled");
		}

		/// <summary>
		/// Относительная влажность воздуха, 0...1.00
		/// </summary>
		public uint RHValue { get; private set; }

		public bool IsRhSensEnabled { get; private set; }

		/// <summary>
		/// Computed and announced by ProcessT5.
		/// </summary>
		public bool IsT5Visible { get; private set; }

		/// <summary>
		/// Состояние режима блока "автоматический"
		/// <para>Иконка</para>
		/// </summary>
		public bool IsProgramAuto
		{
			get
			{
				return this.isAuto;
			}
			// These program setters raise even when the value is unchanged; UnitModeHandle sets
			// all five on every mode update.
			private set
			{
				this.isAuto = value;
				this.RaisePropertyChanged("IsProgramAuto");
			}
		}

		/// <summary>
		/// Состояние режима блока "ручной"
		/// <para>Иконка</para>
		/// </summary>
		public bool IsProgramManual
		{
			get
			{
				return this.isManual;
			}
			private set
			{
				this.isManual = value;
				this.RaisePropertyChanged("IsProgramManual");
			}
		}

		/// <summary>
		/// Состояние режима блока "недельная программа"
		/// <para>Иконка</para>
		/// </summary>
		public bool IsProgramWeek
		{
			get
			{
				return this.isWeek;
			}
			private set
			{
				this.isWeek = value;
				this.RaisePropertyChanged("IsProgramWeek");
			}
		}

		/// <summary>
		/// Состояние режима блока "уезжаю"
		/// <para>Иконка</para>
		/// </summary>
		public bool IsProgramAway
		{
			get
			{
				return this.isAway;
			}
			private set
			{
				this.isAway = value;
				this.RaisePropertyChanged("IsProgramAway");
			}
		}

		/// <summary>
		/// Состояние режима блока "заморозка"
		/// <para>Иконка</para>
		/// </summary>
		public bool IsProgramNight
		{
			get
			{
				return this.isNight;
			}
			private set
			{
				this.isNight = value;
				this.RaisePropertyChanged("IsProgramNight");
			}
		}
		#region Filter

		public bool IsFilterClog { get; private set; }

		public bool IsFilterShown { get; private set; }

		/// <summary>
		/// Re-run by the filter time, remaining time, board-components and weekly-servo callbacks,
		/// since the filter panel combines all of them. The panel is shown when Servoflow is
		/// missing from the board components or the weekly servo report was 1.
		/// </summary>
		private void ProcessFilter()
		{
			// Reads both filter handlers directly, so it depends on AttachToHandlers having stored
			// them before any callback that calls this method can fire.
			this.FilterValue = (uint)this.filterTime.Value;
			this.RemainingFilterTime = (int)this.filterRemainingTime.Value;
			this.IsFilterClog = this.filterTime.IsFilterClog;
			this.IsFilterShown = this.IsServoflowComponentDisabled || this.lastWeekServoIsBad;

			this.RaisePropertyChanged("FilterValue");
			this.RaisePropertyChanged("IsFilterClog");
			this.RaisePropertyChanged("RemainingFilterTime");
			this.RaisePropertyChanged("IsServoflowComponentDisabled");
			this.RaisePropertyChanged("IsFilterShown");
		}

		/// <summary>
		/// Отключен ли на контроллере Servoflow
		/// </summary>
		public bool IsServoflowComponentDisabled { get; private set; }

		public uint FilterValue { get; private set; }

		public int RemainingFilterTime { get; private set; }

		#endregion

		/// <summary>
		/// Состояние режима блока "Предварительный напрев включен(ClassC)"
		/// <para>Иконка</para>
		/// </summary>
		public bool IsPreHeater
		{
			get
			{
				return this.isPreHeater;
			}
			private set
			{
				this.isPreHeater = value;
				this.RaisePropertyChanged("IsPreHeater");
			}
		}

		/// <summary>
		/// Состояние режима блока "Предварительное охлаждение включено(Class C)"
		/// <para>Иконка</para>
		/// </summary>
		public bool IsPreCooler
		{
			get
			{
				return this.isPreCooler;
			}
			private set
			{
				this.isPreCooler = value;
				this.RaisePropertyChanged("IsPreCooler");
			}
		}

		/// <summary>
		/// Состояние режима блока "Донагрев включен последующий(ClassC)"
		/// <para>Иконка</para>
		/// </summary>
		public bool IsAfterHeater
		{
			get
			{
				return this.isAfterHeater;
			}
			private set
			{
				this.isAfterHeater = value;
				this.RaisePropertyChanged("IsAfterHeater");
			}
		}

		/// <summary>
		/// Состояние режима блока "Охлаждение включено послеующее(Class C)"
		/// <para>Иконка</para>
		/// </summary>
		public bool IsAfterCooler
		{
			get
			{
				return this.isAfterCooler;
			}
			private set
			{
				this.isAfterCooler = value;
				this.RaisePropertyChanged("IsAfterCooler");
			}
		}

		
		public MonitoringAlarms Alarms
		{
			get { return this.alarms; }
			private set
			{
				this.alarms = value;
				this.RaisePropertyChanged("Alarms");
			}
		}

		/// <summary>
		/// Скорость вентилятора
		/// </summary>
		public uint FanValue
		{
			get
			{
				return this.fanValue;
			}
			private set
			{
				// Also raises the four fan-visibility property names so bindings on them re-read
				// after a speed change.
				this.fanValue = value;
				this.RaisePropertyChanged("FanValue");
				this.RaisePropertyChanged("IsFan1Visible");
				this.RaisePropertyChanged("IsFan2Visible");
				this.RaisePropertyChanged("IsFan3Visible");
				this.RaisePropertyChanged("IsFan4Visible");
			}
		}
		#endregion

		#region Fields

		/// <summary>
		/// Entries follow the order of the first seventeen handlers passed in SetDepending; the
		/// monitoring-alarm, weekly-servo and CO2/VOC handlers have no entry in this list.
		/// </summary>
		private readonly ParameterNames[] depends = new[] {
																		Rtdb.ParameterNames.Termo1,
																		Rtdb.ParameterNames.Termo2,
																		Rtdb.ParameterNames.Termo3,
																		Rtdb.ParameterNames.Termo4,
																		Rtdb.ParameterNames.Termo5,
																		Rtdb.ParameterNames.IsHeatRecovery,
																		Rtdb.ParameterNames.CO2Value,
																		Rtdb.ParameterNames.RHValue,
																		Rtdb.ParameterNames.RamIdxUnitMode,
																		Rtdb.ParameterNames.RamIdxServoflowPollutionLevel,
																		ParameterNames.FilterRemainingTime,
																		Rtdb.ParameterNames.FanSpeed,
																		Rtdb.ParameterNames.Components,
																		Rtdb.ParameterNames.ActiveComponents,
			                                                            Rtdb.ParameterNames.Hac1Components,
			                                                            Rtdb.ParameterNames.SystemID,
			                                                            Rtdb.ParameterNames.CurrentBLState
		                                                            };

		private UIntRtdbDataHandler co2SensHandler;
		private UIntRtdbDataHandler rhSensHandler;
		private FilterRtdbDataHandler filterTime;
		private UIntRtdbDataHandler filterRemainingTime;

		/// <summary>
		/// Latest weekly servo report, combined with the Servoflow flag in ProcessFilter.
		/// </summary>
		private bool lastWeekServoIsBad = false;

		#endregion


		#region Public Methods

		/// <summary>
		/// Until this runs, every property keeps its default (null text, false, zero). Each call
		/// adds another set of subscriptions, so calling it twice would run every callback twice
		/// per change.
		/// </summary>
		public void SetDepending(DataManager dataManager)
		{
			this.AttachToHandlers(dataManager.T1, dataManager.T2, dataManager.T3, dataManager.T4, dataManager.T5, 
				dataManager.IsHeatRecovery, dataManager.CO2Value, dataManager.RHValue, dataManager.RamIdxUnitMode,
				dataManager.FilterValue, dataManager.FilterRemainingTime, dataManager.FanSpeed,
				dataManager.Components, dataManager.ActiveComponents, dataManager.Hac1Components, 
				dataManager.SystemID, dataManager.CurrentBLState, 
				dataManager.MonitoringAlarms, dataManager.WeeklyServoIsBad, dataManager.Co2Voc);
		}

		public IEnumerable<ParameterNames> GetDependencies()
		{
			// Returns the field array itself rather than a copy.
			return this.depends;
		}
		#endregion
		#region Handlers

		/// <summary>
		/// Treats UnitModes as bit flags: each program flag is true when all of its bits are
		/// present, so a value equal to Auto | Night sets both IsProgramAuto and IsProgramNight.
		/// </summary>
		private void UnitModeHandle(UnitModes unitModeValue)
		{
			this.IsProgramAuto = (unitModeValue & UnitModes.Auto) == UnitModes.Auto;
			this.IsProgramAway = (unitModeValue & UnitModes.Away) == UnitModes.Away;
			this.IsProgramManual = (unitModeValue & UnitModes.Manual) == UnitModes.Manual;
			this.IsProgramNight = (unitModeValue & UnitModes.Night) == UnitModes.Night;
			this.IsProgramWeek = (unitModeValue & UnitModes.WeekProgram) == UnitModes.WeekProgram;
		}

		/// <summary>
		/// T5 is shown only when the system id reports HRC2 and the T5 reading is not 88; with HRC2
		/// present, 21.5 gives visible and 88.0 hides it. Both the T5 and system-id callbacks call
		/// this, so the later of the two decides.
		/// </summary>
		private void ProcessT5()
		{
			this.IsT5Visible = this.hrcIsEnabled && !this.t5Is88;
			this.RaisePropertyChanged("IsT5Visible");
		}    
		#endregion

		/// <summary>
		/// The lambdas capture the handler parameters and read Value when the event fires, so each
		/// callback uses the handler's current reading.
		/// </summary>
		private void AttachToHandlers(FloatRtdbDataHandler t1, FloatRtdbDataHandler t2, FloatRtdbDataHandler t3, FloatRtdbDataHandler t4, FloatRtdbDataHandler t5,
			BoolRtdbDataHandler isHeatRecoveryRtdbDataHandler, UIntRtdbDataHandler co2, UIntRtdbDataHandler rh, 
			UIntRtdbDataHandler unitMode, FilterRtdbDataHandler filter, UIntRtdbDataHandler filterRemTime, UIntRtdbDataHandler fanSpeed, 
			SystemComponentsRtdbDataHandler cmpnts, ActiveComponentsRtdbDataHandler activeComponents, ActiveComponentsRtdbDataHandler hacComponents, 
			SystemIdRtdbDataHandler sysId, BusinessLogicStateRtdbDataHandler blState,
			MonitoringAlarmRtdbDataHandler monitAlarms, UIntRtdbDataHandler weeklyServoIsBad, Co2VocRtdbDataHandler co2Voc)
		{
			// The float reading is rounded by DegreeFormat, so 19.4 is shown as "19°".
			t1.Changed += () => this.Termo1 = t1.Value.ToString(DegreeFormat);

			t2.Changed += () => this.Termo2 = t2.Value.ToString(DegreeFormat);

			t3.Changed += () => this.Termo3 = t3.Value.ToString(DegreeFormat);

			t4.Changed += () => this.Termo4 = t4.Value.ToString(DegreeFormat);

			t5.Changed += () =>
			{
				this.Termo5 = t5.Value.ToString(DegreeFormat);
				// Compared with a 0.001 tolerance instead of equality because the reading is a
				// float; 88.0004 still counts as 88.
				this.t5Is88 = Math.Abs(t5.Value - 88f) < 0.001;
				this.ProcessT5();
			};

			isHeatRecoveryRtdbDataHandler.Changed += () => this.IsHeatRecovery = isHeatRecoveryRtdbDataHandler.Value;
			// The raw unsigned value is cast straight to the UnitModes flag enum.
			unitMode.Changed += () => this.UnitModeHandle((UnitModes)unitMode.Value);
			// Filter and sensor handlers are kept in fields because ProcessFilter, ProcessCo2 and
			// ProcessRh read them later, when other handlers fire.
			this.filterTime = filter;
			this.filterTime.Changed += this.ProcessFilter;
			this.filterRemainingTime = filterRemTime;
			this.filterRemainingTime.Changed += this.ProcessFilter;
			fanSpeed.Changed += () => this.FanValue = fanSpeed.Value;
			this.co2SensHandler = co2;
			this.co2SensHandler.Changed += this.ProcessCo2;
			this.rhSensHandler = rh;
			this.rhSensHandler.Changed += this.ProcessRh;
			// Board components feed the enable flags read by all three Process methods, so each is
			// re-run after the flags are set.
			cmpnts.Changed += () =>
			{
				this.IsVocSensEnabled = cmpnts.CheckComponent(BoardComponents.VocSens);
				this.IsRhSensEnabled = cmpnts.CheckComponent(BoardComponents.RhSens);
				// Stored inverted: true means the Servoflow bit is absent from the component mask.
				this.IsServoflowComponentDisabled = !cmpnts.CheckComponent(BoardComponents.Servoflow);
				this.ProcessFilter();
				this.ProcessRh();
				this.ProcessCo2();
			};
			sysId.Changed += () =>
			{
				this.hrcIsEnabled = sysId.CheckComponent(BoardComponents.Hrc2);
				this.ProcessT5();
			};
			// Each pre/after heater and cooler icon follows its own bit in the active-components
			// mask.
			activeComponents.Changed += () =>
			{
				this.IsAfterCooler = activeComponents.CheckComponent(Components.AfterCooler);
				this.IsAfterHeater = activeComponents.CheckComponent(Components.AfterHeater);
				this.IsPreHeater = activeComponents.CheckComponent(Components.PreHeater);
				this.IsPreCooler = activeComponents.CheckComponent(Components.PreCooler);
			};
			// Only the CO2 sensor bit of the HAC components is used here.
			hacComponents.Changed += () =>
			{
				this.IsCo2SensEnabled = hacComponents.CheckComponent(Components.CO2Sensor);
				this.ProcessCo2();
			};
			// Only the Summer state turns summer mode on; any other state clears it and lets
			// IsHeatRecovery show the stored flag again.
			blState.Changed += () => this.IsSummerMode = blState.Value == BoardBusinessLogicStates.Summer;
			monitAlarms.Changed += () => this.Alarms = monitAlarms.Alarms;
			weeklyServoIsBad.Changed += () =>
			{
				// Any value other than 1, such as 0 or 2, counts as not bad.
				this.lastWeekServoIsBad = weeklyServoIsBad.Value == 1;
				this.ProcessFilter();
			};
			co2Voc.Changed += () =>
			{
				// IsCo2 is an auto-property, so its change is raised here by hand.
				this.IsCo2 = co2Voc.IsCo2;
				this.RaisePropertyChanged("IsCo2");
			};
		}
	}


	/// <summary>
	/// Axis label converter whose only difference from its base is the label array returned by
	/// GetLabels.
	/// </summary>
	public class ErrorAxisValueToLabelConverter : AxisValueToLabelConverter
	{
		protected override AxisLabels[] GetLabels()
		{
			return AxisDefine.ErrorAxis;
		}
	}
}
