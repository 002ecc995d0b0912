/*
 * Edits house settings: housing kind, isolation, fireplace presence and ten fan-step settings,
 * five for each of the Welmetix and Zalbelix families. Choices and fan steps drive each other. A
 * housing pick toggles whether step 0 is enabled, and an isolation pick rewrites step 1. Changes
 * to step 0 or step 1 reselect housing or isolation through SetSelectedWithoutNotify. SetDepending
 * feeds device values into the steps, GetRtdbData collects the values for writing, and
 * BoardSystemHandle decides which family is visible and listed in Fans.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Rtdb;


namespace Valbetra.Uvc.Configurator.ViewModels
{

	public class HouseSettingsViewModel : SettingPartViewModel, IRtdbDependent, IRtdbUpdates
	{

		#region Fields

		/// <summary>
		/// The ten step view models are created once in the constructor. Fans holds only the family
		/// that BoardSystemHandle selected.
		/// </summary>
		private readonly FanStepViewModel FANStep0SettingZalbelix;
		private readonly FanStepViewModel FANStep0SettingWelmetix;
		private readonly FanStepViewModel FANStep1SettingZalbelix;
		private readonly FanStepViewModel FANStep1SettingWelmetix;
		private readonly FanStepViewModel FANStep2SettingZalbelix;
		private readonly FanStepViewModel FANStep2SettingWelmetix;
		private readonly FanStepViewModel FANStep3SettingZalbelix;
		private readonly FanStepViewModel FANStep3SettingWelmetix;
		private readonly FanStepViewModel FANStep4SettingZalbelix;
		private readonly FanStepViewModel FANStep4SettingWelmetix;
		private readonly HousingViewModelManager housing;
		private readonly FireplaceViewModelManager fireplace;
		private readonly IsolationViewModelManager isolation;
		private readonly ObservableCollection<FanStepViewModel> fans;

		#endregion

		#region Events

		/// <summary>
		/// Raised at the end of HousingChanged, after the step 0 fields have been enabled or
		/// disabled.
		/// </summary>
		public event Action<HousingKind> HousingKindChanged;

		public void OnHousingChanged( HousingKind newValue )
		{
			Action<HousingKind> handler = HousingKindChanged;
			if ( handler != null )
			{
				handler( newValue );
			}
		}

		public override void OnReset()
		{
			base.OnReset();
			Housing.SetSelected( HousingKind.NonSocial );
			Isolation.SetSelected( IsolationOfHouseKind.Poor );
			Fireplace.SetSelected( FireplaceInHouse.NotPresent );
		}

		#endregion

		#region Constructors

		public HouseSettingsViewModel()
			: base( CitizenId.SettingHouse, ResetSettingsAvailable.Allowed )
		{

			housing = new HousingViewModelManager();
			isolation = new IsolationViewModelManager();
			fireplace = new FireplaceViewModelManager();

			isolation.Changed += IsolationChanged;
			housing.Changed += HousingChanged;

			fans = new ObservableCollection<FanStepViewModel>();

			// Only step 0 of each family is editable. Steps 1 to 4 are read-only from the start.
			FANStep0SettingWelmetix = new FanStepViewModel( ParameterNames.FAN_STEP0_SETTING_WELMETIX, Resources.Settings_System_FanStep0Caption ) { IsEditable = true };
			FANStep1SettingWelmetix = new FanStepViewModel( ParameterNames.FAN_STEP1_SETTING_WELMETIX, Resources.Settings_System_FanStep1Caption ) { IsEditable = false };
			FANStep2SettingWelmetix = new FanStepViewModel( ParameterNames.FAN_STEP2_SETTING_WELMETIX, Resources.Settings_System_FanStep2Caption ) { IsEditable = false };
			FANStep3SettingWelmetix = new FanStepViewModel( ParameterNames.FAN_STEP3_SETTING_WELMETIX, Resources.Settings_System_FanStep3Caption ) { IsEditable = false };
			FANStep4SettingWelmetix = new FanStepViewModel( ParameterNames.FAN_STEP4_SETTING_WELMETIX, Resources.Settings_System_FanStep4Caption ) { IsEditable = false };

			FANStep0SettingZalbelix = new FanStepViewModel( ParameterNames.FAN_STEP0_SETTING_ZALBELIX, Resources.Settings_System_FanStep0Caption ) { IsEditable = true };
			FANStep1SettingZalbelix = new FanStepViewModel( ParameterNames.FAN_STEP1_SETTING_ZALBELIX, Resources.Settings_System_FanStep1Caption ) { IsEditable = false };
			FANStep2SettingZalbelix = new FanStepViewModel( ParameterNames.FAN_STEP2_SETTING_ZALBELIX, Resources.Settings_System_FanStep2Caption ) { IsEditable = false };
			FANStep3SettingZalbelix = new FanStepViewModel( ParameterNames.FAN_STEP3_SETTING_ZALBELIX, Resources.Settings_System_FanStep3Caption ) { IsEditable = false };
			FANStep4SettingZalbelix = new FanStepViewModel( ParameterNames.FAN_STEP4_SETTING_ZALBELIX, Resources.Settings_System_FanStep4Caption ) { IsEditable = false };

			// For both families, step 0 feeds the housing sync and step 1 feeds the isolation
			// sync. Steps 2 to 4 have no sync handler.
			FANStep0SettingZalbelix.Changed += ForHousingSync;
			FANStep0SettingWelmetix.Changed += ForHousingSync;
			FANStep1SettingZalbelix.Changed += ForIsolationSync;
			FANStep1SettingWelmetix.Changed += ForIsolationSync;


			// The private auto setter raises no PropertyChanged here.
			IsSocial = false;
		}

		/// <summary>
		/// Decodes step 1's duty cycle into an isolation kind: 34 is Poor and 26 is Good. Any other
		/// value, such as 30, keeps the -1 no-match marker and disables the selector. With nothing
		/// selected, a -1 result is not applied. With a selection, any differing result, -1
		/// included, is set. Hidden steps are ignored, so only the visible family's step drives the
		/// selector.
		/// </summary>
		private void ForIsolationSync( FanStepViewModel obj )
		{
			if ( !obj.IsVisible ) return;
			var iso = (IsolationOfHouseKind)( -1 );
			if ( obj.DutyCycle == 34 ) iso = IsolationOfHouseKind.Poor;
			if ( obj.DutyCycle == 26 ) iso = IsolationOfHouseKind.Good;
			
			var currentSelectedItem = Isolation.Selected;
			if ( currentSelectedItem == null )
			{
				if ( iso != (IsolationOfHouseKind)( -1 ) )
				{
					Isolation.SetSelectedWithoutNotify( iso );
				}
			}
			else
			{
				if ( currentSelectedItem.Value != iso )
				{
					Isolation.SetSelectedWithoutNotify( iso );
				}
			}

			Isolation.IsEnabled = iso != (IsolationOfHouseKind)( -1 );
		}

		/// <summary>
		/// Reads housing from step 0's IsEnabled: enabled means NonSocial and disabled means
		/// Social. This mirrors HousingChanged, which disables step 0 for Social. The value is
		/// applied when nothing is selected, or when it differs from the current selection.
		/// </summary>
		private void ForHousingSync( FanStepViewModel obj )
		{
			if ( !obj.IsVisible ) return;
			var value = obj.IsEnabled ? HousingKind.NonSocial : HousingKind.Social;
			var currentSelectedItem = Housing.Selected;
			if ( currentSelectedItem == null )
			{
				Housing.SetSelectedWithoutNotify( value );
			}
			else
			{
				if ( currentSelectedItem.Value != value )
				{
					Housing.SetSelectedWithoutNotify( value );
				}
			}
		}

		private void HousingChanged( HousingItemViewModel obj )
		{
			var isSocial = obj.Value == HousingKind.Social;
			IsSocial = isSocial;
			// IsSocial's setter raises no notification, so bindings only see the new value through
			// this explicit call.
			RaisePropertyChanged( "IsSocial" );
			FANStep0SettingZalbelix.IsEnabled = !isSocial;
			FANStep0SettingWelmetix.IsEnabled = !isSocial;
			OnHousingChanged( obj.Value );
		}

		private void IsolationChanged( IsolationItemViewModel obj )
		{
			// Poor gives 34 and every other kind gives 26. These are the same two values that
			// ForIsolationSync decodes back.
			var dc = obj.Value == IsolationOfHouseKind.Poor ? (byte)34 : (byte)26;
			FANStep1SettingZalbelix.IsEnabled = FANStep1SettingWelmetix.IsEnabled = true;
			FANStep1SettingZalbelix.AutoSetback = FANStep1SettingWelmetix.AutoSetback = 0;
			FANStep1SettingZalbelix.SpeedRatio = FANStep1SettingWelmetix.SpeedRatio = 70;
			// Duty cycle is set last; each assignment may raise Changed, which reaches
			// ForIsolationSync, and by then the other fields are in place.
			FANStep1SettingZalbelix.DutyCycle = FANStep1SettingWelmetix.DutyCycle = dc;
		}
		#endregion
		#region Properties

		/// <summary>
		/// The live collection is empty until BoardSystemHandle fills it.
		/// </summary>
		public IEnumerable<FanStepViewModel> Fans { get { return fans; } }
		public HousingViewModelManager Housing { get { return housing; } }

		public bool IsSocial { get; private set; }

		public IsolationViewModelManager Isolation { get { return isolation; } }

		public FireplaceViewModelManager Fireplace { get { return fireplace; } }

		#endregion

		#region IRtdbDependent Members

		/// <summary>
		/// Each device handler's Changed event pushes its current value into the matching step view
		/// model through UpdateValue. The fireplace value is cast straight to FireplaceInHouse and
		/// selected with SetSelected.
		/// </summary>
		public void SetDepending( DataManager dataManager )
		{
			dataManager.FireplacePresent.Changed += () => Fireplace.SetSelected( (FireplaceInHouse)dataManager.FireplacePresent.Value );

			var fanStep0SettingWelmetix = dataManager.FANStep0SettingWelmetix;
			var fanStep1SettingWelmetix = dataManager.FANStep1SettingWelmetix;
			var fanStep2SettingWelmetix = dataManager.FANStep2SettingWelmetix;
			var fanStep3SettingWelmetix = dataManager.FANStep3SettingWelmetix;
			var fanStep4SettingWelmetix = dataManager.FANStep4SettingWelmetix;
			var fanStep0SettingZalbelix = dataManager.FANStep0SettingZalbelix;
			var fanStep1SettingZalbelix = dataManager.FANStep1SettingZalbelix;
			var fanStep2SettingZalbelix = dataManager.FANStep2SettingZalbelix;
			var fanStep3SettingZalbelix = dataManager.FANStep3SettingZalbelix;
			var fanStep4SettingZalbelix = dataManager.FANStep4SettingZalbelix;


			fanStep0SettingWelmetix.Changed += () => FANStep0SettingWelmetix.UpdateValue( fanStep0SettingWelmetix.Value );

			fanStep1SettingWelmetix.Changed += () => FANStep1SettingWelmetix.UpdateValue( fanStep1SettingWelmetix.Value );

			fanStep2SettingWelmetix.Changed += () => FANStep2SettingWelmetix.UpdateValue( fanStep2SettingWelmetix.Value );

			fanStep3SettingWelmetix.Changed += () => FANStep3SettingWelmetix.UpdateValue( fanStep3SettingWelmetix.Value );

			fanStep4SettingWelmetix.Changed += () => FANStep4SettingWelmetix.UpdateValue( fanStep4SettingWelmetix.Value );

			fanStep0SettingZalbelix.Changed += () => FANStep0SettingZalbelix.UpdateValue( fanStep0SettingZalbelix.Value );

			fanStep1SettingZalbelix.Changed += () => FANStep1SettingZalbelix.UpdateValue( fanStep1SettingZalbelix.Value );

			fanStep2SettingZalbelix.Changed += () => FANStep2SettingZalbelix.UpdateValue( fanStep2SettingZalbelix.Value );

			fanStep3SettingZalbelix.Changed += () => FANStep3SettingZalbelix.UpdateValue( fanStep3SettingZalbelix.Value );

			fanStep4SettingZalbelix.Changed += () => FANStep4SettingZalbelix.UpdateValue( fanStep4SettingZalbelix.Value );

		}

		/// <summary>
		/// Lists the same eleven parameters that GetRtdbData writes, in the same order.
		/// </summary>
		public IEnumerable<ParameterNames> GetDependencies()
		{
			return new[] {
				ParameterNames.FIREPLACE_PRESENT,
				ParameterNames.FAN_STEP0_SETTING_WELMETIX,
				ParameterNames.FAN_STEP1_SETTING_WELMETIX,
				ParameterNames.FAN_STEP2_SETTING_WELMETIX,
				ParameterNames.FAN_STEP3_SETTING_WELMETIX,
				ParameterNames.FAN_STEP4_SETTING_WELMETIX,
				ParameterNames.FAN_STEP0_SETTING_ZALBELIX,
				ParameterNames.FAN_STEP1_SETTING_ZALBELIX,
				ParameterNames.FAN_STEP2_SETTING_ZALBELIX,
				ParameterNames.FAN_STEP3_SETTING_ZALBELIX,
				ParameterNames.FAN_STEP4_SETTING_ZALBELIX
			};
		}

		#endregion

		#region IRtdbUpdates Members

		/// <summary>
		/// Writes both families' steps whether or not they are visible. fireplace.Selected must be
		/// set before this runs, because its Value is read directly.
		/// </summary>
		public IEnumerable<Rtdb.Models.ParameterRawData> GetRtdbData()
		{
			return new[] {
				new Rtdb.Models.ParameterRawData(ParameterNames.FIREPLACE_PRESENT, RtdbDataConverter.ToRaw((uint)fireplace.Selected.Value)),
				new Rtdb.Models.ParameterRawData(ParameterNames.FAN_STEP0_SETTING_WELMETIX, this.FANStep0SettingWelmetix.GetParamData()),
				new Rtdb.Models.ParameterRawData(ParameterNames.FAN_STEP1_SETTING_WELMETIX, this.FANStep1SettingWelmetix.GetParamData()),
				new Rtdb.Models.ParameterRawData(ParameterNames.FAN_STEP2_SETTING_WELMETIX, this.FANStep2SettingWelmetix.GetParamData()),
				new Rtdb.Models.ParameterRawData(ParameterNames.FAN_STEP3_SETTING_WELMETIX, this.FANStep3SettingWelmetix.GetParamData()),
				new Rtdb.Models.ParameterRawData(ParameterNames.FAN_STEP4_SETTING_WELMETIX, this.FANStep4SettingWelmetix.GetParamData()),
				new Rtdb.Models.ParameterRawData(ParameterNames.FAN_STEP0_SETTING_ZALBELIX, this.FANStep0SettingZalbelix.GetParamData()),
				new Rtdb.Models.ParameterRawData(ParameterNames.FAN_STEP1_SETTING_ZALBELIX, this.FANStep1SettingZalbelix.GetParamData()),
				new Rtdb.Models.ParameterRawData(ParameterNames.FAN_STEP2_SETTING_ZALBELIX, this.FANStep2SettingZalbelix.GetParamData()),
				new Rtdb.Models.ParameterRawData(ParameterNames.FAN_STEP3_SETTING_ZALBELIX, this.FANStep3SettingZalbelix.GetParamData()),
				new Rtdb.Models.ParameterRawData(ParameterNames.FAN_STEP4_SETTING_ZALBELIX, this.FANStep4SettingZalbelix.GetParamData())
			};
		}

		#endregion

		/// <summary>
		/// The four AP/AD boards show only Welmetix steps and the four VALBETRA boards show only
		/// Zalbelix steps. Any other board shows both families and lists all ten steps. Example:
		/// VALBETRA310 leaves Fans with the five Zalbelix steps.
		/// </summary>
		public void BoardSystemHandle( BoardSystems bs )
		{
			bool isWelmetix, isZalbelix;
			switch ( bs )
			{
				case BoardSystems.AP190:
				case BoardSystems.AP310:
				case BoardSystems.AP460:
				case BoardSystems.AD160:
					isWelmetix = true;
					isZalbelix = false;
					break;
				case BoardSystems.VALBETRA190:
				case BoardSystems.VALBETRA310:
				case BoardSystems.VALBETRA460:
				case BoardSystems.VALBETRA160:
					isWelmetix = false;
					isZalbelix = true;
					break;
				default:
					isWelmetix = true;
					isZalbelix = true;
					break;
			}
			// IsVisible also gates ForHousingSync and ForIsolationSync. Only the shown family's
			// steps 0 and 1 can move the housing and isolation selectors.
			FANStep0SettingWelmetix.IsVisible = isWelmetix;
			FANStep1SettingWelmetix.IsVisible = isWelmetix;
			FANStep2SettingWelmetix.IsVisible = isWelmetix;
			FANStep3SettingWelmetix.IsVisible = isWelmetix;
			FANStep4SettingWelmetix.IsVisible = isWelmetix;
			FANStep0SettingZalbelix.IsVisible = isZalbelix;
			FANStep1SettingZalbelix.IsVisible = isZalbelix;
			FANStep2SettingZalbelix.IsVisible = isZalbelix;
			FANStep3SettingZalbelix.IsVisible = isZalbelix;
			FANStep4SettingZalbelix.IsVisible = isZalbelix;
			// Fans is rebuilt rather than filtered, so the list order is always Welmetix steps 0
			// to 4, then Zalbelix steps 0 to 4.
			fans.Clear();
			if (isWelmetix)
			{
				fans.Add( FANStep0SettingWelmetix );
				fans.Add( FANStep1SettingWelmetix );
				fans.Add( FANStep2SettingWelmetix );
				fans.Add( FANStep3SettingWelmetix );
				fans.Add( FANStep4SettingWelmetix );
			}
			if ( isZalbelix )
			{
				fans.Add( FANStep0SettingZalbelix );
				fans.Add( FANStep1SettingZalbelix );
				fans.Add( FANStep2SettingZalbelix );
				fans.Add( FANStep3SettingZalbelix );
				fans.Add( FANStep4SettingZalbelix );
			}
		}
	}
}
