/*
 * Connects the configurator's view models to a board communicator, which is either a Modbus link
 * over a serial port or a demo communicator. Init must run once after construction: it picks the
 * communicator by work mode, hands a shared DataManager to the view models, and turns each UI
 * event into parameter reads or writes on the board. Data read from the board goes into the
 * real-time database, and the view models given the DataManager read from that same database. Log
 * and week-program loads send LoadStarted and LoadEnded through the notifier, and a few handlers
 * block their calling thread with fixed pauses between writes.
 */
namespace Valbetra.Uvc.Configurator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Valbetra.Uvc.Configurator.DeviceLogsManager;
    using Valbetra.Uvc.Configurator.Models;
    using Valbetra.Uvc.Configurator.Policy;
    using Valbetra.Uvc.Configurator.Properties;
    using Valbetra.Uvc.Configurator.Utils;
    using Valbetra.Uvc.Configurator.ViewModels;
    using Valbetra.Uvc.Core;
    using Valbetra.Uvc.Core.FlowControl;
    using Valbetra.Uvc.Rtdb;
    using Valbetra.Uvc.Rtdb.Logs;
    using Valbetra.Uvc.Rtdb.Models;

    using Melbeto.Communication.Modbus.Transports;
    using Melbeto.Communication.Serial;

    using Unity;

    using NLog;

    public class GeneralController
    {
        /// <summary>
        /// Not readonly because Init sets it in InitBoardMode or InitDemoMode after construction;
        /// every handler wired in Init reads this field when it runs.
        /// </summary>
        private IBoardCommunicator boardCmn;
        /// <summary>
        /// Built in the constructor over the same database that BoardCmnParamsDataReaded writes
        /// into, so values read from the board reach the view models through it.
        /// </summary>
        private readonly DataManager dataManager;
        private readonly IConfiguratorViewModel confVm;
        private readonly RealTimeDataBase rtdb;

        /// <summary>
        /// Fails fast on a null view model because Init dereferences it many times. The database
        /// comes from the shared container, so it is the instance the rest of the application
        /// resolves.
        /// </summary>
        public GeneralController(IConfiguratorViewModel cvm)
        {
            if (cvm == null)
            {
                throw new ArgumentNullException("cvm");
            }

            this.confVm = cvm;
            this.rtdb = InstanceManager.Container.Resolve<RealTimeDataBase>();
            this.dataManager = new DataManager(rtdb);
            
        }

        /// <summary>
        /// The order matters here. The switch creates boardCmn before any handler or subscription
        /// uses it, and an unknown mode throws before anything is wired. The view models get the
        /// DataManager only after its Init has run and the account and mode are stored.
        /// </summary>
        public void Init(AppWorkMode mode, Account curAccount, string portName)
        {
            dataManager.Init();
            dataManager.AppInfo.Account = curAccount;
            dataManager.AppInfo.Mode = mode;
            switch (mode)
            {
                case AppWorkMode.Board:
                    this.InitBoardMode(portName);
                    break;
                case AppWorkMode.Demo:
                    this.InitDemoMode();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("mode");
            }

            this.confVm.AlarmsBarViewModel.SetDepending(dataManager);
            this.confVm.MainTabViewModel.DiagramViewModel.SetDepending(dataManager);
            this.confVm.MainTabViewModel.BoardInfoViewModel.SetDepending(dataManager);
            this.confVm.SettingsViewModel.NetworkSettingsViewModel.SetDepending(dataManager);
            this.confVm.SettingsViewModel.Afterheat.SetDepending(dataManager);
            this.confVm.SettingsViewModel.Bypass.SetDepending(dataManager);
            this.confVm.SettingsViewModel.House.SetDepending(dataManager);
            this.confVm.SettingsViewModel.AutoSetpoint.SetDepending(dataManager);
            this.confVm.SettingsViewModel.Defrost.SetDepending(dataManager);
            this.confVm.ManualCalibrationViewModel.SetDepending(dataManager);
            this.confVm.CalibrationViewModel.SetDepending(dataManager);
            this.confVm.GeneralInformationViewModel.SetDepending(dataManager);
            // Reads every value of the ParameterNames enum once, then asks calibration to refresh
            // its flow state.
            this.confVm.DatabaseViewModel.ReadRequest += () =>
                {
                    this.boardCmn.ParamsOnceRead((ParameterNames[]) Enum.GetValues(typeof (ParameterNames)));
                    this.confVm.CalibrationViewModel.ChangeExFlow();
                };
            this.confVm.DatabaseViewModel.WriteRequest+=wps=>this.boardCmn.ParamsWrite(wps);
            this.confVm.DemandModeViewModel.WriteParameters+=wps=>this.boardCmn.ParamsWrite(wps);
            this.confVm.GeneralInformationViewModel.Role = curAccount.Role;
            this.confVm.ManualCalibrationViewModel.RequestReadCurrentBoardSpeed += () =>
                {
                    boardCmn.ParamsOnceRead(new[]{ParameterNames.ActualFlowSupply, ParameterNames.ActualFlowExhaust});
                };
            // Enter and Exit both write the Installer state as the HMI override request.
            this.confVm.ManualCalibrationViewModel.Enter+= () =>
                {
                    boardCmn.ParamsWrite(new[]{new ParameterRawData(ParameterNames.HmiOverrideModeRequest, RtdbDataConverter.ToRaw((uint)BoardBusinessLogicStates.Installer))});
                };
            this.confVm.ManualCalibrationViewModel.Exit += () =>
                {
                    boardCmn.ParamsWrite(new[]{new ParameterRawData(ParameterNames.HmiOverrideModeRequest, RtdbDataConverter.ToRaw((uint)BoardBusinessLogicStates.Installer))});
                };
            this.confVm.AlarmsBarViewModel.AcknowledgeLastActiveAlarmRequest += alarm=>
                {
                    this.boardCmn.ParamsWrite(new []{new ParameterRawData(ParameterNames.LastAcknowledgedAlarm, RtdbDataConverter.ToRaw(alarm))});
                };
            // The handler gets exhaust first and supply second, and casts each to uint before
            // conversion. For example, (ex: 40, sup: 55) writes 55 to the supply setpoint and 40
            // to the exhaust setpoint.
            this.confVm.ManualCalibrationViewModel.SpeedChanged+=(ex, sup)=>boardCmn.ParamsWrite(new []
                {
                    new ParameterRawData(ParameterNames.ManualSpeedSetpointSupply, RtdbDataConverter.ToRaw((uint)sup)),
                    new ParameterRawData(ParameterNames.ManualSpeedSetpointExhaust, RtdbDataConverter.ToRaw((uint)ex))
                });
            // Writes the reference speed and the calibration request in one call, with the speed
            // first in the array.
            this.confVm.CalibrationViewModel.RequestWriteData += (n, s) =>
                {
                    boardCmn.ParamsWrite(
                        new[]
                            {
                                new ParameterRawData(ParameterNames.CalibrationReferenceSpeed,
                                                     RtdbDataConverter.ToRaw(s)),
                                new ParameterRawData(ParameterNames.CalibrationRequest, RtdbDataConverter.ToRaw(n))
                            });
                };
            // Writes the four identification-blink parameters with blinking disabled, waits 2 s,
            // enables blinking, then waits 2.5 s. The handler blocks the raising thread for about
            // 4.5 s in total.
            this.confVm.CalibrationViewModel.InitStart += () =>
                {
                    this.boardCmn.ParamsWrite(
                        new[]
                            {
                                new ParameterRawData(ParameterNames.IdentificationBlinkEnable,
                                                     RtdbDataConverter.ToRaw(0)),
                                new ParameterRawData(ParameterNames.IdentificationBlinkDurations,
                                                     RtdbDataConverter.ToRaw(1)),
                                new ParameterRawData(ParameterNames.IdentificationBlinkDigits,
                                                     RtdbDataConverter.ToRaw(0)),
                                new ParameterRawData(ParameterNames.IdentificationBlinkState,
                                                     RtdbDataConverter.ToRaw(0))
                            });
                    Thread.Sleep(2000);
                    this.boardCmn.ParamsWrite(new[]
                            {
                                new ParameterRawData(ParameterNames.IdentificationBlinkEnable,
                                                     RtdbDataConverter.ToRaw(1))
                            });
                    Thread.Sleep(2500);
                };
            // Writes 1 and then blocks the raising thread for 2.5 s before returning.
            this.confVm.CalibrationViewModel.WeekStart += () =>
                {
                    this.boardCmn.ParamsWrite(new[]{
                        new ParameterRawData(ParameterNames.DisableSpeedCommunicationHasFinished , RtdbDataConverter.ToRaw(1))});
                    Thread.Sleep(2500);
                };
            // Leaving calibration requests the Servoflow state. Leaving manual calibration
            // requests Installer.
            this.confVm.CalibrationViewModel.Exit += () =>
                {
                    boardCmn.ParamsWrite(new[]{new ParameterRawData(ParameterNames.HmiOverrideModeRequest, RtdbDataConverter.ToRaw((uint)BoardBusinessLogicStates.Servoflow))});
                };
            // The selected time is sent as a Unix timestamp, so the board receives seconds rather
            // than a DateTime.
            this.confVm.AlarmLogViewModel.AcknowledgeSelected += dt=>this.boardCmn.ParamsWrite(new[]
                {
                    new ParameterRawData(ParameterNames.WriteLogAcknowledge, 
                                                     RtdbDataConverter.ToRaw(DateTimeConverter.ConvertToUnixTimestamp(dt)  ))});
            this.confVm.AlarmLogViewModel.EraseSelected +=()=>this.boardCmn.ParamsWrite(new[]
                {
                    new ParameterRawData(ParameterNames.EraseFailureLog, RtdbDataConverter.ToRaw(2))});
            // If the board is now in Installer, Fireplace or Summer, the handler first re-sends
            // that same state and waits 1.5 s. In every case it then sends the requested mode. For
            // example, in Summer with ms = Installer it writes Summer, sleeps, then writes
            // Installer. In any other state only the requested mode is written.
            this.confVm.MainTabViewModel.BoardInfoViewModel.ModeChanged+= ms =>
                {
                             if (dataManager.CurrentBLState.Value == BoardBusinessLogicStates.Installer)
                             {
                                 this.boardCmn.ParamsWrite(new[]
                                                               {
                                                                   new ParameterRawData(ParameterNames.HmiOverrideModeRequest
                                                                                        ,
                                                                                        RtdbDataConverter.ToRaw((uint)BoardBusinessLogicStates.Installer))
                                                               });
                                 Thread.Sleep(1500);
                             }
                             else if (dataManager.CurrentBLState.Value == BoardBusinessLogicStates.Fireplace)
                             {
                                 this.boardCmn.ParamsWrite(new[]
                                                               {
                                                                   new ParameterRawData(ParameterNames.HmiOverrideModeRequest
                                                                                        ,
                                                                                        RtdbDataConverter.ToRaw((uint)BoardBusinessLogicStates.Fireplace))
                                                               });
                                 Thread.Sleep(1500);
                             }
                             else if (dataManager.CurrentBLState.Value == BoardBusinessLogicStates.Summer)
                             {
                                 this.boardCmn.ParamsWrite(new[]
                                                               {
                                                                   new ParameterRawData(ParameterNames.HmiOverrideModeRequest
                                                                                        ,
                                                                                        RtdbDataConverter.ToRaw((uint)BoardBusinessLogicStates.Summer))
                                                               });
                                 Thread.Sleep(1500);
                             }
                    this.boardCmn.ParamsWrite(new[]
                        {
                            new ParameterRawData(
                                ParameterNames.HmiOverrideModeRequest,
                                RtdbDataConverter.ToRaw((uint)ms))
                        });
                };
            this.confVm.MainTabViewModel.BoardInfoViewModel.DateTimeChanged+=dt=>this.boardCmn.ParamsWrite(new[]
                {
                    new ParameterRawData(ParameterNames.DateandTimeCommunication, 
                                                     RtdbDataConverter.ToRaw(dt))});
            this.confVm.MainTabViewModel.BoardInfoViewModel.WeekProgramChanged+=wp=>this.boardCmn.ParamsWrite(new[]
                {
                    new ParameterRawData(ParameterNames.LoadWeekProgram, 
                                                     RtdbDataConverter.ToRaw((uint)wp))});
            this.confVm.MainTabViewModel.BoardInfoViewModel.ResetFilterTime +=
                ()=>this.boardCmn.ParamsWrite(
                    new[] { new ParameterRawData(
                                ParameterNames.FilterReset, 
                                RtdbDataConverter.ToRaw(1)) });
            // Settings load and save forward the view model's own parameter lists unchanged. The
            // week program 11 requests go through the methods below.
            this.confVm.SettingsViewModel.SaveRequest+= prd=>boardCmn.ParamsWrite(prd);
            this.confVm.SettingsViewModel.LoadRequest += pns => boardCmn.ParamsOnceRead(pns);
            this.confVm.SettingsViewModel.SaveWp11Request += this.OnSettingsViewModelSaveWp11Request;
            this.confVm.SettingsViewModel.LoadWp11Request += this.OnSettingsViewModelLoadWp11Request;
            this.confVm.PlotViewModel.WatchChanged += this.OnPlotWatchChanged;
            // Calibration is shown only when the system ID contains the Servoflow component, and
            // manual calibration is always shown as its opposite. For example, a Servoflow board
            // shows calibration and hides manual calibration.
            this.dataManager.SystemID.Changed += () =>
                {
                    this.confVm.ManualCalibrationViewModel.IsVisible =
                        !(this.confVm.CalibrationViewModel.IsVisible =
                        this.dataManager.SystemID.CheckComponent(BoardComponents.Servoflow));
                };
            this.dataManager.Components.Changed+=
                () =>
                    {
                        // Uses the non-short-circuit | operator, so both checks run. Demand mode
                        // is visible if either the VOC or the RH sensor component is present.
                        this.confVm.DemandModeViewModel.IsVisible =
                            this.dataManager.Components.CheckComponent(BoardComponents.VocSens) |
                            this.dataManager.Components.CheckComponent(BoardComponents.RhSens);
                    };
            this.dataManager.FirmwareVer.Changed += () =>
                {
                    this.confVm.SoftwareUpgradeViewModel.FirmwareVersion =
                        RtdbDataConverter.GetFirmwareVersion(this.dataManager.FirmwareVer.Value);
                };
            this.boardCmn.LoadProgress += this.BoardCmnLoadProgress;
            this.boardCmn.AlarmLogReaded += this.BoardCmnAlarmLogReaded;
            this.boardCmn.CalibrationLogReaded += this.BoardCmnCalibrationLogReaded;
            this.boardCmn.HistoryLogReaded += this.BoardCmnHistoryLogReaded;
            this.boardCmn.MonitoringEntryReaded += this.OnMonitoringEntryReaded;
            this.boardCmn.WeekProgramReaded +=this.OnBoardCmnOnWeekProgramReaded;
            this.confVm.AlarmLogViewModel.LoadRequestCommand += this.AlarmLogViewModelLoadRequestCommand;
            this.confVm.PlotViewModel.LoadRequestCommand += this.PlotViewModelLoadRequestCommand;
            // Reads the calibration data once and waits 1.2 s before asking for the calibration
            // log, which blocks the raising thread for that time.
            this.confVm.CalibrationViewModel.LoadRequestCommand += a =>
                {
                    boardCmn.ParamsOnceRead(new[] { ParameterNames.CalibrationData });
                    Thread.Sleep(1200);
                    this.CalibrationViewModelLoadRequestCommand(a);
                };

            // Startup order: register the polled parameters, read every enum value once, request
            // week program 11, then call DoWork. DoWork comes last, after all the subscriptions
            // and requests above.
            this.SubscribeToPoll();
            this.boardCmn.ParamsOnceRead((ParameterNames[])Enum.GetValues(typeof(ParameterNames)));
            this.RequestLoadWeekProgram();
            this.boardCmn.DoWork();
        }

        /// <summary>
        /// Does nothing when the WP11SettingIgnore setting is true. Otherwise it announces a
        /// week-program load and writes the program built by the editor view model.
        /// </summary>
        private void OnSettingsViewModelSaveWp11Request()
        {
            if (!Settings.Default.WP11SettingIgnore)
            {
                InstanceManager.Container.Resolve<INotifier>()
                    .Notify(ApplicationEventTypes.LoadStarted, new LoadStartedEventArgs(TargetLoadTypes.WeekProgram));
                boardCmn.WriteWeekProgram(this.confVm.SettingsViewModel.BoardInfoViewModel.WeekProgramEditorViewModel.GetWeek11Program());
            }
        }

        private void OnSettingsViewModelLoadWp11Request()
        {
            this.RequestLoadWeekProgram();
        }

        /// <summary>
        /// Shared by startup and the settings load button. It is skipped under WP11SettingIgnore,
        /// so no LoadStarted is sent and no program is requested.
        /// </summary>
        private void RequestLoadWeekProgram()
        {
            if (!Settings.Default.WP11SettingIgnore)
            {
                InstanceManager.Container.Resolve<INotifier>()
                    .Notify(ApplicationEventTypes.LoadStarted, new LoadStartedEventArgs(TargetLoadTypes.WeekProgram));
                boardCmn.LoadWeekProgram(WeekProgramNumbers.P11);
            }
        }

        /// <summary>
        /// A null program skips the editor update, but LoadEnded is still sent, which closes the
        /// load that RequestLoadWeekProgram announced.
        /// </summary>
        private void OnBoardCmnOnWeekProgramReaded(DayProgramCollection wp)
        {
            if (wp != null)
            {
                this.confVm.SettingsViewModel.BoardInfoViewModel.UpdateWeekProgramEditorDataFromBoard(wp);
            }

            InstanceManager.Container.Resolve<INotifier>()
                .Notify(ApplicationEventTypes.LoadEnded, new InformedEventArgs());
        }

        /// <summary>
        /// Builds the list of periodically read parameters from three sources: a fixed set, the
        /// dependencies of four main-screen view models, and names from the settings string. It
        /// then hands the list to the communicator once as SubscribedParameters.
        /// </summary>
        private void SubscribeToPoll()
        {
            var regs =
                new List<ParameterNames>
                    {
                        ParameterNames.Rh1Data, ParameterNames.Rh2Data, ParameterNames.Rh3Data,
                        ParameterNames.Rh4Data, ParameterNames.Rh5Data, ParameterNames.RhMean,
                        ParameterNames.VocAverageData, ParameterNames.DemandControlDataAirflowSupply,
                        ParameterNames.DemandControlDataAirflowExhaust, ParameterNames.PPM1Data,
                        ParameterNames.Co2Average, ParameterNames.Averagepressure,
                        ParameterNames.Averagetemperature, ParameterNames.DemandControlDataTemperatureSetpoint,
                        ParameterNames.VocOffset, ParameterNames.Offset1, ParameterNames.Offset2,
                        ParameterNames.Offset3, ParameterNames.DateandTime,
                        ParameterNames.LoadWeekProgram, ParameterNames.Co2Offset, ParameterNames.PresentAlarm1,
                        ParameterNames.PresentAlarm2, ParameterNames.PresentAlarm3, ParameterNames.PresentAlarm4,
                        ParameterNames.BlinkOutputExternal, ParameterNames.ResistantTest, ParameterNames.PostHeatingNew,
                        ParameterNames.AfterCooling, ParameterNames.postAfiterCooling, ParameterNames.FilterNotOK,
                        ParameterNames.FrostValueSupplyAir, ParameterNames.FrostValueExhaust,
                        ParameterNames.IdentificationBlinkDurations, ParameterNames.SpoolSpeedExhaust,
                        ParameterNames.CalibrationRequest, ParameterNames.CalibrationData, ParameterNames.ExternalSealOpen,
                        ParameterNames.CoolModeActiveInput, ParameterNames.IdentificationBlinkDigits
                    };
            // The values the main screen shows are polled too, so the diagram and the bars stay live;
            // a value already in the list is read once a pass.
            foreach (IRtdbDependent dependent in new IRtdbDependent[] {this.confVm.MainTabViewModel.DiagramViewModel,
                         this.confVm.MainTabViewModel.BoardInfoViewModel, this.confVm.GeneralInformationViewModel, this.confVm.AlarmsBarViewModel})
            {
                // Except also removes duplicates within a dependency list. ToList fixes the
                // difference before regs grows, so each view model adds only names not yet
                // present.
                regs.AddRange(dependent.GetDependencies().Except(regs).ToList());
            }
            // Empty parts from separators such as "A;;B;" are skipped. Enum.Parse is
            // case-sensitive and also accepts numeric strings. Names parsed here are added without
            // checking for duplicates, so a name already in the list appears twice.
            foreach (var part in Settings.Default.PeriodicallyReadingParameters.Split(';'))
            {
                if (!string.IsNullOrEmpty(part))
                {
                    try
                    {
                        regs.Add((ParameterNames) Enum.Parse(typeof (ParameterNames), part));
                    }
                    catch (Exception ex)
                    {
                        // An unknown name such as "Foo" is logged as a warning and skipped, and
                        // the remaining parts are still parsed.
                        LogManager.GetCurrentClassLogger().WarnException(
                            "Problem with parsing RTDB parameters from config file.", ex);
                    }
                }
            }

            this.boardCmn.ParamsRead(new SubscribedParameters(regs));
        }

        /// <summary>
        /// Each monitoring entry is turned into one chart point and appended, so points accumulate
        /// until the chart is cleared.
        /// </summary>
        private void OnMonitoringEntryReaded(HistoryLogEntry obj)
        {
            this.confVm.PlotViewModel.Chart.Add(ChartDataFactory.CreateData(obj));
        }

        /// <summary>
        /// Toggles monitoring based on the communicator's current state. The chart is cleared only
        /// when monitoring starts, so stopping keeps the points already drawn.
        /// </summary>
        private void OnPlotWatchChanged()
        {
            if (this.boardCmn.IsMonitoring)
            {
                this.boardCmn.StopMonitoring();
            }
            else
            {
                this.confVm.PlotViewModel.Chart.Clear();
                this.boardCmn.StartMonitoring();
            }
        }

        /// <summary>
        /// Opens the serial link at 115200 baud on the given port. Port state changes go straight
        /// to the general information view model.
        /// </summary>
        private void InitBoardMode(string portName)
        {
            var port = new SerialPortWrapper
            {
                PortName = portName,
                BaudRate = 115200
            };
            port.StateChanged += this.confVm.GeneralInformationViewModel.UpdateTransportState;

            // The communicator gets the view model's dispatcher along with the Modbus transport,
            // and the local variable keeps its concrete type for the observer registration below.
            var boardCommunicator = new BoardCommunicator(new ModbusSerialTransport(port), 1, this.confVm.Dispatcher);
            this.boardCmn = boardCommunicator;
            // Subscribed here rather than in Init so the handler is attached as soon as the
            // communicator exists, in both modes.
            this.boardCmn.ParamsDataReaded += this.BoardCmnParamsDataReaded;

            // Only board mode registers the communicator as an observer; demo mode does not.
            InstanceManager.Container.Resolve<IActionDistributor>().RegisterObserver(boardCommunicator);
        }

        /// <summary>
        /// Uses the demo communicator and shows the demo board name from resources with an empty
        /// serial number.
        /// </summary>
        private void InitDemoMode()
        {
            this.boardCmn = new DemoBoardCommunicator();
            this.boardCmn.ParamsDataReaded += this.BoardCmnParamsDataReaded;
            this.confVm.GeneralInformationViewModel.BoardName = Resources.General_DemoName;
            this.confVm.GeneralInformationViewModel.BoardSerialNumber = string.Empty;
        }

        /// <summary>
        /// Writes each raw value into the database in array order, and an empty array changes
        /// nothing. This is the only path in this class that moves board data into the database.
        /// </summary>
        private void BoardCmnParamsDataReaded(ParameterRawData[] obj)
        {
            foreach (var data in obj)
            {
                this.rtdb.SetNewData(data);
            }
        }

        /// <summary>
        /// Forwards the communicator's progress value unchanged to the notifier as
        /// LoadProgressChanged.
        /// </summary>
        private void BoardCmnLoadProgress(int progress)
        {
            InstanceManager.Container.Resolve<INotifier>()
                .Notify(
                    ApplicationEventTypes.LoadProgressChanged,
                    new LoadProgressChangedEventArgs(progress));
        }

        /// <summary>
        /// Each log handler gives its storage to the owning view model first and only then sends
        /// LoadEnded, so the view holds the data when the load is reported finished.
        /// </summary>
        private void BoardCmnHistoryLogReaded(object sender, HistoryLogReadedEventArgs arg)
        {
            this.confVm.PlotViewModel.UpdateLogData(arg.Storage);
            InstanceManager.Container.Resolve<INotifier>()
                .Notify(ApplicationEventTypes.LoadEnded, new InformedEventArgs());
        }

        private void BoardCmnCalibrationLogReaded(object sender, CalibrationLogReadedEventArgs arg)
        {
            this.confVm.CalibrationViewModel.UpdateLogData(arg.Storage);
            InstanceManager.Container.Resolve<INotifier>()
                .Notify(ApplicationEventTypes.LoadEnded, new InformedEventArgs());
        }

        private void BoardCmnAlarmLogReaded(object sender, AlarmLogReadedEventArgs arg)
        {
            this.confVm.AlarmLogViewModel.UpdateLogData(arg.Storage);
            InstanceManager.Container.Resolve<INotifier>()
                .Notify(ApplicationEventTypes.LoadEnded, new InformedEventArgs());
        }

        /// <summary>
        /// The load result is written back into args so the caller can read it, and LoadStarted is
        /// sent only if the request was accepted.
        /// </summary>
        private void CalibrationViewModelLoadRequestCommand(LoadRequestCommandEventArgs args)
        {
            args.RequestResult = boardCmn.LoadLog(LogKind.Calibration);
            OnLoadLogStarted(args, TargetLoadTypes.Calibration);
        }

        private void PlotViewModelLoadRequestCommand(LoadRequestCommandEventArgs args)
        {
            args.RequestResult = boardCmn.LoadLog(LogKind.History);
            OnLoadLogStarted(args, TargetLoadTypes.History);
        }

        private void AlarmLogViewModelLoadRequestCommand(LoadRequestCommandEventArgs args)
        {
            args.RequestResult = boardCmn.LoadLog(LogKind.Alarm);
            OnLoadLogStarted(args, TargetLoadTypes.Alarms);
        }

        /// <summary>
        /// Any result other than Accepted sends no notification. In that case no LoadStarted is
        /// sent, and no LoadEnded from the log handlers would follow it.
        /// </summary>
        private static void OnLoadLogStarted(LoadRequestCommandEventArgs args, TargetLoadTypes target)
        {
            if (args.RequestResult == LogReadRequestResult.Accepted)
            {
                InstanceManager.Container.Resolve<INotifier>()
                               .Notify(
                                   ApplicationEventTypes.LoadStarted,
                                   new LoadStartedEventArgs(target));
            }
        }
    }
}
