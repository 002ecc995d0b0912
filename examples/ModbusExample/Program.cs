/*
 * Parses a port choice and register values from the command line, then writes the values to slave
 * 1 from register 0 with a 0x10 request. It then reads the same number of registers back with 0x03
 * and prints them. Exit code 0 means success, 1 an exception inside the try block, and 2 a usage
 * error.
 */
using System;
using System.Linq;
using Melbeto.Communication.Modbus.DataTypes;
using Melbeto.Communication.Modbus.Messages;
using Melbeto.Communication.Modbus.Transports;
using Melbeto.Communication.Serial;
using Stubs.Board;

namespace ModbusExample
{
    /// <summary>
    /// Writes the register values given on the command line to board 1 from register 0 on with
    /// 0x10, reads them back with 0x03 and prints them.
    /// Usage: ModbusExample.exe (PORT | --stand-in) value...
    /// </summary>
    internal static class Program
    {
        private const byte Slave = 1;

        private static int Main(string[] args)
        {
            // Both the port argument and at least one value are needed, so the register count is
            // never zero.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: ModbusExample.exe (PORT | --stand-in) value...");
                return 2;
            }

            ISerialPortWrapper port = args[0] == "--stand-in"
                ? (ISerialPortWrapper) new BoardStandIn(Slave)
                : new SerialPortWrapper {PortName = args[0], BaudRate = 115200};
            Word[] values = args.Skip(1).Select(a => new Word(int.Parse(a))).ToArray();
            var count = new Word(values.Length);

            using (var transport = new ModbusSerialTransport(port))
            {
                try
                {
                    transport.Connect();
                    byte[] write = new X10RtuRequestMessage(Slave, new Word(0), count, values).ToBytes();
                    // The write reply is parsed but not kept.
                    MessageParser.ParseToX10RtuResponse(transport.Send(write));

                    // The read reuses start 0 and the same count, so it covers exactly the
                    // registers just written.
                    byte[] read = new X03RtuRequestMessage(Slave, new Word(0), count).ToBytes();
                    X03RtuResponseMessage reply = MessageParser.ParseToX03RtuResponse(transport.Send(read));
                    Console.WriteLine("Read back: " + string.Join(" ", reply.RegistersData.Select(w => w.Value)));
                    return 0;
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Port error: " + ex.Message);
                    return 1;
                }
            }
        }
    }
}
