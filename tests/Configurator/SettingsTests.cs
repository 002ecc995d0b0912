/*
 * Drives the settings view models against a live RealTimeDataBase. Board pushes a value as the
 * board's report, the view model under test (wired with SetDepending) picks it up, and GetRtdbData
 * is read back through Raw to see what a save would carry. The constructor calls
 * Registrations.Ensure before anything resolves from the container, then initializes a DataManager
 * of its own for each test. The tests cover loading, rounding and resetting a setting, fan steps
 * that follow the board type, edits surviving a poll pass, mode selection, the week program and
 * the status and progress bars.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Utils;
using Valbetra.Uvc.Configurator.ViewModels;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Core.FlowControl;
using Melbeto.Communication.Core;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;
using Xunit;

namespace Tests.Configurator
{
    public class SettingsTests
    {
        private readonly RealTimeDataBase rtdb = new RealTimeDataBase(new RtdbConstStorage());
        private readonly DataManager dataManager;

        /// <summary>
        /// Runs for every test, so each gets its own database and DataManager while the container
        /// registrations are shared.
        /// </summary>
        public SettingsTests()
        {
            Registrations.Ensure();
            dataManager = new DataManager(rtdb);
            dataManager.Init();
        }

        /// <summary>
        /// Pushes one value through SetNewData, so every view model wired to dataManager reacts to
        /// it.
        /// </summary>
        private void Board(ParameterNames name, RawData value)
        {
            rtdb.SetNewData(new ParameterRawData(name, value));
        }

        /// <summary>
        /// ToDictionary throws on a repeated name, so any GetRtdbData that yields one parameter
        /// twice fails the test here.
        /// </summary>
        private static Dictionary<ParameterNames, uint> Raw(IEnumerable<ParameterRawData> data)
        {
            return data.ToDictionary(p => p.Name, p => p.Data.RawValue);
        }

        [Fact]
        public void ASettingLoadsFromTheBoardSavesItsEditAndResets()
        {
            var afterheat = new AfterheatSettingsViewModel();
            afterheat.SetDepending(dataManager);
            Board(ParameterNames.AfterHeaterT2Setpoint, RtdbDataConverter.ToRaw(20));
            Board(ParameterNames.AfterHeaterT3Setpoint, RtdbDataConverter.ToRaw(0));
            // SupplyAirTemp shows the T2 setpoint of 20, and a T3 setpoint of 0 leaves
            // ExtractAirTemp disabled.
            Assert.Equal(20, afterheat.SupplyAirTemp.Value);
            Assert.False(afterheat.ExtractAirTemp.IsEnabled);

            afterheat.SupplyAirTemp.Value = 23.6;
            var saved = Raw(afterheat.GetRtdbData());
            // The edited 23.6 is saved as the integer 24, rounded rather than truncated. The
            // disabled extract value is saved as 0.
            Assert.Equal(RtdbDataConverter.ToRaw(24).RawValue, saved[ParameterNames.AfterHeaterT2Setpoint]);
            Assert.Equal(0u, saved[ParameterNames.AfterHeaterT3Setpoint]);

            afterheat.OnReset();
            // OnReset puts the supply setpoint back to 18, which the next save carries.
            Assert.Equal(RtdbDataConverter.ToRaw(18).RawValue, Raw(afterheat.GetRtdbData())[ParameterNames.AfterHeaterT2Setpoint]);
        }

        /// <summary>
        /// Only BoardInfoViewModel and House are wired to the data manager, which is all the
        /// fan-step tests read.
        /// </summary>
        private SettingsViewModel SettingsOnTheBoard()
        {
            var settings = new SettingsViewModel();
            settings.BoardInfoViewModel.SetDepending(dataManager);
            settings.House.SetDepending(dataManager);
            return settings;
        }

        [Fact]
        public void TheFanStepsFollowTheBoardTypeAndAreSaved()
        {
            var settings = SettingsOnTheBoard();
            var house = settings.House;
            // The step value arrives before the system id. Once SystemID names VALBETRA310, the
            // house shows five ZALBELIX fan steps, and saving gives back the board's raw step
            // value unchanged.
            Board(ParameterNames.FAN_STEP1_SETTING_ZALBELIX, RtdbDataConverter.ToRaw(0x01221E46u));
            Board(ParameterNames.SystemID, RtdbDataConverter.ToRaw((uint) BoardSystems.VALBETRA310 << 24));

            Assert.Equal(5, house.Fans.Count());
            Assert.All(house.Fans, f => Assert.EndsWith("ZALBELIX", f.ParamName.ToString()));
            Assert.Equal(0x01221E46u, Raw(house.GetRtdbData())[ParameterNames.FAN_STEP1_SETTING_ZALBELIX]);

            // A new system id switches CurrentBoard to AP310 and swaps every fan step to its
            // WELMETIX parameter.
            Board(ParameterNames.SystemID, RtdbDataConverter.ToRaw((uint) BoardSystems.AP310 << 24));
            Assert.Equal(BoardSystems.AP310, settings.BoardInfoViewModel.CurrentBoard);
            Assert.All(house.Fans, f => Assert.EndsWith("WELMETIX", f.ParamName.ToString()));
        }

        [Fact]
        public void APollPassKeepsTheUnitTypeFilterAndFanStepEdits()
        {
            var settings = SettingsOnTheBoard();
            var boardInfo = settings.BoardInfoViewModel;
            Board(ParameterNames.SystemID, RtdbDataConverter.ToRaw((uint) BoardSystems.VALBETRA310 << 24));
            Board(ParameterNames.FilterCleaning, RtdbDataConverter.ToRaw(90u));
            Board(ParameterNames.FAN_STEP1_SETTING_ZALBELIX, RtdbDataConverter.ToRaw(0x01221E46u));

            // These three edits are made by hand after the board values arrived; the pass below
            // must not overwrite them.
            boardInfo.CurrentBoard = BoardSystems.VALBETRA460;
            boardInfo.FilterPeriod = 120;
            var step1 = settings.House.Fans.Single(f => f.ParamName == ParameterNames.FAN_STEP1_SETTING_ZALBELIX);
            step1.SpeedRatio = 50;
            // Fans is cast to INotifyCollectionChanged to count rebuilds. If the pass replaced the
            // fan list, the count would rise above zero.
            var rebuilt = 0;
            ((System.Collections.Specialized.INotifyCollectionChanged) settings.House.Fans).CollectionChanged += (s, e) => rebuilt++;

            // Collects the parameter names these four view models depend on. polled is a lazy
            // Concat, so each Contains below walks the four dependency lists again.
            var polled = boardInfo.GetDependencies().Concat(new DiagramViewModel().GetDependencies())
                .Concat(new GeneralInformationViewModel().GetDependencies()).Concat(new AlarmsBarViewModel().GetDependencies());
            // Every buffered row in that set is pushed again with its current raw value. ToList
            // snapshots the rows first, so the pushes don't alter the sequence being enumerated.
            foreach (var row in rtdb.GetBuffer().Where(r => polled.Contains(r.Name)).ToList())
                Board(row.Name, row.Raw);

            Assert.Equal(0, rebuilt);
            var saved = Raw(boardInfo.GetRtdbData());
            // The board type is saved under SystemType with the edited VALBETRA460, not the
            // VALBETRA310 reported through SystemID. The filter period keeps the edited 120 over
            // the board's 90.
            Assert.Equal((uint) BoardSystems.VALBETRA460, saved[ParameterNames.SystemType]);
            Assert.Equal(120u, saved[ParameterNames.FilterCleaning]);
            Assert.Equal(step1.GetParamData().RawValue, Raw(settings.House.GetRtdbData())[ParameterNames.FAN_STEP1_SETTING_ZALBELIX]);
            // Setting SpeedRatio to 50 changed step1's raw value, so the save must carry that
            // value and not the board's original one.
            Assert.NotEqual(0x01221E46u, step1.GetParamData().RawValue);
        }

        [Fact]
        public void AChosenModeIsHandedOnForWriting()
        {
            // Built directly with an editor of its own rather than resolved from the container.
            var boardInfo = new BoardInfoViewModel(new WeekProgramEditorViewModel());
            boardInfo.SetDepending(dataManager);
            var modes = new List<BoardBusinessLogicStates>();
            boardInfo.ModeChanged += modes.Add;

            // Selecting Away raises ModeChanged once. The board's later Away report only updates
            // CurrentModeTitle, so the list holds exactly one entry.
            boardInfo.SystemModeViewModel.AwaySub.Select.Execute(null);
            Board(ParameterNames.CurrentBLState, RtdbDataConverter.ToRaw((uint) BoardBusinessLogicStates.Away));

            Assert.Equal(new List<BoardBusinessLogicStates> {BoardBusinessLogicStates.Away}, modes);
            Assert.Equal(SplSubButtonViewModel.GetString(BoardBusinessLogicStates.Away), boardInfo.SystemModeViewModel.CurrentModeTitle);
        }

        [Fact]
        public void TheWeekProgramEditedInTheSettingsIsTheOneSaved()
        {
            var settings = new SettingsViewModel();
            var editor = settings.WeekProgramEditorViewModel;
            // The settings and its BoardInfoViewModel share one editor instance, so the program
            // edited here is the one saved.
            Assert.Same(editor, settings.BoardInfoViewModel.WeekProgramEditorViewModel);
            var monday8 = editor.HoursVm.Single(h => h.DayOfWeek == System.DayOfWeek.Monday && h.HourKind == Hours.H8);
            monday8.IsSelected = true;

            // SetSpeedCommand applies FanStep4 only to the selected hour, Monday at 8.
            editor.SetSpeedCommand.Execute(WeekProgramHourState.FanStep4);

            // Convert turns Monday's program into its parameters. The second one,
            // DayProgram_Monday_1, is expected to carry the asserted raw value after the edit.
            var monday = DayProgramUtility.Convert(editor.GetWeek11Program()[System.DayOfWeek.Monday], System.DayOfWeek.Monday).ToArray();
            Assert.Equal(ParameterNames.DayProgram_Monday_1, monday[1].Name);
            Assert.Equal(0x41111111u, monday[1].Data.RawValue);

            // Setting a demand state on the same hour marks it as demand and not as incorrect.
            editor.SetSpeedCommand.Execute(WeekProgramHourState.Demand2);
            Assert.True(monday8.IsDemand);
            Assert.False(monday8.IsIncorrect);
        }

        /// <summary>
        /// The load-finished event and a part's selection also requery WPF's commands, which Mono
        /// lacks, so the fields they set are set directly.
        /// </summary>
        [Fact]
        public void SaveNeedsASelectedPart()
        {
            var settings = new SettingsViewModel();
            // The fields are found by name, so renaming isCanChange or currentSettingPart makes
            // GetField return null and the test fail with a NullReferenceException.
            System.Action<string, object> set = (field, value) => typeof(SettingsViewModel)
                .GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(settings, value);
            set("isCanChange", true);
            // Being able to change is not enough: with no part selected, saving stays disabled.
            Assert.False(settings.SaveSettingsCommand.CanExecute(null));

            set("currentSettingPart", settings.Defrost);
            Assert.True(settings.SaveSettingsCommand.CanExecute(null));
        }

        [Fact]
        public void TheDefrostTemperatureLimitsAreReadAndSavedAsFloats()
        {
            var defrost = new DefrostSettingsViewModel();
            defrost.SetDepending(dataManager);

            // The limit arrives as the float 9. It loads as 9 and is saved in the raw float form
            // of 9, not as the integer 9.
            Board(ParameterNames.ExhaustHighTempLimit, RtdbDataConverter.ToRaw(9f));

            Assert.Equal(9, defrost.ExhaustTempUpLimit.Value);
            Assert.Equal(RtdbDataConverter.ToRaw(9d).RawValue, Raw(defrost.GetRtdbData())[ParameterNames.ExhaustHighTempLimit]);
        }

        [Fact]
        public void TheCalibrationFlowFollowsTheFanControlAndCalibrationFlows()
        {
            var fans = new CalibrationFansStatusViewModel();
            fans.SetDepending(dataManager);

            // With the fan control at 50 and initial calibration done, the shown exhaust flow is
            // expected to be the weekly 100 rather than the 200 calibration flow.
            Board(ParameterNames.InitialCalDone, RtdbDataConverter.ToRaw(1u));
            Board(ParameterNames.CalibrationFlow, RtdbDataConverter.ToRaw(200u));
            Board(ParameterNames.WeeklyCalibrationFlowEx, RtdbDataConverter.ToRaw(100u));
            Board(ParameterNames.ExtractFANCtrl, RtdbDataConverter.ToRaw(50u));

            Assert.Equal("100", fans.ExhaustFlow);
        }

        [Fact]
        public void SocialHousingForbidsHoursWithoutFan()
        {
            var settings = new SettingsViewModel();
            var editor = settings.WeekProgramEditorViewModel;
            editor.HoursVm.First().IsSelected = true;
            // With non-social housing, the selected hour may be set to None, the state without
            // fan.
            Assert.True(editor.SetSpeedCommand.CanExecute(WeekProgramHourState.None));

            // Choosing social housing forbids None for the same selected hour.
            settings.House.Housing.SetSelected(HousingKind.Social);

            Assert.False(editor.SetSpeedCommand.CanExecute(WeekProgramHourState.None));
            settings.House.Housing.SetSelected(HousingKind.NonSocial);
        }

        [Fact]
        public void AManualCalibrationSpeedChangeSendsBothSpeeds()
        {
            var calibration = new ManualCalibrationViewModel();
            calibration.SetDepending(dataManager);
            var sent = new List<double[]>();
            calibration.SpeedChanged += (ex, sup) => sent.Add(new[] {ex, sup});

            // Before the board reports the Installer state, a speed change sends nothing.
            calibration.ExAirFlowVm.Speed = 80;
            Assert.Empty(sent);

            Board(ParameterNames.CurrentBLState, RtdbDataConverter.ToRaw((uint) BoardBusinessLogicStates.Installer));
            // Once in the Installer state, changing only the supply speed sends both, carrying the
            // exhaust 80 set earlier.
            calibration.SupAirFlowVm.Speed = 90;

            Assert.Equal(new[] {80.0, 90.0}, sent.Single());
        }

        [Fact]
        public void NetworkSettingsPackAddressAndMacIntoTheirParameters()
        {
            var network = new NetworkSettingsViewModel();
            network.IpAddress.SetValue(0xC0A80132);
            network.MacAddress.SetValue(new Valbetra.Uvc.Core.Containers.Pair<uint, uint> {First = 0x001A, Second = 0x2B3C4D5E});

            // The address is expected back as the same 32-bit value it was given. The pair's First
            // goes to MacAddressHigh and its Second to MacAddressLow, each as its own parameter.
            var saved = Raw(network.GetRtdbData());

            Assert.Equal(0xC0A80132u, saved[ParameterNames.IpAddress]);
            Assert.Equal(0x2B3C4D5Eu, saved[ParameterNames.MacAddressLow]);
            Assert.Equal(0x001Au, saved[ParameterNames.MacAddressHigh]);
        }

        [Fact]
        public void TheLiveDiagramShowsTheBoardTemperatures()
        {
            var diagram = new DiagramViewModel();
            diagram.SetDepending(dataManager);

            Board(ParameterNames.Termo3, RtdbDataConverter.ToRaw(19.5f));

            // The text is expected to begin with 20, so 19.5 is shown rounded up rather than cut
            // to 19.
            Assert.StartsWith("20", diagram.Termo3);
        }

        [Fact]
        public void TheDemandProgramsAreAllWritable()
        {
            var storage = new RtdbConstStorage();
            var handler = new XmlRtdbHandler();
            // The files are looked up beside the test assembly, so they must be copied to the
            // output directory; exactly three are expected.
            var files = Directory.GetFiles(System.AppDomain.CurrentDomain.BaseDirectory, "RtdbDemandModeA*.xml");
            Assert.Equal(3, files.Length);
            foreach (var file in files)
            {
                var result = handler.Import(XDocument.Load(file));
                // Every imported parameter must pass OnlyWritable, so both counts match.
                Assert.Equal(result.Data.Count(), handler.OnlyWritable(result, storage).Length);
            }
        }

        [Fact]
        public void TheStatusBarAndProgressFollowTheLoadAndConnection()
        {
            // The distributor is created here rather than resolved, so these observers see only
            // the events this test sends.
            var distributor = new ActionDistributor();
            var progress = new BoardCommunicationViewModel();
            var status = new GeneralInformationViewModel();
            distributor.RegisterObserver(progress);
            distributor.RegisterObserver(status);

            // LoadStarted for History shows the progress bar with the target's name as its
            // message, and LoadProgressChanged sets the progress to 40.
            distributor.Notify(ApplicationEventTypes.LoadStarted, new LoadStartedEventArgs(TargetLoadTypes.History));
            distributor.Notify(ApplicationEventTypes.LoadProgressChanged, new LoadProgressChangedEventArgs(40));
            Assert.True(progress.IsShown);
            Assert.Equal(40, progress.Progress);
            Assert.Equal("History", progress.Message);
            distributor.Notify(ApplicationEventTypes.LoadEnded, new InformedEventArgs());
            Assert.False(progress.IsShown);

            // The connected flag is false until the transport state Open is reported.
            Assert.False(status.IsConnected);
            status.UpdateTransportState(HardwarePeripheryState.Open);
            Assert.True(status.IsConnected);
        }
    }
}
