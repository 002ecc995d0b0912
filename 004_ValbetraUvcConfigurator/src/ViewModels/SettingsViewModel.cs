/*
 * Settings tab view model that lets the installer pick one settings part and then read, write or
 * reset it on the board. Reads and writes are not done here. OnLoad raises LoadWp11Request and
 * LoadRequest with every parameter name. OnSave collects the raw parameter data of the chosen
 * part, raises SaveRequest (or SaveWp11Request for the week program), and then always reloads. The
 * part list mixes plain SettingPartViewModel entries with dedicated view models whose GetRtdbData
 * supplies the data to write, and the shared board info view model is cross-wired with the house
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valbetra.Uvc.Rtdb.Models;
using Valbetra.Uvc.Rtdb;
using GalaSoft.MvvmLight.CommandWpf;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Core;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Unity;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// View model for the settings sections; the installer picks a part, then loads, saves or
    /// resets it, and save/load stay disabled between the LoadStarted and LoadFinished
    /// application events.
    /// </summary>
    public class SettingsViewModel : CitizenViewModel, ISettingsViewModel
    {
        #region Members

        private readonly IBoardInfoViewModel boardInfoViewModel;

        private readonly NetworkSettingsViewModel networkSettingsViewModel;
        private readonly ObservableCollection<SettingPartViewModel> settingParts;
        private SettingPartViewModel currentSettingPart;


        /// <summary>
        /// Save Settings Command
        /// </summary>
        private readonly ICommand saveCmd;

        /// <summary>
        /// Load Settings Command
        /// </summary>
        private readonly ICommand loadCmd;

        private readonly WeekProgramEditorViewModel weekProgramEditorViewModel;
        private readonly AfterheatSettingsViewModel afterheatViewModel;
        private readonly HouseSettingsViewModel houseViewModel;
        private readonly BypassSettingsViewModel bypassViewModel;
        private readonly AutoSetpointSettingsViewModel autoSetpointViewModel;
        private readonly DefrostSettingsViewModel defrostViewModel;

        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsViewModel"/> class.
        /// </summary>
        public SettingsViewModel() : base(CitizenId.TabSettings)
        {
            // The board info is the shared instance, and its editor is the one edited here, so the
            // program edited is the one the board info saves.
            boardInfoViewModel = InstanceManager.Container.Resolve<IBoardInfoViewModel>();
            weekProgramEditorViewModel = boardInfoViewModel.WeekProgramEditorViewModel;
            networkSettingsViewModel = new NetworkSettingsViewModel();
            currentSettingPart = null;

            // Save and Load depend on isCanChange, and Save and Reset depend on
            // currentSettingPart. The load event handlers and the CurrentSettingPart setter
            // re-query the commands whenever either value changes.
            saveCmd = new RelayCommand(OnSave, CanSave);
            loadCmd = new RelayCommand(OnLoad, CanLoad);
            resetCmd = new RelayCommand(OnReset, CanReset);

            afterheatViewModel = new AfterheatSettingsViewModel();
            houseViewModel = new HouseSettingsViewModel();
            bypassViewModel = new BypassSettingsViewModel();
            autoSetpointViewModel = new AutoSetpointSettingsViewModel();
            defrostViewModel = new DefrostSettingsViewModel();
            // Two-way wiring: a housing kind change calls UpdateProgram11BySocial on the board
            // info, and a board type change is passed to BoardSystemHandle on the house settings.
            houseViewModel.HousingKindChanged += boardInfoViewModel.UpdateProgram11BySocial;
            boardInfoViewModel.BoardTypeChanged += houseViewModel.BoardSystemHandle;
            // SettingParts yields the parts in this order. The plain parts get their reset rule
            // here, and among them only WeekProg11 and Filter allow reset. The rule for the
            // dedicated view models is not set in this list.
            settingParts = new ObservableCollection<SettingPartViewModel>
                {
                    new SettingPartViewModel(CitizenId.SettingWeekProg11, ResetSettingsAvailable.Allowed),
                    new SettingPartViewModel(CitizenId.SettingFilter, ResetSettingsAvailable.Allowed),
                    new SettingPartViewModel(CitizenId.SettingDateTime, ResetSettingsAvailable.Prohibited),
                    afterheatViewModel,
                    networkSettingsViewModel,
                    new SettingPartViewModel(CitizenId.SettingUnitType, ResetSettingsAvailable.Prohibited),
                    new SettingPartViewModel(CitizenId.SettingUnitSettings, ResetSettingsAvailable.Prohibited),
                    houseViewModel,
                    bypassViewModel,
                    autoSetpointViewModel,
                    new SettingPartViewModel(CitizenId.SettingExternalOverride, ResetSettingsAvailable.Prohibited),
                    new SettingPartViewModel(CitizenId.SettingFanSteps, ResetSettingsAvailable.Prohibited),
                    defrostViewModel,
                    new SettingPartViewModel(CitizenId.SettingPreheat, ResetSettingsAvailable.Prohibited)
                };

            // Only load start and finish are tracked here; unlike the log tabs, there is no
            // progress object.
            var loadStartedEvent = new InformedObject(ApplicationEventTypes.LoadStarted);
            loadStartedEvent.Informed += OnLoadStarted;
            var loadFinishedEvent = new InformedObject(ApplicationEventTypes.LoadFinished);
            loadFinishedEvent.Informed += OnLoadFinished;

            informedObjects = new InformedObject[]
                    {   loadStartedEvent,
                        loadFinishedEvent
                    };
            // Save and load start disabled until the first load finishes.
            isCanChange = false;
        }

        #region Commands

        /// <summary>
        /// Reset is offered only when a part is selected and its ResetAvailable is Allowed. For
        /// example, SettingDateTime is Prohibited, so Reset stays disabled while it is selected.
        /// </summary>
        private bool CanReset()
        {
            if (currentSettingPart == null) return false;
            return (currentSettingPart.ResetAvailable == ResetSettingsAvailable.Allowed);

        }
        private void OnReset()
        {
            if (currentSettingPart == null) return;
            // The part resets itself first. Filter data is saved from the board info and the week
            // program from the board info's editor, so both parts also reset there.
            currentSettingPart.OnReset();
            if (currentSettingPart.Id == CitizenId.SettingFilter)
            {
                boardInfoViewModel.OnResetSettings();
            }
            if (currentSettingPart.Id == CitizenId.SettingWeekProg11)
            {
                boardInfoViewModel.WeekProgramEditorViewModel.ResetWeekProgram();
            }

        }
        /// <summary>
        /// Call when Load command.
        /// </summary>
        private void OnLoadWp11()
        {
            // Without a subscriber the week program is not loaded, but the rest of OnLoad still
            // runs.
            if (LoadWp11Request != null)
            {
                this.LoadWp11Request();
            }
        }

        /// <summary>
        /// Call when Save command.
        /// </summary>
        private void OnSaveWp11()
        {
            if (SaveWp11Request != null)
            {
                this.SaveWp11Request();
            }
        }

        /// <summary>
        /// Disables save and load while loading, and asks WPF to re-query CanExecute so bound
        /// buttons update at once instead of on the next input event.
        /// </summary>
        private void OnLoadStarted(object sender, InformedEventArgs args)
        {
            isCanChange = false;
            // Check CanUpdated in WeekProgramUcView
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Enables save and load again and forces the same CanExecute re-query.
        /// </summary>
        private void OnLoadFinished(object sender, InformedEventArgs args)
        {
            isCanChange = true;
            // Check CanUpdated in WeekProgramUcView
            CommandManager.InvalidateRequerySuggested();
        }

        private bool CanLoad()
        {
            return isCanChange;
        }

        /// <summary>
        /// Определяет возможно ли сохранение данных. 
        /// В момент когда идет загрузка данных запись отключается.
        /// </summary>
        /// <returns></returns>
        private bool CanSave()
        {
            return isCanChange && currentSettingPart != null;
        }

        /// <summary>
        /// Call when Load command.
        /// </summary>
        private void OnLoad()
        {
            // The week program request goes out first, then the board's system type is reset, then
            // every parameter is requested, whichever part is selected.
            OnLoadWp11();
            boardInfoViewModel.ResetSystemType();

            // Enum.GetValues returns an Array whose runtime type is ParameterNames[], so the cast
            // succeeds.
            RaiseLoadRequest((ParameterNames[])Enum.GetValues(typeof(ParameterNames)));
        }

        /// <summary>
        /// Call when Save command.
        /// </summary>
        private void OnSave()
        {
            // Null means nothing to write. Parts that map to no data leave it null: DateTime,
            // ExternalOverride, Preheat, TcpIp with DHCP on, and WeekProg11, which uses its own
            // event.
            IEnumerable<ParameterRawData> prmRawData = null;
            // This needs a selected part, which CanSave enforces for the command.
            switch (currentSettingPart.Id)
            {
                case CitizenId.SettingWeekProg11:
                        OnSaveWp11();
                    break;

                case CitizenId.SettingFilter:
                        // Filter writes only the FilterCleaning entries from the board info data.
                        prmRawData = BoardInfoViewModel.GetRtdbData().Where(p => p.Name == ParameterNames.FilterCleaning);
                    break;

                case CitizenId.SettingDateTime:
                    break;

                case CitizenId.SettingAfterheat:
                        prmRawData = Afterheat.GetRtdbData();
                    break;

                // With DHCP on, the static network values are not written at all.
                case CitizenId.SettingTcpIp:
                        if (!NetworkSettingsViewModel.IsDhcp)
                        {
                                prmRawData = NetworkSettingsViewModel.GetRtdbData();
                        }
                    break;

                case CitizenId.SettingUnitType:
                        // Unit type keeps the board info entries named by eleven parameters: the
                        // plain and Ram variants of temperature unit, both flow formats and system
                        // type, plus blocked filter, sensor type and system block.
                        prmRawData = BoardInfoViewModel.GetRtdbData().Where(p =>
                            (p.Name == ParameterNames.TempUnitType) ||
                            (p.Name == ParameterNames.FlowSensingFormat) ||
                            (p.Name == ParameterNames.FlowSettingFormat) ||
                            (p.Name == ParameterNames.BlockedFilter) ||
                            (p.Name == ParameterNames.RamTempUnitType) ||
                            (p.Name == ParameterNames.RamFlowSensingFormat) ||
                            (p.Name == ParameterNames.RamFlowSettingFormat) ||
                            (p.Name == ParameterNames.SystemType) ||
                            (p.Name == ParameterNames.RamSystemType) ||
                            (p.Name == ParameterNames.SensorType) ||
                            (p.Name == ParameterNames.SystemBlock));
                    break;

                case CitizenId.SettingUnitSettings:
                        // Save
                        // 1. Unit type data
                        // 2. Bypass

                        var prmList = new List<ParameterRawData>(BoardInfoViewModel.GetRtdbData().Where(p => p.Name == ParameterNames.TempUnitType));
                        // The TempUnitType entries from the board info come first, followed by
                        // every entry from the bypass view model.
                        prmList.AddRange(Bypass.GetRtdbData());
                        
                        prmRawData = prmList;
                    break;

                case CitizenId.SettingHouse:
                        prmRawData = House.GetRtdbData();
                    break;

                case CitizenId.SettingBypass:
                        prmRawData = Bypass.GetRtdbData();
                    break;

                case CitizenId.SettingAutoSetpointDemand:
                        prmRawData = AutoSetpoint.GetRtdbData();
                    break;

                case CitizenId.SettingExternalOverride:
                    break;

                // Fan steps write the same House data as SettingHouse.
                case CitizenId.SettingFanSteps:
                        prmRawData = House.GetRtdbData();
                    break;

                case CitizenId.SettingDefrost:
                        prmRawData = Defrost.GetRtdbData();
                    break;

                case CitizenId.SettingPreheat:
                    break;
            }
                // SaveRequest is raised only when there is data. OnLoad runs after every save,
                // including the cases that wrote nothing, so every parameter is requested again.
                if (prmRawData != null)
                    OnSaveRequest(prmRawData);
            OnLoad();
        }

        /// <summary>
        /// This is the instance resolved in the constructor; OnSave reads the filter and unit type
        /// data through it.
        /// </summary>
        public IBoardInfoViewModel BoardInfoViewModel
        {
            get { return this.boardInfoViewModel; }
        }
        /// <summary>
        /// Gets the network settings view model.
        /// </summary>
        /// <value>The network settings view model.</value>
        public NetworkSettingsViewModel NetworkSettingsViewModel
        {
            get { return networkSettingsViewModel; }
        }

        /// <summary>
        /// Gets the week program editor view model.
        /// </summary>
        /// <value>The week program editor view model.</value>
        public WeekProgramEditorViewModel WeekProgramEditorViewModel
        {
            get { return weekProgramEditorViewModel; }
        }

        public IEnumerable<SettingPartViewModel> SettingParts
        {
            get { return this.settingParts; }
        }

        public SettingPartViewModel CurrentSettingPart
        {
            get { return currentSettingPart; }
            set
            {
                // There is no equality check, so assigning the same part again still raises
                // PartChanged and PropertyChanged. PartChanged goes out first, then
                // PropertyChanged, then the CanExecute re-query that CanSave and CanReset need,
                // since both read currentSettingPart.
                currentSettingPart = value;
                OnPartChanged(currentSettingPart);
                RaisePropertyChanged("CurrentSettingPart");

                // Check CanUpdated in WeekProgramUcView
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public AfterheatSettingsViewModel Afterheat
        {
            get { return this.afterheatViewModel; }
        }

        public HouseSettingsViewModel House
        {
            get
            {
                return this.houseViewModel; 
            }
        }

        public BypassSettingsViewModel Bypass
        {
            get 
            {
                return this.bypassViewModel; 
            }
        }

        public AutoSetpointSettingsViewModel AutoSetpoint
        {
            get { return this.autoSetpointViewModel; }
        }

        public DefrostSettingsViewModel Defrost
        {
            get
            {
                return this.defrostViewModel;
            }
        }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        /// <value>The save command.</value>
        public ICommand SaveSettingsCommand
        {
            get { return saveCmd; }
        }

        /// <summary>
        /// Gets the Load command.
        /// </summary>
        /// <value>The load command.</value>
        public ICommand LoadSettingsCommand
        {
            get { return loadCmd; }
        }

        /// <summary>
        /// Gets the Reset command.
        /// </summary>
        /// <value>The Reset command.</value>
        public ICommand ResetSettingsCommand
        {
            get { return resetCmd; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Carries the raw parameter data of one part to the code that writes it.
        /// </summary>
        public event Action<IEnumerable<ParameterRawData>> SaveRequest;
        public event Action SaveWp11Request;
        public event Action LoadWp11Request;
        private void OnSaveRequest(IEnumerable<ParameterRawData> prmRawData)
        {
            if (SaveRequest != null) SaveRequest(prmRawData);
        }

        public event Action<SettingPartViewModel> PartChanged;

        /// <summary>
        /// Carries the names of the parameters to read; OnLoad always passes every ParameterNames
        /// value.
        /// </summary>
        public event Action<IEnumerable<ParameterNames>> LoadRequest;

        private void RaiseLoadRequest(IEnumerable<ParameterNames> parameterNamesForReadDataFromRtdb)
        {
            if (LoadRequest != null) LoadRequest(parameterNamesForReadDataFromRtdb);
        }

        private void OnPartChanged(SettingPartViewModel partVM)
        {
            if (PartChanged != null) PartChanged(partVM);
        }
        #endregion

        /// <summary>
        /// Exposes the LoadStarted and LoadFinished objects so outside code can reach OnLoadStarted
        /// and OnLoadFinished.
        /// </summary>
        public IEnumerable<IInformedObject> InformedObjects
        {
            get { return this.informedObjects; }
        }

        private readonly IEnumerable<IInformedObject> informedObjects;

        /// <summary>
        /// Shared gate for CanLoad and CanSave; after construction, only the LoadStarted and
        /// LoadFinished handlers change it.
        /// </summary>
        private bool isCanChange;

        private readonly ICommand resetCmd;
    }
}
