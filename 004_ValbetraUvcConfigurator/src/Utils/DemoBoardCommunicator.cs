/*
 * Simulates a board connection in memory, holding every parameter value in a DemoStorage that is
 * seeded from an XML application resource when DoWork runs. A Windows Forms timer ticks once a
 * second. On each tick it applies queued writes, reports the subscribed parameters and any one-off
 * read requests through ParamsDataReaded, and lets the log loader advance. The week program is
 * kept in a local collection and raised back to listeners whenever it is loaded or written.
 * DemoStorage gives each parameter an entry starting at raw 0, and a few parameters get getter or
 * setter delegates that imitate device side effects.
 */
namespace Valbetra.Uvc.Configurator.Utils
{
	#region Using Directives

	using System;
	using System.Windows;
	using System.ComponentModel;
	using System.Windows.Resources;
	using System.Xml.Linq;
	using C = Valbetra.Uvc.Core;
	using Valbetra.Uvc.Configurator.Models;
	using Valbetra.Uvc.Configurator.DeviceLogsManager;
	using Valbetra.Uvc.Rtdb;
	using Valbetra.Uvc.Rtdb.Models;
	using Valbetra.Uvc.Rtdb.Logs;
	using Valbetra.Uvc.Core.Exceptions;
	using System.IO;
    using Unity;
    using System.Collections.Generic;
    using System.Windows.Forms;

	#endregion

	public class DemoBoardCommunicator : IBoardCommunicator
	{
        /// <summary>
        /// Windows Forms timer, so Tick runs on the UI message loop and tick handlers never overlap
        /// with each other or with UI calls into this class.
        /// </summary>
        private readonly Timer timer;
        /// <summary>
        /// Replaced, not merged, by each ParamsRead call; while null, ticks report no subscribed
        /// values.
        /// </summary>
        private SubscribedParameters subscription;
        /// <summary>
        /// One-off read requests collected between ticks; duplicates are kept and read once per
        /// occurrence.
        /// </summary>
        private readonly List<ParameterNames> onceParameters;
        /// <summary>
        /// Writes collected between ticks and applied in call order, so the last write to a
        /// parameter wins.
        /// </summary>
        private readonly List<ParameterRawData> pendingWrites;
        private readonly DemoLogLoader logLoader;
        private readonly RtdbConstStorage rtdbConst;
        private readonly DemoStorage storage;
        private readonly DayProgramCollection weekProgram;

        public DemoBoardCommunicator()
        {
            this.timer = new Timer { Enabled = true, Interval = 1000 };
            this.timer.Tick += new EventHandler(this.TimerTick);

            var pm = new ProgressMaster();
            // Progress from the log loader is forwarded to this class's LoadProgress listeners.
            pm.ProgressChanged += this.RaiseLoadProgress;

            this.logLoader = new DemoLogLoader(pm);

            this.pendingWrites = new List<ParameterRawData>();
            this.onceParameters = new List<ParameterNames>();

            // Each configured parameter becomes a storage entry, so GetValue and SetValue only
            // accept parameters known to this configuration.
            this.rtdbConst = C.InstanceManager.Container.Resolve<RtdbConstStorage>();
            this.storage = new DemoStorage(this.rtdbConst);

            this.weekProgram = DayProgramCollection.CreateEmpty();
        }

        #region IBoardCommunicator Members

        public void ParamsRead(SubscribedParameters prmSet)
        {
            this.subscription = prmSet;
        }

        public void ParamsOnceRead(IEnumerable<ParameterNames> prms)
        {
            this.onceParameters.AddRange(prms);
        }

        public void ParamsWrite(IEnumerable<ParameterRawData> writeData)
        {
            this.pendingWrites.AddRange(writeData);
        }

		public LogReadRequestResult LoadLog(LogKind logKind)
		{
            return this.logLoader.LoadLog(logKind);
		}

        public event Action<Models.DayProgramCollection> WeekProgramReaded;

        /// <summary>
        /// The program number is not used, so every number returns the same in-memory collection.
        /// </summary>
        public void LoadWeekProgram(WeekProgramNumbers num)
        {
            this.RaiseWeekProgramReaded(this.weekProgram);
        }

        public void WriteWeekProgram(DayProgramCollection prog)
		{
            // Days present in the incoming collection overwrite their entry by key; days it lacks
            // keep their earlier program.
            foreach (var d in prog)
            {
                this.weekProgram[d.Key] = d.Value;
            }

            // Echoes the merged program back through WeekProgramReaded, as a read after a write
            // would.
            this.LoadWeekProgram(WeekProgramNumbers.P11);
		}

