// Stand-in for the control board on the serial line (a device these machines lack). It plugs in at
// the ISerialPortWrapper level: written frames are parsed with 001's MessageParser, and 0x03/0x04
// reads, 0x10 writes and 0x14 file-record reads are answered with 001's response messages from a
// register table and a set of file records. A frame it can't parse gets no answer, as on a real
// line, so the next read times out.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using Melbeto.Communication.Core;
using Melbeto.Communication.Modbus;
using Melbeto.Communication.Modbus.DataTypes;
using Melbeto.Communication.Modbus.Messages;
using Melbeto.Communication.Modbus.Protocols;
using Melbeto.Communication.Serial;

namespace Stubs.Board
{
    public sealed class BoardStandIn : ISerialPortWrapper
    {
        private readonly Queue<byte> reply = new Queue<byte>();
        private bool isOpen;

        public BoardStandIn(byte address = 1)
        {
            Address = address;
            Registers = new Dictionary<int, ushort>();
            FileRecords = new Dictionary<int, ushort[]>();
            PortName = "STAND-IN";
            BaudRate = 115200;
        }

        public byte Address { get; private set; }

        /// <summary>Holding registers by address; an absent register reads 0.</summary>
        public Dictionary<int, ushort> Registers { get; private set; }

        /// <summary>File records: the registers of each file by file number.</summary>
        public Dictionary<int, ushort[]> FileRecords { get; private set; }

        /// <summary>Sets the two registers of a 32-bit slot, low word first.</summary>
        public void SetUInt32(int register, uint value)
        {
            Registers[register] = (ushort) value;
            Registers[register + 1] = (ushort) (value >> 16);
        }

        public uint GetUInt32(int register)
        {
            return (uint) Read(register + 1) << 16 | Read(register);
        }

        public void WriteArray(byte[] data)
        {
            reply.Clear();
            if (data.Length < 2 || data[0] != Address)
                return;

            IMessage answer = Answer(data);
            if (answer != null)
            {
                foreach (byte b in answer.ToBytes())
                    reply.Enqueue(b);
            }
        }

        private IMessage Answer(byte[] data)
        {
            switch ((Functions) data[1])
            {
                case Functions.X03ReadHoldingRegisters:
                    MessageParseResult r3 = MessageParser.TryParseToX03RtuRequest(data);
                    if (!r3.IsParseSuccess) return null;
                    var q3 = (X03RtuRequestMessage) r3.Message;
                    return new X03RtuResponseMessage(Address, ReadRange(q3.StartingAddress, q3.QuantityOfRegisters));

                case Functions.X04ReadInputRegisters:
                    MessageParseResult r4 = MessageParser.TryParseToX04RtuRequest(data);
                    if (!r4.IsParseSuccess) return null;
                    var q4 = (X04RtuRequestMessage) r4.Message;
                    return new X04RtuResponseMessage(Address, ReadRange(q4.StartingAddress, q4.QuantityOfRegisters));

                case Functions.X10WriteMultipleRegisters:
                    MessageParseResult r10 = MessageParser.TryParseToX10RtuRequest(data);
                    if (!r10.IsParseSuccess) return null;
                    var q10 = (X10RtuRequestMessage) r10.Message;
                    for (int i = 0; i < q10.RegistersData.Length; i++)
                        Registers[q10.StartingAddress.Value + i] = q10.RegistersData[i].Value;
                    return new X10RtuResponseMessage(Address, q10.StartingAddress, q10.QuantityOfRegisters);

                case Functions.X14ReadFileRecord:
                    return AnswerFileRecords(data);
            }
            // A function code not handled above gets no reply here, so the caller times out; a
            // Modbus device answers it with an exception response (illegal function).
            return null;
        }

        /// <summary>
        /// 001 parses no 0x14 request, so its sub-requests are read here: byte count, then per
        /// sub-request the reference type, file, record and length, each register high byte first.
        /// </summary>
        private IMessage AnswerFileRecords(byte[] data)
        {
            if (!ProtocolConservator.Rtu.IsValid(DataConverter.ToInts(data)) || data.Length != data[2] + 5)
                return null;

            var subs = new List<X14RtuSubResponse>();
            for (int i = 3; i + 7 <= data.Length - 2; i += 7)
            {
                int file = DataConverter.ToWord(data[i + 1], data[i + 2]).Value;
                int record = DataConverter.ToWord(data[i + 3], data[i + 4]).Value;
                int length = DataConverter.ToWord(data[i + 5], data[i + 6]).Value;
                ushort[] content;
                // A missing file or a range past its end gets no reply here, where a Modbus device
                // sends an exception response. The reference type byte at data[i] is not checked
                // either, though Modbus requires it to be 6.
                if (!FileRecords.TryGetValue(file, out content) || record + length > content.Length)
                    return null;
                subs.Add(new X14RtuSubResponse(content.Skip(record).Take(length).Select(v => new Word(v)).ToArray()));
            }
            return new X14RtuResponseMessage(Address, subs.ToArray());
        }

        private ushort Read(int register)
        {
            ushort value;
            return Registers.TryGetValue(register, out value) ? value : (ushort) 0;
        }

        private Word[] ReadRange(Word start, Word quantity)
        {
            return Enumerable.Range(start.Value, quantity.Value).Select(r => new Word(Read(r))).ToArray();
        }

        public int ReadByteFromBuffer()
        {
            if (reply.Count == 0)
                throw new TimeoutException("The board stand-in did not answer.");
            return reply.Dequeue();
        }

        public byte[] ReadArray()
        {
            byte[] all = reply.ToArray();
            reply.Clear();
            return all;
        }

        public int ReadArray(byte[] buffer, int offset, int count)
        {
            int n = 0;
            for (; n < count && reply.Count > 0; n++)
                buffer[offset + n] = reply.Dequeue();
            return n;
        }

        public byte[] ReadArrayRs485(int count)
        {
            var buffer = new byte[count];
            int n = ReadArray(buffer, 0, count);
            return buffer.Take(n).ToArray();
        }

        public void Flush()
        {
            reply.Clear();
        }

        public int BytesToRead
        {
            get { return reply.Count; }
        }

        public void Open()
        {
            isOpen = true;
            StateChanged?.Invoke(HardwarePeripheryState.Open);
        }

        public void Close()
        {
            isOpen = false;
            StateChanged?.Invoke(HardwarePeripheryState.Close);
        }

        public bool IsOpen
        {
            get { return isOpen; }
        }

        public void ForcedReset()
        {
            reply.Clear();
        }

        public event Action<HardwarePeripheryState> StateChanged;

        /// <summary>
        /// Handlers are dropped and never called, unlike System.IO.Ports.SerialPort, which raises
        /// DataReceived as bytes arrive; only polling BytesToRead or reading sees the reply.
        /// </summary>
        public event SerialDataReceivedEventHandler DataReceived
        {
            add { }
            remove { }
        }

        /// <summary>
        /// These line settings are only stored. ReadTimeout in particular is ignored: an empty
        /// reply makes ReadByteFromBuffer throw at once instead of waiting, as SerialPort does.
        /// </summary>
        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public Parity Parity { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBits { get; set; }
        public Handshake Handshake { get; set; }
        public int ReadTimeout { get; set; }
        public int WriteTimeout { get; set; }

        public void WriteCmd(string text)
        {
            throw new NotSupportedException("The board stand-in speaks Modbus RTU only.");
        }

        public string ReadLine()
        {
            throw new NotSupportedException("The board stand-in speaks Modbus RTU only.");
        }
    }
}
