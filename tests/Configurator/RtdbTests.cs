/*
 * Exercises the real-time database on its own: values pushed with SetNewData reaching DataManager
 * handlers, the raw conversions, the XML export and import with its writable filter, and the
 * database tab's write command. Each test builds its own storage, database and DataManager. Only
 * the last test needs the container registrations.
 */
using System.Linq;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Utils;
using Valbetra.Uvc.Configurator.ViewModels;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;
using Xunit;

namespace Tests.Configurator
{
    public class RtdbTests
    {
        private readonly RtdbConstStorage storage = new RtdbConstStorage();
        private readonly RealTimeDataBase rtdb;
        private readonly DataManager dataManager;

        /// <summary>
        /// xUnit constructs the class anew for every test, so values pushed in one test never reach
        /// another.
        /// </summary>
        public RtdbTests()
        {
            rtdb = new RealTimeDataBase(storage);
            dataManager = new DataManager(rtdb);
        }

        [Fact]
        public void ABoardValueReachesItsHandlerOnEveryUpdate()
        {
            int changes = 0;
            dataManager.T1.Changed += () => changes++;

            rtdb.SetNewData(new ParameterRawData(ParameterNames.Termo1, RtdbDataConverter.ToRaw(21.5f)));
            // The null update sits between two identical values. The count of 2 shows that each
            // non-null update fires Changed even when the value didn't change, and that null
            // neither fires nor throws.
            rtdb.SetNewData(null);
            rtdb.SetNewData(new ParameterRawData(ParameterNames.Termo1, RtdbDataConverter.ToRaw(21.5f)));

            Assert.Equal(21.5f, dataManager.T1.Value);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void ValuesRoundTripThroughTheirRawForm()
        {
            // 4000000000 is above int.MaxValue, so this checks that the uint overload keeps the
            // full unsigned value.
            Assert.Equal(4000000000u, RtdbDataConverter.ToRaw(4000000000u).RawValue);
            Assert.Equal(-12, RtdbDataConverter.ToInt(RtdbDataConverter.ToRaw(-12)));
            // ToRaw is given a double here while ToFloat reads a float back, so -3.25, exact in
            // both, must survive the narrowing.
            Assert.Equal(-3.25f, RtdbDataConverter.ToFloat(RtdbDataConverter.ToRaw(-3.25)));

            var name = new uint[] {0x44656D6F, 0x20756E69, 0x74000000, 0};
            // GetString is expected to turn the four words into exactly the asserted text.
            Assert.Equal("Demo unit", RtdbDataConverter.GetString(name));
            Assert.Equal("2.68", RtdbDataConverter.GetFirmwareVersion(0x00020044));
        }

        [Fact]
        public void AnExportImportsBackWithItsGenerationIdAndOnlyWritablesAreKept()
        {
            rtdb.SetNewData(new ParameterRawData(ParameterNames.BypassTmin, RtdbDataConverter.ToRaw(12.5f)));
            rtdb.SetNewData(new ParameterRawData(ParameterNames.AfterHeaterT2Setpoint, RtdbDataConverter.ToRaw(-3)));
            rtdb.SetNewData(new ParameterRawData(ParameterNames.FanSpeed, RtdbDataConverter.ToRaw(3u)));
            var handler = new XmlRtdbHandler();

            var doc = handler.Export(7, rtdb.GetBuffer());
            var result = handler.Import(doc);

            Assert.Equal(7, result.RtdbId);
            // The imported id must be the 7 passed to Export, not the storage's own
            // DbGenerationId, so Import takes the id from the document.
            Assert.NotEqual(storage.DbGenerationId, result.RtdbId);
            var values = result.Data.ToDictionary(p => p.Name, p => p.Data.RawValue);
            Assert.Equal(RtdbDataConverter.ToRaw(12.5f).RawValue, values[ParameterNames.BypassTmin]);
            Assert.Equal(RtdbDataConverter.ToRaw(-3).RawValue, values[ParameterNames.AfterHeaterT2Setpoint]);
            Assert.Equal(3u, values[ParameterNames.FanSpeed]);
            // OnlyWritable checks the imported names against the storage. BypassTmin stays, while
            // FanSpeed, though exported and imported, is dropped.
            var writable = handler.OnlyWritable(result, storage).Select(p => p.Name).ToList();
            Assert.Contains(ParameterNames.BypassTmin, writable);
            Assert.DoesNotContain(ParameterNames.FanSpeed, writable);
        }

        [Fact]
        public void TheDatabaseTabWritesTheEditedValuesOfTheSelectedRows()
        {
            // DatabaseViewModel resolves shared instances from the container, so they must be
            // registered before it is built.
            Registrations.Ensure();
            var vm = new DatabaseViewModel();
            ParameterRawData[] written = null;
            vm.WriteRequest += p => written = p;
            var tmin = vm.WritableParameters.Single(p => p.ParamName == ParameterNames.BypassTmin);
            var t2 = vm.WritableParameters.Single(p => p.ParamName == ParameterNames.AfterHeaterT2Setpoint);
            // Formatted with the current culture rather than written as a literal, so the text
            // uses the machine's decimal separator.
            tmin.Editor = (11.5f).ToString();
            tmin.IsSelected = true;
            t2.Editor = "-4";
            t2.IsSelected = true;

            // Only these two rows are selected, so exactly two parameters come out, each converted
            // from its editor text to its raw type.
            vm.WriteCommand.Execute(null);

            Assert.Equal(2, written.Length);
            Assert.Equal(11.5f, RtdbDataConverter.ToFloat(written.Single(p => p.Name == ParameterNames.BypassTmin).Data));
            Assert.Equal(-4, RtdbDataConverter.ToInt(written.Single(p => p.Name == ParameterNames.AfterHeaterT2Setpoint).Data));
        }
    }
}
