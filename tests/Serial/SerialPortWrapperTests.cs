using System;
using System.Collections.Generic;
using Melbeto.Communication.Core;
using Melbeto.Communication.Serial;
using Xunit;

namespace Tests.Serial
{
    public class SerialPortWrapperTests
    {
        [Fact]
        public void AFailedOpenReportsErrorAndRethrows()
        {
            var states = new List<HardwarePeripheryState>();
            var port = new SerialPortWrapper {PortName = "/dev/no-such-port-1"};
            port.StateChanged += states.Add;

            Assert.ThrowsAny<Exception>(() => port.Open());

            Assert.Contains(HardwarePeripheryState.Error, states);
            Assert.False(port.IsOpen);
        }

        [Fact]
        public void AChangedSettingIsAppliedOnTheNextOpen()
        {
            // Mono tells a missing device from one that is no serial port by its message, so the
            // second message shows that the new name was used.
            var port = new SerialPortWrapper {PortName = "/dev/no-such-port"};
            string missing = Record.Exception(() => port.Open()).Message;

            port.PortName = "/dev/null";
            string notSerial = Record.Exception(() => port.Open()).Message;

            Assert.NotEqual(missing, notSerial);
        }
    }
}
