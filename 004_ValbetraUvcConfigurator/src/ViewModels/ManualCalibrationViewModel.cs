/*
 * Runs the manual calibration tab: the Next command walks through ManualCalibSteps, the board's
 * business-logic state can jump or reset the step, and two AirFlowViewModel instances (exhaust and
 * supply) receive diagram images and flow/pressure conversion tables. SetDepending must be called
 * before any board data arrives; it stores seven RTDB handlers and subscribes to their Changed
 * events. System ID and switch position changes both end in ApplyRule, which combines
 * currentBoardSystem, currentTable and switchState, while changes to the four numeric handlers are
 * forwarded as Init. Speed edits in either sub-view-model are forwarded as SpeedChanged only while
 * IsRunning.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;

    using GalaSoft.MvvmLight.Command;

    using Valbetra.Uvc.Configurator.Models;
    using Valbetra.Uvc.Configurator.Policy;
    using Valbetra.Uvc.Configurator.Properties;

    /// <summary>
    /// Marks the class text as localizable. InformationMessage takes its warning from Resources,
    /// and IsVisible opts out.
    /// </summary>
    [Localizable(true)]
    public class ManualCalibrationViewModel : CitizenViewModel, IManualCalibrationViewModel
    {
        #region Constants

        /// <summary>
        /// Each A/B pair below uses the same two images with the sides swapped. ApplyRule shows the
        /// SwitchB pair for PositionA and the SwitchA pair for PositionB.
        /// </summary>
        private const string SwitchBLeftPath           = "/Welmetix iFlow;component/Resource/ManualCalibInstructionDiagonalAC.png";
        private const string SwitchBRightPath          = "/Welmetix iFlow;component/Resource/ManualCalibInstructionDiagonalBD.png";

        private const string SwitchALeftPath           = "/Welmetix iFlow;component/Resource/ManualCalibInstructionDiagonalBD.png";
        private const string SwitchARightPath          = "/Welmetix iFlow;component/Resource/ManualCalibInstructionDiagonalAC.png";

        /// <summary>
        /// The AD160 set keeps the same swap with its own image files. ApplyRule uses these four
        /// only when currentBoardSystem is AD160, and the diagonal set for every other system,
        /// including UNKNOWN.
        /// </summary>
        private const string SwitchBLeftPathAD160      = "/Welmetix iFlow;component/Resource/ManualCalibratitionBA_AD160.png";
        private const string SwitchBRightPathAD160     = "/Welmetix iFlow;component/Resource/ManualCalibratitionAB_AD160.png";

        private const string SwitchALeftPathAD160      = "/Welmetix iFlow;component/Resource/ManualCalibratitionAB_AD160.png";
        private const string SwitchARightPathAD160     = "/Welmetix iFlow;component/Resource/ManualCalibratitionBA_AD160.png";

        #endregion

        #region Fields

        /// <summary>
        /// Wraps OnNext in a RelayCommand with no can-execute delegate, so the command is always
        /// executable.
        /// </summary>
        private readonly System.Windows.Input.ICommand                  nextCommand;
        /// <summary>
        /// Per-system tables filled in the constructor. A system missing from this dictionary
        /// leaves currentTable null, which makes ApplyRule fall back to the Default tables and show
        /// the warning.
        /// </summary>
        private readonly Dictionary<BoardSystems, SystemFlowPressureDropTable> tables                = new Dictionary<BoardSystems, SystemFlowPressureDropTable>();

        private readonly AirFlowViewModel                               exAirFlowVm;
        private readonly AirFlowViewModel                               supAirFlowVm;

        /// <summary>
        /// These seven handlers are assigned and subscribed only in AttachHandlers, so the change
        /// callbacks never run while they are null.
        /// </summary>
        private UIntRtdbDataHandler                                     _nominalRpmSetMax;
        private UIntRtdbDataHandler                                     _nominalRpmSetmin;
        private UIntRtdbDataHandler                                     _refValEx;
        private UIntRtdbDataHandler                                     _refValSupl;
        private SwitchAorBRtdbDataHandler                               _switchAB;
        private SystemIdRtdbDataHandler                                 _systemId;
        private BusinessLogicStateRtdbDataHandler                       _blState;

        /// <summary>
        /// Null until SystemIdChanged picks a known system, and set back to null for any system not
        /// in tables.
        /// </summary>
        private SystemFlowPressureDropTable                             currentTable;

        /// <summary>
        /// AmountStates is the starting value, so the first business-logic reading of any other
        /// state counts as a change and sets the step.
        /// </summary>
        private BoardBusinessLogicStates                                oldBLState                    = BoardBusinessLogicStates.AmountStates;
        /// <summary>
        /// Starts at the enum's default value and is changed only through the Step setter, which
        /// keeps SpeedEnabled and the notifications in sync.
        /// </summary>
        private ManualCalibSteps                                        step;
        /// <summary>
        /// None and UNKNOWN are the starting values. A first reading equal to them does not run
        /// ApplyRule, which leaves the constructor's null images and Default tables in place.
        /// </summary>
        private SwitchAorBState                                         switchState                   = SwitchAorBState.None;
        private BoardSystems                                            currentBoardSystem            = BoardSystems.UNKNOWN;

        private string                                                  infoMessage;
        private bool                                                    isVisible;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the command, the two sub-view-models with titles and no images, the four
        /// per-system tables and the Default conversion tables, then subscribes to speed changes;
        /// board data is attached later by SetDepending. Step is not set here, so SpeedEnabled
        /// keeps the AirFlowViewModel's own initial value until the first step change.
        /// </summary>
        public ManualCalibrationViewModel() 
            : base(CitizenId.TabCalibration)
        {
            this.nextCommand                    = new RelayCommand(OnNext);

            this.exAirFlowVm                    = new AirFlowViewModel();
            this.supAirFlowVm                   = new AirFlowViewModel();

            this.exAirFlowVm.Title              = Resources.ManualCalib_ExhuestTitle;
            this.supAirFlowVm.Title             = Resources.ManualCalib_SupplyTitle;

            this.exAirFlowVm.ImagePath          = null;
            this.supAirFlowVm.ImagePath         = null;

            // A zero row is followed by rows from 100 to 450 in steps of 10, each giving two
            // different figures. The Fan1 and Fan2 that ApplyRule hands to the two sides come from
            // this table object.
            tables.Add(BoardSystems.AP460, new SystemFlowPressureDropTable(new[] 
            {
                      new FlowPresDropTableRow(  0,  0.0,  0.0),
                      new FlowPresDropTableRow(100, 10.5, 12.8),
                      new FlowPresDropTableRow(110, 11.6, 14.3),
                      new FlowPresDropTableRow(120, 12.8, 15.8),
                      new FlowPresDropTableRow(130, 14.0, 17.3),
                      new FlowPresDropTableRow(140, 15.3, 18.9),
                      new FlowPresDropTableRow(150, 16.5, 20.5),
                      new FlowPresDropTableRow(160, 17.8, 22.1),
                      new FlowPresDropTableRow(170, 19.1, 23.8),
                      new FlowPresDropTableRow(180, 20.4, 25.5),
                      new FlowPresDropTableRow(190, 21.7, 27.2),
                      new FlowPresDropTableRow(200, 23.1, 29.0),
                      new FlowPresDropTableRow(210, 24.4, 30.8),
                      new FlowPresDropTableRow(220, 25.8, 32.6),
                      new FlowPresDropTableRow(230, 27.3, 34.5),
                      new FlowPresDropTableRow(240, 28.7, 36.4),
                      new FlowPresDropTableRow(250, 30.2, 38.3),
                      new FlowPresDropTableRow(260, 31.6, 40.3),
                      new FlowPresDropTableRow(270, 33.1, 42.3),
                      new FlowPresDropTableRow(280, 34.7, 44.4),
                      new FlowPresDropTableRow(290, 36.2, 46.4),
                      new FlowPresDropTableRow(300, 37.8, 48.5),
                      new FlowPresDropTableRow(310, 39.4, 50.7),
                      new FlowPresDropTableRow(320, 41.0, 52.8),
                      new FlowPresDropTableRow(330, 42.6, 55.0),
                      new FlowPresDropTableRow(340, 44.2, 57.3),
                      new FlowPresDropTableRow(350, 45.9, 59.5),
                      new FlowPresDropTableRow(360, 47.6, 61.8),
                      new FlowPresDropTableRow(370, 49.3, 64.2),
                      new FlowPresDropTableRow(380, 51.0, 66.5),
                      new FlowPresDropTableRow(390, 52.8, 68.9),
                      new FlowPresDropTableRow(400, 54.6, 71.4),
                      new FlowPresDropTableRow(410, 56.4, 73.9),
                      new FlowPresDropTableRow(420, 58.2, 76.4),
                      new FlowPresDropTableRow(430, 60.0, 78.9),
                      new FlowPresDropTableRow(440, 61.9, 81.5),
                      new FlowPresDropTableRow(450, 63.8, 84.1),
            }));

            // Same layout as AP460 but stops at 360, and its figures are higher for equal
            // first-column values, e.g. 17.3 against 12.8 in the third column at 100.
            tables.Add(BoardSystems.AP310, new SystemFlowPressureDropTable(new[] 
            {
                      new FlowPresDropTableRow(  0,  0.00,  0.0),
                      new FlowPresDropTableRow(100, 15.10, 17.3),
                      new FlowPresDropTableRow(110, 16.80, 19.3),
                      new FlowPresDropTableRow(120, 18.50, 21.4),
                      new FlowPresDropTableRow(130, 20.30, 23.6),
                      new FlowPresDropTableRow(140, 22.10, 25.8),
                      new FlowPresDropTableRow(150, 24.00, 28.0),
                      new FlowPresDropTableRow(160, 25.90, 30.3),
                      new FlowPresDropTableRow(170, 27.80, 32.7),
                      new FlowPresDropTableRow(180, 29.80, 35.1),
                      new FlowPresDropTableRow(190, 31.80, 37.6),
                      new FlowPresDropTableRow(200, 33.80, 40.1),
                      new FlowPresDropTableRow(210, 35.90, 42.7),
                      new FlowPresDropTableRow(220, 38.00, 45.3),
                      new FlowPresDropTableRow(230, 40.10, 48.0),
                      new FlowPresDropTableRow(240, 42.30, 50.8),
                      new FlowPresDropTableRow(250, 44.50, 53.6),
                      new FlowPresDropTableRow(260, 46.80, 56.4),
                      new FlowPresDropTableRow(270, 49.10, 59.4),
                      new FlowPresDropTableRow(280, 51.40, 62.3),
                      new FlowPresDropTableRow(290, 53.80, 65.4),
                      new FlowPresDropTableRow(300, 56.20, 68.4),
                      new FlowPresDropTableRow(310, 58.60, 71.6),
                      new FlowPresDropTableRow(320, 61.10, 74.8),
                      new FlowPresDropTableRow(330, 63.60, 78.0),
                      new FlowPresDropTableRow(340, 66.10, 81.3),
                      new FlowPresDropTableRow(350, 68.70, 84.7),
                      new FlowPresDropTableRow(360, 71.40, 88.1),
            }));

            // Runs from 0 to 200 in steps of 10, and both figure columns hold the same value in
            // each row, unlike the AP460 and AP310 tables.
            tables.Add(BoardSystems.AP190, new SystemFlowPressureDropTable(new[] 
            { 
                      new FlowPresDropTableRow(  0,  0.0,   0),
                      new FlowPresDropTableRow( 10,  2.1, 2.1),
                      new FlowPresDropTableRow( 20,  4.2, 4.2),
                      new FlowPresDropTableRow( 30,  6.4, 6.4),
                      new FlowPresDropTableRow( 40,  8.7, 8.7),
                      new FlowPresDropTableRow( 50, 11.0,  11),
                      new FlowPresDropTableRow( 60, 13.3, 13.3),
                      new FlowPresDropTableRow( 70, 15.7, 15.7),
                      new FlowPresDropTableRow( 80, 18.2, 18.2),
                      new FlowPresDropTableRow( 90, 20.7, 20.7),
                      new FlowPresDropTableRow(100, 23.2, 23.2),
                      new FlowPresDropTableRow(110, 25.8, 25.8),
                      new FlowPresDropTableRow(120, 28.4, 28.4),
                      new FlowPresDropTableRow(130, 31.1, 31.1),
                      new FlowPresDropTableRow(140, 33.8, 33.8),
                      new FlowPresDropTableRow(150, 36.6, 36.6),
                      new FlowPresDropTableRow(160, 39.5, 39.5),
                      new FlowPresDropTableRow(170, 42.3, 42.3),
                      new FlowPresDropTableRow(180, 45.3, 45.3),
                      new FlowPresDropTableRow(190, 48.2, 48.2),
                      new FlowPresDropTableRow(200, 51.3, 51.3),
            }));

            // Same 0 to 200 range and identical columns as AP190, with steeper figures, e.g. 47.3
            // at 100 against 23.2. This system also selects the AD160 images in ApplyRule.
            tables.Add(BoardSystems.AD160, new SystemFlowPressureDropTable(new[] 
            { 
                       new FlowPresDropTableRow(  0,   0.0,   0.0),
                       new FlowPresDropTableRow( 10,   3.8,   3.8),
                       new FlowPresDropTableRow( 20,   7.8,   7.8),
                       new FlowPresDropTableRow( 30,  12.0,  12.0),
                       new FlowPresDropTableRow( 40,  16.4,  16.4),
                       new FlowPresDropTableRow( 50,  21.0,  21.0),
                       new FlowPresDropTableRow( 60,  25.8,  25.8),
                       new FlowPresDropTableRow( 70,  30.9,  30.9),
                       new FlowPresDropTableRow( 80,  36.1,  36.1),
                       new FlowPresDropTableRow( 90,  41.6,  41.6),
                       new FlowPresDropTableRow(100,  47.3,  47.3),
                       new FlowPresDropTableRow(110,  53.2,  53.2),
                       new FlowPresDropTableRow(120,  59.3,  59.3),
                       new FlowPresDropTableRow(130,  65.6,  65.6),
                       new FlowPresDropTableRow(140,  72.1,  72.1),
                       new FlowPresDropTableRow(150,  78.8,  78.8),
                       new FlowPresDropTableRow(160,  85.7,  85.7),
                       new FlowPresDropTableRow(170,  92.9,  92.9),
                       new FlowPresDropTableRow(180, 100.2, 100.2),
                       new FlowPresDropTableRow(190, 107.8, 107.8),
                       new FlowPresDropTableRow(200, 115.6, 115.6),
            }));

            // Default tables keep both sides convertible before any system ID or switch position
            // has been seen. ApplyRule replaces them later.
            this.exAirFlowVm.SetConvertTable(FlowPressureTable.Default);
            this.supAirFlowVm.SetConvertTable(FlowPressureTable.Default);

            // Both sub-view-models report speed edits here, but the handlers forward them only
            // while IsRunning.
            this.exAirFlowVm.SpeedChanged += ExhaustSpeedChanged;
            this.supAirFlowVm.SpeedChanged += SupplySpeedChanged;
        }

        #endregion

        #region ICommands

        public System.Windows.Input.ICommand NextCommand
        {
            get { return this.nextCommand; }
        }

        #endregion

        #region Properties

        public ManualCalibSteps Step
        {
            get { return this.step; }

            // Stores the step first because IsRunning reads it. It then enables speed editing on
            // both sides only for running steps and notifies Step and IsRunning, the latter having
            // no setter of its own.
            private set 
            { 
                this.step = value;
                this.exAirFlowVm.SpeedEnabled = this.IsRunning;
                this.supAirFlowVm.SpeedEnabled = this.IsRunning;

                this.RaisePropertyChanged("Step");
                this.RaisePropertyChanged("IsRunning");
            }
        }

        public AirFlowViewModel ExAirFlowVm
        {
            get { return this.exAirFlowVm; }
        }
        
        public AirFlowViewModel SupAirFlowVm
        {
            get { return this.supAirFlowVm; }
        }

        [Localizable(false)]
        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                this.isVisible = value;
                this.RaisePropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// True for every step other than Enter and Repeat, so any step value past Repeat also
        /// counts as running.
        /// </summary>
        public bool IsRunning
        {
            get { return this.Step != ManualCalibSteps.Enter && this.Step != ManualCalibSteps.Repeat; }
        }

        [Localizable(true)]
        public string InformationMessage
        {
            get { return this.infoMessage; }
            private set
            {
                this.infoMessage = value;
                this.RaisePropertyChanged("InformationMessage");
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Enter fires when Next reaches ConMenEx and Exit when it reaches Repeat. Stepped fires
        /// after every Next and every business-logic state change, and Init on any change to the
        /// four numeric handlers. RequestReadCurrentBoardSpeed fires when ConMenEx is reached
        /// either by Next or by the Installer state.
        /// </summary>
        public event Action                 Enter;
        public event SpeedChangedHandler    SpeedChanged;
        public event Action                 RequestReadCurrentBoardSpeed;
        public event Action                 Exit;
        public event Action                 Stepped;
        public event InitHandler            Init;

        #endregion

        #region Methods
        /// <summary>
        /// Must run before board data arrives. It reads the seven handlers from the DataManager and
        /// subscribes to them; no handler is ever unsubscribed.
        /// </summary>
        public void SetDepending(DataManager dataManager)
        {
            AttachHandlers(dataManager.NominalRpmSetmin, dataManager.NominalRpmSetMax, dataManager.RefValEx, dataManager.RefValSupl, dataManager.SwitchAB, dataManager.SystemID, dataManager.CurrentBLState);
        }

        /// <summary>
        /// Returns null rather than an empty sequence, so a caller that enumerates the result has
        /// to check for null first.
        /// </summary>
        public IEnumerable<Valbetra.Uvc.Rtdb.ParameterNames> GetDependencies()
        {
            return null;
        }

        private void AttachHandlers(UIntRtdbDataHandler nominalRpmSetmin,
                                    UIntRtdbDataHandler nominalRpmSetMax,
                                    UIntRtdbDataHandler refValEx, 
                                    UIntRtdbDataHandler refValSupl, 
                                    SwitchAorBRtdbDataHandler switchAorB,
                                    SystemIdRtdbDataHandler systemId,
                                    BusinessLogicStateRtdbDataHandler blState)
        {
            _nominalRpmSetMax = nominalRpmSetMax;
            _nominalRpmSetmin = nominalRpmSetmin;
            _refValEx = refValEx;
            _refValSupl = refValSupl;
            _switchAB = switchAorB;
            _systemId = systemId;
            _blState = blState;

            // The four numeric handlers share one callback, so a change to any of them re-sends
            // all four current values through Init.
            _nominalRpmSetMax.Changed += HandlerChanged;
            _nominalRpmSetmin.Changed += HandlerChanged;
            _refValEx.Changed += HandlerChanged;
            _refValSupl.Changed += HandlerChanged;
            // Switch, system ID and business-logic state each get their own callback, and each of
            // these ignores readings equal to the last one it stored.
            _switchAB.Changed += HalChanged;
            _systemId.Changed += SystemIdChanged;
            _blState.Changed += BusinessLogicStateChanged;
        }

        /// <summary>
        /// The argument is ignored. Both current speeds are sent, so listeners always get the
        /// exhaust and supply pair together in that order, and nothing is sent outside running
        /// steps.
        /// </summary>
        private void SupplySpeedChanged(double obj)
        {
            if (this.IsRunning)
            {
                this.RaiseSpeedChanged(this.exAirFlowVm.Speed, this.supAirFlowVm.Speed);
            }
        }

        private void ExhaustSpeedChanged(double obj)
        {
            if (this.IsRunning)
            {
                this.RaiseSpeedChanged(this.exAirFlowVm.Speed, this.supAirFlowVm.Speed);
            }
        }

        /// <summary>
        /// Advances one step and relies on ManualCalibSteps being ordered with Repeat as the last
        /// step in use. Reaching ConMenEx asks for the board speed and raises Enter, reaching
        /// Repeat raises Exit, and going past Repeat wraps to Enter. Stepped is raised in each
        /// case.
        /// </summary>
        private void OnNext()
        {
            // On wrap, the setter first stores the value past Repeat, where IsRunning is true, so
            // SpeedEnabled flips on and back off before the reset below.
            this.Step = this.Step + 1;

            if(this.Step == ManualCalibSteps.ConMenEx) 
            {
                RaiseRequestReadCurrentBoardSpeed();
                RaiseEnter();
                // Blocks the thread running the command for 1.5 seconds after Enter, which delays
                // Stepped by the same amount.
                System.Threading.Thread.Sleep(1500);
            }

            if(this.Step == ManualCalibSteps.Repeat)
            {
                RaiseExit();
            }

            if(this.Step > ManualCalibSteps.Repeat)
            {
                this.Step = ManualCalibSteps.Enter;
            }

            this.RaiseStepped();
        }

        /// <summary>
        /// Acts only on a change of state. Installer jumps straight to ConMenEx and asks for the
        /// board speed without raising Enter, and every other state resets to Enter. Repeated
        /// readings of the same state leave the step alone, so Next can still move it.
        /// </summary>
        private void BusinessLogicStateChanged()
        {
            BoardBusinessLogicStates state = _blState.Value;
            if (state != this.oldBLState)
            {
                if(state == BoardBusinessLogicStates.Installer)
                {
                    this.Step = ManualCalibSteps.ConMenEx;
                    RaiseRequestReadCurrentBoardSpeed();
                }
                else
                {
                    this.Step = ManualCalibSteps.Enter;
                }

                this.oldBLState = state;
                this.RaiseStepped();
            }
        }

        private void SystemIdChanged()
        {
            BoardSystems currentBoardSys = _systemId.BoardSystems;
            if (this.currentBoardSystem != currentBoardSys)
            {
                this.currentBoardSystem = currentBoardSys;
                // For example, AP310 selects its table. UNKNOWN or any system without a table
                // gives null, which ApplyRule turns into Default tables plus the warning message.
                this.currentTable = this.tables.ContainsKey(currentBoardSys) ? this.tables[currentBoardSys] : null;
                ApplyRule();
            }
        }

        private void HalChanged()
        {
            // Compares against the last stored position, so repeated readings of the same switch
            // state do not rebuild images and tables.
            if(this.switchState != _switchAB.Value)
            {
                this.switchState = _switchAB.Value;
                ApplyRule();
            }
        }

        /// <summary>
        /// Rebuilds both sides from the latest system, table and switch state, so it gives the same
        /// result whichever of SystemIdChanged or HalChanged arrives last. Example: AD160 with
        /// PositionB gives the exhaust side the AB_AD160 image and Fan2, and the supply side the
        /// BA_AD160 image and Fan1.
        /// </summary>
        private void ApplyRule()
        {
            FlowPressureTable fan1;
            FlowPressureTable fan2;

            string leftPath;
            string rightPath;

            string revertLeftPath;
            string revertRightPath;

            if (currentBoardSystem == BoardSystems.AD160)
            {
                leftPath                    = SwitchBLeftPathAD160;
                rightPath                   = SwitchBRightPathAD160;

                revertLeftPath              = SwitchALeftPathAD160;
                revertRightPath             = SwitchARightPathAD160;
            }
            else
            {
                leftPath                    = SwitchBLeftPath;
                rightPath                   = SwitchBRightPath;

                revertLeftPath              = SwitchALeftPath;
                revertRightPath             = SwitchARightPath;
            }

            // The message depends on the table alone, so a missing table shows the warning even
            // when the switch state then selects the default branch.
            if (this.currentTable == null)
            {
                fan1                        = FlowPressureTable.Default;
                fan2                        = FlowPressureTable.Default;
                this.InformationMessage     = Resources.ManualCalib_WarningMessage;
            }
            else
            {
                fan1                        = this.currentTable.Fan1;
                fan2                        = this.currentTable.Fan2;
                this.InformationMessage     = string.Empty;
            }

            switch (this.switchState)
            {
                // PositionA pairs exhaust with Fan1 and supply with Fan2. PositionB swaps both the
                // tables and the images.
                case SwitchAorBState.PositionA:
                    this.exAirFlowVm.ImagePath  = leftPath;
                    this.supAirFlowVm.ImagePath = rightPath;

                    this.supAirFlowVm.SetConvertTable(fan2);
                    this.exAirFlowVm.SetConvertTable(fan1);
                    break;

                case SwitchAorBState.PositionB:
                    this.exAirFlowVm.ImagePath = revertLeftPath;
                    this.supAirFlowVm.ImagePath = revertRightPath;

                    this.supAirFlowVm.SetConvertTable(fan1);
                    this.exAirFlowVm.SetConvertTable(fan2);
                    break;

                // None and any unrecognised state clear both images and restore the Default
                // tables, while InformationMessage keeps whatever was set above.
                default:
                    this.exAirFlowVm.ImagePath = null;
                    this.supAirFlowVm.ImagePath = null;

                    this.supAirFlowVm.SetConvertTable(FlowPressureTable.Default);
                    this.exAirFlowVm.SetConvertTable(FlowPressureTable.Default);
                    break;
            }
        }

        /// <summary>
        /// Reads all four handlers at once and passes them as maximum, minimum, exhaust and supply
        /// to match RaiseInit's parameter order.
        /// </summary>
        private void HandlerChanged()
        {
            RaiseInit(_nominalRpmSetMax.Value, _nominalRpmSetmin.Value, _refValEx.Value, _refValSupl.Value);
        }

        private void RaiseSpeedChanged(double ex, double sup)
        {
            // Copying the delegate to a local before the null check means an unsubscribe between
            // the check and the call cannot leave a null to invoke. The other Raise helpers follow
            // the same pattern.
            var handler = this.SpeedChanged;

            if (handler != null)
            {
                handler(ex, sup);
            }
        }

        private void RaiseEnter()
        {
            var handler = this.Enter;

            if (handler != null)
            {
                handler();
            }
        }

        private void RaiseExit()
        {
            var handler = this.Exit;

            if (handler != null)
            {
                handler();
            }
        }

        private void RaiseStepped()
        {
            var handler = this.Stepped;

            if (handler != null)
            {
                handler();
            }
        }

        private void RaiseInit(double speedmax, double speedmin, double exspeed, double supspeed)
        {
            var handler = this.Init;

            if (handler != null)
            {
                handler(speedmax, speedmin, exspeed, supspeed);
            }
        }

        private void RaiseRequestReadCurrentBoardSpeed()
        {
            var handler = this.RequestReadCurrentBoardSpeed;

            if (handler != null)
            {
                handler();
            }
        }

        #endregion
        
    }
}