		[Localizable(false)]
		public void DoWork()
		{
			Uri uri = new Uri("pack://application:,,,/Welmetix iFlow;component/Resource/rtdb/RtdbDemo.xml", UriKind.Absolute);
			StreamResourceInfo resourceInfo = System.Windows.Application.GetResourceStream(uri);

			if (resourceInfo == null)
				throw new UvcException("RtdbDemo.xml application resource not found.");

			var streamReader = new StreamReader(resourceInfo.Stream);
			XDocument doc = XDocument.Load(streamReader);
			streamReader.Close();

			XmlRtdbHandler xmlHandler = new XmlRtdbHandler();
			RtdbXmlImportResult result = xmlHandler.Import(doc);

            // Imported values go through SetValue, so custom setters run too, and import order
            // matters: a selector imported after the packet counter overwrites the counter's
            // imported value.
            foreach (var prd in result.Data)
            {
                this.storage.SetValue(prd);
            }

			timer.Start();
		}

		public void EndWork()
		{
			// Queued writes and one-off requests stay pending and are handled on the next tick
			// after the timer restarts.
			timer.Stop();
		}

        public event Action<ParameterRawData[]> ParamsDataReaded;

        public event LoadProgressEventHandler LoadProgress;

        public void StartMonitoring() { }

        public void StopMonitoring() { }

        public bool IsMonitoring
        {
            get { return false; }
        }

        public event Action<HistoryLogEntry> MonitoringEntryReaded;

        private void RaiseLoadProgress(int progress)
        {
            var handler = this.LoadProgress;
            if (handler != null)
            {
                handler(progress);
            }
        }

        public event AlarmLogReadedEventHandler AlarmLogReaded;
        public event HistoryLogReadedEventHandler HistoryLogReaded;
        public event CalibrationLogReadedEventHandler CalibrationLogReaded;

        private void TimerTick(object sender, EventArgs e)
        {
            // Writes run first so that subscribed and one-off reads in the same tick already see
            // the new values.
            this.WriteData();
            this.ReadParameters();
            this.ReadOnceParameters();
            this.ReadPartLogIfNeed();
        }

        private void WriteData()
        {
            if (this.pendingWrites != null)
            {
                // The queue is copied and cleared before any events fire, so writes queued by a
                // handler wait for the next tick.
                var wd = this.pendingWrites.ToArray();
                this.pendingWrites.Clear();

                foreach (var prd in wd)
                {
                    this.storage.SetValue(prd);
                }

                // Applied writes are raised as read data, echoing the written values back to
                // listeners.
                this.RaiseParamsDataReaded(wd);
            }
        }

        private void ReadPartLogIfNeed()
        {
            // Polled once per tick; a listener is notified only on ticks where ReadPart returns
            // true, with a mock store matching the loader's current log kind.
            if (this.logLoader.ReadPart() == true)
            {
                switch (this.logLoader.LogKind)
                {
                    case LogKind.Alarm:
                        {
                            var handler = this.AlarmLogReaded;
                            if (handler != null)
                            {
                                handler(this, new AlarmLogReadedEventArgs(new AlarmStorageMock()));
                            }
                            break;
                        }
                    case LogKind.History:
                        {
                            var handler = this.HistoryLogReaded;
                            if (handler != null)
                            {
                                handler(this, new HistoryLogReadedEventArgs(new HistoryStorageMock()));
                            }
                            break;
                        }
                    case LogKind.Calibration:
                        {
                            var handler = this.CalibrationLogReaded;
                            if (handler != null)
                            {
                                handler(this, new CalibrationLogReadedEventArgs(new CalibrationStorageMock()));
                            }
                            break;
                        }
                }
            }
        }

        private void ReadOnceParameters()
        {
            if (this.onceParameters.Count > 0)
            {
                // Same copy-then-clear pattern as WriteData: requests added during the raised
                // event are served on the next tick.
                var sp = this.onceParameters.ToArray();
                this.onceParameters.Clear();

                var prds = new ParameterRawData[sp.Length];
                for (int i = 0; i < prds.Length; i++)
                {
                    var rd = this.storage.GetValue(sp[i]);
                    prds[i] = new ParameterRawData(sp[i], new RawData(rd.RawValue));
                }

                this.RaiseParamsDataReaded(prds);
            }
        }

        private void ReadParameters()
        {
            if (this.subscription != null)
            {
                // The whole subscription is read and raised as one array on every tick, whether or
                // not values changed.
                var prds = new ParameterRawData[subscription.Length];
                for (int i = 0; i < subscription.Length; i++)
                {
                    // Reading the packet counter increments it, so a counter read here and also
                    // requested once in the same tick advances by two.
                    var rd = this.storage.GetValue(this.subscription[i]);
                    prds[i] = new ParameterRawData(subscription[i], new RawData(rd.RawValue));
                }

                this.RaiseParamsDataReaded(prds);
            }
        }

        private void RaiseParamsDataReaded(ParameterRawData[] prds)
        {
            var handler = this.ParamsDataReaded;
            if (handler != null)
            {
                handler(prds);
            }
        }

        private void RaiseWeekProgramReaded(DayProgramCollection program)
        {
            var handler = this.WeekProgramReaded;
            if (handler != null)
            {
                handler(program);
            }
        }

        #endregion
	}

