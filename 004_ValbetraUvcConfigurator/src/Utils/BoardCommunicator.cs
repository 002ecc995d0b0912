/*
 * Drives communication with one board from a single background thread. Public methods only record
 * requests in fields guarded by syncObj: parameter writes, one-off and subscribed reads, week
 * program read and write, log loads, and monitoring on or off. Work consumes those requests once
 * per paced cycle. Each parameter sits in two registers that start at its enum value times two,
 * low word first. Results go through the dispatcher with BeginInvoke, so subscribers run on its
 * thread and never on the worker. DoWork starts the thread, and EndWork or an application close
 * notification stops it at the start of the next cycle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;
using Valbetra.Uvc.Configurator.DeviceLogsManager;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Core.Exceptions;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Logs;
using Valbetra.Uvc.Rtdb.Models;
using Melbeto.Communication.Core;
using Melbeto.Communication.Modbus.DataTypes;
using Melbeto.Communication.Modbus.Messages;
using NLog;

namespace Valbetra.Uvc.Configurator.Utils
{
    /// <summary>
    /// Exposes its close listener through InformedObjects. The listener reacts to
    /// ApplicationCloseRequest by setting the same cancel flag that EndWork sets.
    /// </summary>
    public class BoardCommunicator : IBoardCommunicator, IObserver
    {
        private const int TotalNumberForLoadWeekProgram = 168;

        private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The transport is used only from the worker thread, either directly in the Work methods
        /// or through the log reader. Callers on other threads never send on it themselves.
        /// </summary>
        private readonly ITransport transport;
        private readonly Thread thread;
       
        private readonly WorkTimeController wtc;
        private readonly PlotTimeController ptc;
        
        /// <summary>
        /// Guards every field shared between callers and the worker thread: the request queues, the
        /// busy flags, the subscribed set, the pending program, the monitoring flag and the cancel
        /// flag.
        /// </summary>
        private readonly object syncObj;

        /// <summary>
        /// Replaced as a whole by ParamsRead. WorkRead takes a reference under the lock and then
        /// reads outside it.
        /// </summary>
        private SubscribedParameters subscribedParameterSet;

        private readonly HistoryParser historyParser = new HistoryParser();  

        /// <summary>
        /// Checked only at the top of the loop in Work, so a cycle that has already started runs to
        /// its end before the thread returns.
        /// </summary>
        private bool isCancel;

        private readonly byte modbusSlaveAddress;

        private readonly Dispatcher dispatcher;

        /// <summary>
        /// Parameters to read a single time in the next WorkReadOnce. WorkWrite also adds every
        /// written name here, so each write is followed by a read-back.
        /// </summary>
        private readonly List<ParameterNames> onceParams;
        /// <summary>
        /// Pending writes, drained in full by WorkWrite at the start of each cycle.
        /// </summary>
        private readonly List<ParameterRawData> writeParams;

        private readonly InformedObject[] infoObjects;

        /// <summary>
        /// The order here is the order of the monitoringDataBuffer slots and of the arguments
        /// passed to ParseEntry. Slot 0 is Temp_TA and slot 28 is Pressure_FilterCounter, giving 29
        /// entries.
        /// </summary>
        private readonly ParameterNames[] monitoringParameters;

        /// <summary>
        /// Slots keep their last good value between monitoring passes, so a failed read reuses what
        /// an earlier pass stored.
        /// </summary>
        private readonly RawData[] monitoringDataBuffer;

        /// <summary>
        /// Set by LoadLog and cleared in the finally block of WorkLogRead. While it is set, further
        /// LoadLog calls are rejected.
        /// </summary>
        private bool isLogBusy;

        private LogReader logReader;
        private LogKind logKind;

        /// <summary>
        /// Set by LoadWeekProgram and also by WriteWeekProgram. The same cycle therefore reads the
        /// program back right after writing it.
        /// </summary>
        private bool isWeekReadBusy;
        /// <summary>
        /// Non-null while a week program write is waiting. WorkWeekProgWrite takes it and sets it
        /// back to null.
        /// </summary>
        private DayProgramCollection writtenProgram;

        private bool isMonitoring;

        public BoardCommunicator(ITransport transport, byte modbusSlaveAddress, Dispatcher dispatcher)
        {
            if (transport == null)
                throw new ArgumentNullException("transport");
            if (dispatcher == null)
                throw new ArgumentNullException("dispatcher");

            this.transport = transport;
            this.modbusSlaveAddress = modbusSlaveAddress;
            this.dispatcher = dispatcher;

            syncObj = new object();

            // Each worker cycle is padded to at least 1000 ms. Monitoring fires only when more
            // than 1500 ms have passed since its previous pass.
            wtc = new WorkTimeController(1000);
            ptc = new PlotTimeController(1500);

            // A background thread, so it does not keep the process alive. It copies the creating
            // thread's cultures, so formatting on the worker matches the caller's.
            thread = new Thread(Work)
                         {
                             IsBackground = true,
                             Name = "BoardCommunicationTherad",
                             CurrentCulture = Thread.CurrentThread.CurrentCulture,
                             CurrentUICulture = Thread.CurrentThread.CurrentUICulture
                         };

            // Starts empty, so WorkRead does nothing until ParamsRead supplies a set.
            subscribedParameterSet = new SubscribedParameters(new ParameterNames[0]);

            isCancel = false;

            onceParams = new List<ParameterNames>();
            writeParams = new List<ParameterRawData>();

            isMonitoring = false;

            infoObjects = new[] {new InformedObject(ApplicationEventTypes.ApplicationCloseRequest)};
            // The close notification sets the same cancel flag as EndWork, under the same lock.
            infoObjects[0].Informed +=
                (s, a) =>
                    {
                        lock (syncObj)
                            isCancel = true;
                    };

            monitoringParameters = new[]
                                       {
                                           ParameterNames.Temp_TA,
                                           ParameterNames.Temp_TB,
                                           ParameterNames.Temp_TC_TO,
                                           ParameterNames.Temp_TD_TI,
                                           ParameterNames.Temp_TE_TOANogreb,
                                           ParameterNames.Alm_StatusA5,
                                           ParameterNames.Alm_StatusA6,
                                           ParameterNames.Alm_StatusA7,
                                           ParameterNames.Alm_StatusA8,
                                           ParameterNames.Alarm_StatusD5,
                                           ParameterNames.Alarm_StatusD6,
                                           ParameterNames.Alarm_StatusD7,
                                           ParameterNames.Alarm_StatusD8,
                                           ParameterNames.Alarm_StatusD9,
                                           ParameterNames.Alarm_StatusD10,
                                           ParameterNames.Alarm_StatusD11,
                                           ParameterNames.Alarm_StatusD12,
                                           ParameterNames.Alarm_StatusD13,
                                           ParameterNames.Alarm_StatusD14,
                                           ParameterNames.Alarm_StatusD15,
                                           ParameterNames.Alarm_StatusD16,
                                           ParameterNames.Daily0_Day,
                                           ParameterNames.Daily0_Month,
                                           ParameterNames.Daily0_Year,
                                           ParameterNames.Daily0_Hour,
                                           ParameterNames.S_1_N,
                                           ParameterNames.TRC_TimeAlarm,
                                           ParameterNames.StartCounter_Alarm,
                                           ParameterNames.Pressure_FilterCounter,
                                       };

            // The buffer length is tied to monitoringParameters, which keeps the indexes used by
            // WorkMonitoring in range.
            monitoringDataBuffer = new RawData[monitoringParameters.Length];

            isWeekReadBusy = false;
            writtenProgram = null;
        }

        #region Interface implementation

        /// <summary>
        /// Records the request and returns at once. WorkLogRead performs the read on the worker
        /// thread. A second request made while one is pending or running is rejected rather than
        /// queued.
        /// </summary>
        public LogReadRequestResult LoadLog(LogKind targetLogKind)
        {
            lock (syncObj)
            {
                if (isLogBusy)
                    return LogReadRequestResult.Rejected;

                logKind = targetLogKind;
                isLogBusy = true;
                return LogReadRequestResult.Accepted;
            }
        }

        /// <summary>
        /// Any program number other than P11 throws before any state changes. A request made while
        /// a read is already pending is dropped silently, and the caller gets the single
        /// WeekProgramReaded event of the pending read.
        /// </summary>
        public void LoadWeekProgram(WeekProgramNumbers numberOfProgram)
        {
            if (numberOfProgram != WeekProgramNumbers.P11)
                throw new UvcException("Loading of week programs except #11 not implemented. Only #11 support.");

            lock (syncObj)
            {
                if (isWeekReadBusy)
                    return;

                isWeekReadBusy = true;
            }
        }

        /// <summary>
        /// Only one write can be pending. A call made while an earlier program is still queued
        /// returns without storing anything.
        /// </summary>
        public void WriteWeekProgram(DayProgramCollection prog)
        {
            if (prog == null)
                throw new ArgumentNullException("prog");

            lock (syncObj)
            {
                if (writtenProgram != null)
                    return;

                // Stores the result of Clone rather than the caller's instance, then sets
                // isWeekReadBusy so the written program is read back after the write.
                writtenProgram = (DayProgramCollection) prog.Clone();
                isWeekReadBusy = true;
            }
        }

        /// <summary>
        /// Starts the worker thread. Thread.Start throws ThreadStateException if called a second
        /// time on the same thread.
        /// </summary>
        public void DoWork()
        {
            thread.Start();
        }

        /// <summary>
        /// Only sets the flag. The thread stops at the start of its next cycle and is not joined
        /// here.
        /// </summary>
        public void EndWork()
        {
            lock (syncObj)
                isCancel = true;
        }

        /// <summary>
        /// Every event is raised through dispatcher.BeginInvoke. Handlers run later on the
        /// dispatcher thread, and the worker does not wait for them.
        /// </summary>
        public event AlarmLogReadedEventHandler AlarmLogReaded;
        public event HistoryLogReadedEventHandler HistoryLogReaded;
        public event CalibrationLogReadedEventHandler CalibrationLogReaded;
        public event Action<DayProgramCollection> WeekProgramReaded;
        public event LoadProgressEventHandler LoadProgress;
        public event Action<HistoryLogEntry> MonitoringEntryReaded;
        public event Action<ParameterRawData[]> ParamsDataReaded;

        #endregion

        #region Workers

        /// <summary>
        /// The steps run in a fixed order each cycle. Writes come before WorkReadOnce so the
        /// read-back of written values happens in the same cycle, and the program write comes
        /// before the program read for the same reason.
        /// </summary>
        private void Work()
        {
            while (true)
            {
                lock (syncObj)
                    if (isCancel) return;

                // The first call returns at once. Later calls sleep off whatever remains of 1000
                // ms since the previous call. For example, if a cycle's work took 300 ms, the
                // worker sleeps 700 ms.
                wtc.WaitIfNeeded();

                WorkWrite();
                WorkReadOnce();
                WorkRead();
                WorkWeekProgWrite();
                WorkWeekProgRead();
                WorkLogRead();
                WorkMonitoring();
            }
        }

        /// <summary>
        /// The flag is only checked under the lock. The read itself runs outside it, so callers are
        /// not blocked during the 21 register reads.
        /// </summary>
        private void WorkWeekProgRead()
        {
            lock (syncObj)
            {
                if (!isWeekReadBusy) return;
            }

            try
            {
                var newProg = DayProgramCollection.CreateEmpty();

                // Each day is stored in three parameters, suffixed _0 to _2. Any failed read
                // throws and abandons the whole program, leading to the catch below.
                var mon0 = ReadParameterFromRtdb(ParameterNames.DayProgram_Monday_0);
                var mon1 = ReadParameterFromRtdb(ParameterNames.DayProgram_Monday_1);
                var mon2 = ReadParameterFromRtdb(ParameterNames.DayProgram_Monday_2);

                var tue0 = ReadParameterFromRtdb(ParameterNames.DayProgram_Tuesday_0);
                var tue1 = ReadParameterFromRtdb(ParameterNames.DayProgram_Tuesday_1);
                var tue2 = ReadParameterFromRtdb(ParameterNames.DayProgram_Tuesday_2);

                var wed0 = ReadParameterFromRtdb(ParameterNames.DayProgram_Wednesday_0);
                var wed1 = ReadParameterFromRtdb(ParameterNames.DayProgram_Wednesday_1);
                var wed2 = ReadParameterFromRtdb(ParameterNames.DayProgram_Wednesday_2);

                var thu0 = ReadParameterFromRtdb(ParameterNames.DayProgram_Thursday_0);
                var thu1 = ReadParameterFromRtdb(ParameterNames.DayProgram_Thursday_1);
                var thu2 = ReadParameterFromRtdb(ParameterNames.DayProgram_Thursday_2);

                var fri0 = ReadParameterFromRtdb(ParameterNames.DayProgram_Friday_0);
                var fri1 = ReadParameterFromRtdb(ParameterNames.DayProgram_Friday_1);
                var fri2 = ReadParameterFromRtdb(ParameterNames.DayProgram_Friday_2);

                var sat0 = ReadParameterFromRtdb(ParameterNames.DayProgram_Saturday_0);
                var sat1 = ReadParameterFromRtdb(ParameterNames.DayProgram_Saturday_1);
                var sat2 = ReadParameterFromRtdb(ParameterNames.DayProgram_Saturday_2);

                var sun0 = ReadParameterFromRtdb(ParameterNames.DayProgram_Sunday_0);
                var sun1 = ReadParameterFromRtdb(ParameterNames.DayProgram_Sunday_1);
                var sun2 = ReadParameterFromRtdb(ParameterNames.DayProgram_Sunday_2);

                // Each day is converted from its three raw parameters. The result is raised only
                // after all seven days have been read.
                newProg[DayOfWeek.Monday] = DayProgramUtility.Convert(mon0, mon1, mon2);
                newProg[DayOfWeek.Tuesday] = DayProgramUtility.Convert(tue0, tue1, tue2);
                newProg[DayOfWeek.Wednesday] = DayProgramUtility.Convert(wed0, wed1, wed2);
                newProg[DayOfWeek.Thursday] = DayProgramUtility.Convert(thu0, thu1, thu2);
                newProg[DayOfWeek.Friday] = DayProgramUtility.Convert(fri0, fri1, fri2);
                newProg[DayOfWeek.Saturday] = DayProgramUtility.Convert(sat0, sat1, sat2);
                newProg[DayOfWeek.Sunday] = DayProgramUtility.Convert(sun0, sun1, sun2);

                RaiseWeekProgramReaded(newProg);
            }
            catch (Exception ex)
            {
                // A failed read is reported to subscribers as a null program, so a waiting caller
                // still gets an answer.
                RaiseWeekProgramReaded(null);
                logger.Error("Week program not read", ex);
            }
            finally
            {
                // Clearing the flag in finally lets a later LoadWeekProgram start a new read
                // whether this one succeeded or failed.
                lock (syncObj)
                {
                    isWeekReadBusy = false;
                }
            }
        }

        /// <summary>
        /// Takes the pending program and clears the slot under the lock. A new WriteWeekProgram can
        /// then be accepted while this one is being sent.
        /// </summary>
        private void WorkWeekProgWrite()
        {
            DayProgramCollection newProg;

            lock (syncObj)
            {
                if (writtenProgram == null) return;

                newProg = writtenProgram;
                writtenProgram = null;
            }

            // Each day is converted into parameter writes, and they are sent in order from Monday
            // to Sunday.
            var prgs = new List<ParameterRawData>();

            prgs.AddRange(DayProgramUtility.Convert(newProg[DayOfWeek.Monday], DayOfWeek.Monday));
            prgs.AddRange(DayProgramUtility.Convert(newProg[DayOfWeek.Tuesday], DayOfWeek.Tuesday));
            prgs.AddRange(DayProgramUtility.Convert(newProg[DayOfWeek.Wednesday], DayOfWeek.Wednesday));
            prgs.AddRange(DayProgramUtility.Convert(newProg[DayOfWeek.Thursday], DayOfWeek.Thursday));
            prgs.AddRange(DayProgramUtility.Convert(newProg[DayOfWeek.Friday], DayOfWeek.Friday));
            prgs.AddRange(DayProgramUtility.Convert(newProg[DayOfWeek.Saturday], DayOfWeek.Saturday));
            prgs.AddRange(DayProgramUtility.Convert(newProg[DayOfWeek.Sunday], DayOfWeek.Sunday));

            try
            {
                // The first failed write throws out of the loop, so the remaining days are not
                // sent.
                foreach (var prog in prgs)
                {
                    WriteParameterToRtdb(prog);
                }
            }
            catch (Exception ex)
            {
                // The read-back queued with the write shows what the board now holds.
                logger.Error("Week program not write to RTDB", ex);
            }
        }

        /// <summary>
        /// Runs only when monitoring is on and the plot timer allows it. With 1000 ms cycles, the
        /// timer reads about 1000 ms at the next check (1000 is not above 1500, so it skips) and
        /// about 2000 ms at the one after (it runs). That gives roughly one entry every two cycles.
        /// </summary>
        private void WorkMonitoring()
        {
            lock (syncObj)
            {
                if (!isMonitoring) return;
            }

            if (!ptc.IsReady()) return;

            for (var i = 0; i < monitoringParameters.Length; ++i)
            {
                var name = monitoringParameters[i];
                try
                {
                    // Reads two registers starting at the parameter's enum value times two, the
                    // same addressing that ReadParameterFromRtdb uses.
                    var request = new X03RtuRequestMessage(modbusSlaveAddress, new Word((int)name * 2), new Word(2));
                    var requestBytes = request.ToBytes();

                    var responseBytes = transport.Send(requestBytes);
                    var result = MessageParser.TryParseToX03RtuResponse(responseBytes);

                    if (!result.IsException)
                    {
                        var response = (X03RtuResponseMessage)result.Message;

                        // Register 0 holds the low word and register 1 the high word. RawData
                        // takes them as high first, then low.
                        var lowWord = (ushort)response.RegistersData[0];
                        var highWord = (ushort)response.RegistersData[1];

                        monitoringDataBuffer[i] = new RawData(highWord, lowWord);
                    }
                    else
                    {
                        // Board exception replies and transport failures are logged per parameter,
                        // and the loop moves on. The slot keeps whatever it held before.
                        logger.Warn("Board ansver parsing error.", result.Exception);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Board ansver parsing error.", ex);
                }
            }

            // Buffer slots 0 to 28 are passed in the order of monitoringParameters, with the
            // current local time as a Unix timestamp. A HistoryLogEntry is built and raised even
            // if some reads in this pass failed.
            var entryHistory = historyParser.ParseEntry(DateTimeConverter.ConvertToUnixTimestamp(DateTime.Now), monitoringDataBuffer[0], monitoringDataBuffer[1],
                                                       monitoringDataBuffer[2], monitoringDataBuffer[3], monitoringDataBuffer[4], monitoringDataBuffer[5],monitoringDataBuffer[6],
                                                       monitoringDataBuffer[7], monitoringDataBuffer[8], monitoringDataBuffer[9], monitoringDataBuffer[10], monitoringDataBuffer[11], 
                                                       monitoringDataBuffer[12],monitoringDataBuffer[13],monitoringDataBuffer[14], monitoringDataBuffer[15],monitoringDataBuffer[16],
                                                       monitoringDataBuffer[17],monitoringDataBuffer[18],monitoringDataBuffer[19],monitoringDataBuffer[20],monitoringDataBuffer[21], 
                                                       monitoringDataBuffer[22],monitoringDataBuffer[23],monitoringDataBuffer[24],monitoringDataBuffer[25], monitoringDataBuffer[26],
                                                       monitoringDataBuffer[27],monitoringDataBuffer[28]);
            RaiseMonitoringEntryReaded(entryHistory);
        }

        /// <summary>
        /// The queue is drained under the lock, and writing happens outside it so callers can keep
        /// queuing.
        /// </summary>
        private void WorkWrite()
        {
            ParameterRawData[] parCollection;

            lock (syncObj)
            {
                if (writeParams.Count == 0)
                    return;
                
                parCollection = writeParams.ToArray();
                writeParams.Clear();

                // Queues a read-back of each written parameter for the WorkReadOnce call that
                // follows in the same cycle.
                foreach (var par in parCollection)
                    onceParams.Add(par.Name);
            }

            // Each parameter is written on its own. A failure is logged and the remaining writes
            // continue.
            for (var i = 0; i < parCollection.Length; i++)
            {
                try
                {
                    WriteParameterToRtdb(parCollection[i]);
                }
                catch (Exception ex)
                {
                    logger.Fatal("Parameter value not write to RTBD", ex);
                }
            }
        }
        
        private void WriteParameterToRtdb(ParameterRawData prd)
        {
            var name = prd.Name;
            // The parameter's enum value times two gives the first of its two registers. For
            // example, value 7 gives register 14, with the low word in 14 and the high word in 15.
            var regAddress = (int)name*2;
            var data = prd.Data;
            // The low word is sent first, matching the reads, which take register 0 as the low
            // word.
            var registers = new[]{new Word(data.Low), new Word(data.High)};

            var request = new X10RtuRequestMessage(modbusSlaveAddress, new Word(regAddress), new Word(2), registers);
            var requestBytes = request.ToBytes();

            var response = transport.Send(requestBytes);
            var result = MessageParser.TryParseToX10RtuResponse(response);

            if (!result.IsException)
            {
                var responseMessage = (X10RtuResponseMessage) result.Message;

                // The reply must echo the start address and a quantity of 2. For a write to
                // register 14, anything but StartingAddress 14 and QuantityOfRegisters 2 is
                // treated as a failed write.
                if (responseMessage.StartingAddress != regAddress || responseMessage.QuantityOfRegisters != 2)
                {
                    throw new UvcException("Parameter value was not write to DB.");
                }
            }
            else
            {
                // The exception is rethrown as is. WorkWrite logs it per parameter and continues,
                // while WorkWeekProgWrite logs it and stops the program write.
                throw result.Exception;
            }
        }

        /// <summary>
        /// Takes and clears the queued names under the lock. Every queued name is read once, and
        /// duplicates are read once per entry.
        /// </summary>
        private void WorkReadOnce()
        {
            ParameterNames[] parameters;
            lock (syncObj)
            {
                if (onceParams.Count == 0)
                    return;
                parameters = onceParams.ToArray();
                onceParams.Clear();
            }

            // The slot for a failed read stays unset, and the array is still raised with the same
            // length and order as the queued names.
            var data = new ParameterRawData[parameters.Length];

            for (var i = 0; i < parameters.Length; i++)
            {
                var name = parameters[i];
                try
                {
                    var request = new X03RtuRequestMessage(modbusSlaveAddress, new Word((int)name * 2), new Word(2));
                    var requestBytes = request.ToBytes();

                    var responseBytes = transport.Send(requestBytes);
                    var result = MessageParser.TryParseToX03RtuResponse(responseBytes);

                    if(!result.IsException)
                    {
                        var response = (X03RtuResponseMessage)result.Message;

                        var lowWord = (ushort) response.RegistersData[0];
                        var highWord = (ushort) response.RegistersData[1];

                        data[i] = new ParameterRawData(name, new RawData(highWord, lowWord));
                    }
                    else
                    {
                        logger.Warn("Board ansver parsing error.", result.Exception);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Board ansver parsing error.", ex);
                }
            }

            // Raised even when every read failed, so subscribers may receive unset slots.
            OnParamsDataReaded(data);
        }

        /// <summary>
        /// The set is read again on every cycle for as long as it stays subscribed. A null set is
        /// skipped, the same as an empty one.
        /// </summary>
        private void WorkRead()
        {
            SubscribedParameters targetSet;
            lock (syncObj)
                targetSet = subscribedParameterSet;

            if (targetSet != null && targetSet.Length > 0)
            {
                var data = new ParameterRawData[targetSet.Length];
                
                for (var i = 0; i < targetSet.Length; i++)
                {
                    var name = targetSet[i];
                    try
                    {
                        // A failure leaves this slot unset and is logged as a warning. The other
                        // parameters are still read and raised.
                        data[i] = ReadParameterFromRtdb(name);
                    }
                    catch(Exception ex)
                    {
                        logger.Warn("Error with read parameter", ex);
                    }
                }

                OnParamsDataReaded(data);
            }
        }

        /// <summary>
        /// Any exception from sending or parsing reaches the caller. WorkRead logs it and leaves
        /// that slot unset, while WorkWeekProgRead abandons the whole program.
        /// </summary>
        private ParameterRawData ReadParameterFromRtdb(ParameterNames pn)
        {
            var request = new X03RtuRequestMessage(modbusSlaveAddress, new Word((int)pn * 2), new Word(2));
            var requestBytes = request.ToBytes();

            var responseBytes = transport.Send(requestBytes);
            var response = MessageParser.ParseToX03RtuResponse(responseBytes);

            var lowWord = (ushort)response.RegistersData[0];
            var highWord = (ushort)response.RegistersData[1];

            return new ParameterRawData(pn, new RawData(highWord, lowWord));
        }

        private void WorkLogRead()
        {
            if (isLogBusy)
            {
                // The finally block below clears logReader, so a new reader matching the requested
                // kind is built for each accepted request.
                if (logReader == null)
                {
                    switch (logKind)
                    {
                        case LogKind.Alarm:
                            logReader = new AlarmsReader();
                            break;
                        case LogKind.History:
                            logReader = new HistoryReader();
                            break;
                        case LogKind.Calibration:
                            logReader=new CalibrationReader();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                try
                {
                    // Progress from the reader is forwarded to LoadProgress while the device read
                    // runs. The handler is detached once the read returns.
                    var master = new ProgressMaster();
                    master.ProgressChanged += RaiseLoadProgress;
                    logReader.SetDevice(transport);
                    logReader.ReadDataFromDevice(master);
                    master.ProgressChanged -= RaiseLoadProgress;

                    switch (logKind)
                    {
                        case LogKind.Alarm:
                            var alParser = new AlarmsParser();
                            var alarms = alParser.ParseData(logReader.GetOutBuffer());
                            // The handler is copied to a local before the null check, so the
                            // delegate invoked later on the dispatcher is the one that was
                            // checked.
                            var ah = AlarmLogReaded;
                            if (ah != null)
                            {
                                dispatcher.BeginInvoke((Action)(() =>ah(this, new AlarmLogReadedEventArgs(alarms))));
                            }
                            break;
                        case LogKind.History:
                            var hsParser = new HistoryParser();
                            var history = hsParser.ParseData(logReader.GetOutBuffer());
                            var hh = HistoryLogReaded;
                            if (hh != null)
                            {
                                dispatcher.BeginInvoke((Action)(() => hh(this, new HistoryLogReadedEventArgs(history))));
                            }
                            break;
                        case LogKind.Calibration:
                            var csParser=new CalibrationParser();
                            var calibration = csParser.ParseData(logReader.GetOutBuffer());
                            var ch = CalibrationLogReaded;
                            if (ch != null)
                            {
                                dispatcher.BeginInvoke((Action)(() => ch(this, new CalibrationLogReadedEventArgs(calibration))));
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Log data not read", ex);
                }
                finally
                {
                    // Clearing both fields in finally lets the next LoadLog be accepted whether
                    // the read succeeded or failed.
                    lock (syncObj)
                    {
                        logReader = null;
                        isLogBusy = false;
                    }
                }
            }
        }
        #endregion

        #region This class only

        /// <summary>
        /// Replaces the subscribed set from the next cycle on. Passing null or an empty set stops
        /// the periodic reads.
        /// </summary>
        public void ParamsRead(SubscribedParameters prmSet)
        {
            lock(syncObj)
                subscribedParameterSet = prmSet;
        }

        /// <summary>
        /// Names are appended, so repeated calls before a cycle runs are all read. List.AddRange
        /// throws ArgumentNullException for a null sequence.
        /// </summary>
        public void ParamsOnceRead(IEnumerable<ParameterNames> prms)
        {
            lock(syncObj)
                onceParams.AddRange(prms);
        }

        /// <summary>
        /// Appends to the pending writes. Each value is then written and read back in the next
        /// cycle.
        /// </summary>
        public void ParamsWrite(IEnumerable<ParameterRawData> writeData)
        {
            lock(syncObj)
                writeParams.AddRange(writeData);
        }

        public void StartMonitoring()
        {
            lock (syncObj)
                isMonitoring = true;
        }

        /// <summary>
        /// Resetting the plot timer makes the first IsReady after a later StartMonitoring return
        /// true, so monitoring resumes without waiting 1500 ms.
        /// </summary>
        public void StopMonitoring()
        {
            lock (syncObj)
            {
                isMonitoring = false;
                ptc.Stop();
            }
        }

        public bool IsMonitoring
        {
            get
            {
                lock (syncObj)
                    return isMonitoring;
            }
        }

        /// <summary>
        /// Holds a single listener for ApplicationCloseRequest, which sets the cancel flag.
        /// </summary>
        public IEnumerable<IInformedObject> InformedObjects
        {
            get { return infoObjects; }
        }

        #endregion

        #region Event raisers

        /// <summary>
        /// Captures the handler before posting it. Subscribers attached after this point do not
        /// receive this entry.
        /// </summary>
        private void RaiseMonitoringEntryReaded(HistoryLogEntry entry)
        {
            var handler = MonitoringEntryReaded;
            if (handler != null)
            {
                dispatcher.BeginInvoke((Action)(() => handler(entry)));
            }
        }

        /// <summary>
        /// A null argument means the week program read failed.
        /// </summary>
        private void RaiseWeekProgramReaded(DayProgramCollection wpc)
        {
            var handler = WeekProgramReaded;
            if (handler != null)
            {
                dispatcher.BeginInvoke((Action)(() => handler(wpc)));
            }
        }

        private void OnParamsDataReaded(IEnumerable<ParameterRawData> prd)
        {
            var handler = ParamsDataReaded;
            if (handler != null)
            {
                // ToArray runs when the dispatcher invokes the delegate, which happens after the
                // worker has finished filling the array.
                dispatcher.BeginInvoke((Action)(() => handler(prd.ToArray())));
            }
        }

        /// <summary>
        /// Called on the worker thread by the progress master, and posted to the dispatcher.
        /// </summary>
        private void RaiseLoadProgress(int progress)
        {
            var handler = LoadProgress;
            if (handler != null)
            {
                dispatcher.BeginInvoke((Action) (() => handler(progress)));
            }
        }
        #endregion

        #region BoardCommunicator structures

        /// <summary>
        /// Paces the worker loop. It measures time from one WaitIfNeeded call to the next, so every
        /// step of a cycle counts toward the interval.
        /// </summary>
        internal class WorkTimeController
        {
            private readonly Stopwatch sw;
            private readonly int timerange;


            public WorkTimeController(int timerange)
            {
                this.timerange = timerange;
                sw = new Stopwatch();
            }

            public void WaitIfNeeded()
            {
                // If the previous cycle already took the whole interval or longer, for example
                // 1200 ms against 1000, there is no sleep.
                if (sw.IsRunning)
                {
                    sw.Stop();
                    var time = sw.ElapsedMilliseconds;
                    if (time < timerange)
                    {
                        Thread.Sleep((int) (timerange - time));
                    }
                }
                // Restarting here begins the next interval after any sleep, so sleep time is not
                // counted against the next cycle.
                sw.Reset();
                sw.Start();
            }
        }

        /// <summary>
        /// Throttles monitoring passes. It returns true only when more than the interval has passed
        /// since the last true.
        /// </summary>
        private sealed class PlotTimeController
        {
            private readonly Stopwatch sw;
            private readonly int timerange;
            
            public PlotTimeController(int timerange)
            {
                this.timerange = timerange;
                sw = new Stopwatch();
            }

            public bool IsReady() 
            {
                // A stopped stopwatch also occurs after Stop, so the first check following
                // StopMonitoring returns true at once.
                if ( ! sw.IsRunning) //Это первый запуск
                {
                    sw.Start();
                    return true;
                }

                // The stopwatch is paused only to read the elapsed time. A false result resumes it
                // without resetting, so the time accumulates toward the interval.
                sw.Stop();
                var time = sw.ElapsedMilliseconds;
                if (time <= timerange)
                {
                    sw.Start();
                    return false;
                }

                // More than the interval has passed, so a new interval starts from this moment.
                sw.Reset();
                sw.Start();
                return true;
            }

            /// <summary>
            /// Leaves the stopwatch stopped at zero, which IsReady treats as a fresh start.
            /// </summary>
            public void Stop()
            {
                sw.Reset();
                sw.Stop();
            }
        }
        
        #endregion
    }
}