    /// <summary>
    /// Holds one StorageEntry per parameter. Optional getter and setter delegates replace plain
    /// storage for a few parameters, imitating device behavior.
    /// </summary>
    sealed class DemoStorage
    {
        private readonly RtdbConstStorage rtdbConfig;
        private readonly Dictionary<ParameterNames, StorageEntry> storage;

        public DemoStorage(RtdbConstStorage rtdbConfig)
        {
            if (rtdbConfig == null)
                throw new ArgumentNullException("rtdbConfig");

            this.rtdbConfig = rtdbConfig;
            this.storage = new Dictionary<ParameterNames, StorageEntry>();

            ValueGetter vg;
            ValueSetter vs;
            foreach (var reConfig in this.rtdbConfig.GetStorage())
            {
                // Reset on each pass so a delegate built for one parameter is not attached to the
                // next one.
                vg = null;
                vs = null;

                if (reConfig.Parameter == ParameterNames.S_MODBUS_TCP_SERVER_PACKET_COUNTER)
                {
                    // Each read returns and stores the previous value plus one. For example, a
                    // stored 5 reads as 6 and the next read returns 7.
                    vg = delegate(RawData currentData, DemoStorage storage, IRtdbConfigEntry config)
                    {
                        return new RawData(currentData.RawValue + 1);
                    };
                }

                if (reConfig.Parameter == ParameterNames.S_MODBUS_SLAVE_PROTOCOL_SEL)
                {
                    // Writing this selector also overwrites the packet counter with the same raw
                    // data. The counter entry is looked up at write time, so construction order of
                    // the entries does not matter.
                    vs = delegate(RawData currentData, ParameterRawData newPrd, DemoStorage storage, IRtdbConfigEntry config)
                    {
                        storage.storage[ParameterNames.S_MODBUS_TCP_SERVER_PACKET_COUNTER].Set(new ParameterRawData(ParameterNames.S_MODBUS_TCP_SERVER_PACKET_COUNTER, newPrd.Data));
                        return newPrd.Data;
                    };
                }

                if (reConfig.Parameter == ParameterNames.S_HOME_MODBUS_TCP_PROTOCOL_SEL)
                {
                    // Mirrors every write of this selector into S_MODBUS_TCP_PROTOCOL_SEL, and
                    // stores the value in its own entry as well.
                    vs = delegate(RawData currentData, ParameterRawData newPrd, DemoStorage storage, IRtdbConfigEntry config)
                    {
                        storage.storage[ParameterNames.S_MODBUS_TCP_PROTOCOL_SEL].Set(new ParameterRawData(ParameterNames.S_MODBUS_TCP_PROTOCOL_SEL, newPrd.Data));
                        return newPrd.Data;
                    };
                }

                // Dictionary.Add throws if the configuration lists the same parameter twice.
                this.storage.Add(reConfig.Parameter, new StorageEntry(RtdbDataConverter.ToRaw(0), this, reConfig, vg, vs));
            }
        }

        public RawData GetValue(ParameterNames pn)
        {
            // The dictionary indexer throws KeyNotFoundException for a parameter absent from the
            // configuration.
            return storage[pn].Get();
        }

        public void SetValue(ParameterRawData prd)
        {
            storage[prd.Name].Set(prd);
        }

        private delegate RawData ValueGetter(RawData currentData, DemoStorage storage, IRtdbConfigEntry config);

        private delegate RawData ValueSetter(RawData currentData, ParameterRawData newPrd, DemoStorage storage, IRtdbConfigEntry config);

        /// <summary>
        /// Keeps the current raw value and routes every Get and Set through its delegates, so those
        /// delegates can read or change other entries through the owning storage.
        /// </summary>
        private sealed class StorageEntry
        {
            private RawData data;
            private readonly DemoStorage Storage;
            private readonly ValueGetter Getter;
            private readonly ValueSetter Setter;
            private readonly IRtdbConfigEntry Config;

            public StorageEntry(RawData initRaw, DemoStorage storage, IRtdbConfigEntry config, ValueGetter getter, ValueSetter setter)
            {
                if (storage == null)
                    throw new ArgumentNullException("storage");
                if (config == null)
                    throw new ArgumentNullException("config");

                this.data = initRaw;
                this.Storage = storage;
                this.Getter = getter ?? DefaultGetter;
                this.Setter = setter ?? DefaultSetter;
                this.Config = config;
            }

            public RawData Get()
            {
                // The getter's result is stored back, which lets a stateful getter such as the
                // counter accumulate across reads.
                data = this.Getter(this.data, this.Storage, this.Config);
                return data;
            }

            public void Set(ParameterRawData prd)
            {
                // The setter decides what is stored; the default stores the incoming data
                // unchanged.
                data = this.Setter(this.data, prd, this.Storage, this.Config);
            }

            private static RawData DefaultGetter(RawData currentData, DemoStorage storage, IRtdbConfigEntry config)
            {
                return currentData;
            }

            private static RawData DefaultSetter(RawData currentData, ParameterRawData newPrd, DemoStorage storage, IRtdbConfigEntry config)
            {
                return newPrd.Data;
            }
        }
    }
}
