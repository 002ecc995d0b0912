/*
 * Builds Modbus request frames and checks the replies for five function codes: read holding
 * registers, write multiple registers, read input registers, read file record and write file
 * record. Each function class inherits the slave address, the function code and the shared
 * QueryBuffer from the abstract base. A caller sets SlaveAddress if it should not be 1, calls
 * PackQuery or PackQueryCRC to get the frame, and later passes the reply to UnPackResponse. That
 * method compares the reply's address and function bytes with the stored fields and throws
 * System.Exception on a mismatch. Multi-byte values are written high byte first, and the CRC
 * variants only append two bytes left at zero. DisplayStructuresBase stands apart and supplies a
 * reflection-based ToString.
 */
using System;

namespace EltaNia.Modbus.Modbus
{
    [Serializable]
    public class DisplayStructuresBase
    {
        /// <summary>
        /// Builds a one-line dump such as Type:Name{A:1, B:2} from the public fields found by
        /// reflection. Properties and non-public fields are not listed, so a class with no public
        /// fields gives Type:Name{}. A null field value formats as empty text.
        /// </summary>
        public override string ToString()
        {
            string s = "";
            System.Reflection.FieldInfo[] f = this.GetType().GetFields();
            for (int i = 0; i < f.Length; i++)
            {
                s += string.Format("{0}:{1}", f[i].Name, f[i].GetValue(this));
                // The separator goes only between entries, so no comma follows the last field.
                if (i + 1 < f.Length) s += ", ";
            }
            // The doubled braces are escapes in the format string and each prints one literal
            // brace.
            return string.Format("Type:{0}{{{1}}}", GetType().Name, s);
        }
    }
}
namespace EltaNia.Modbus.Modbus
{
    /// <summary>
    /// Holds the state that every function class shares: the address and function code written into
    /// bytes 0 and 1 of each frame, the last frame built and the last byte count. UnPackResponse in
    /// each subclass compares the reply with these same fields, so changing SlaveAddress between
    /// packing and unpacking makes the check use the new value.
    /// </summary>
    public abstract class ModBusFunctionBase
    {
        protected byte slaveAddress;
        protected byte numFunction;
        /// <summary>
        /// Replaced by a new array on every pack call, so it holds only the most recent frame. The
        /// returned array is this same reference, so any change the caller makes to it shows up
        /// here.
        /// </summary>
        public byte[] QueryBuffer;

        protected int queryLength;
        protected int responseLength;
        /// <summary>
        /// Set from the data length when a 0x10 frame is packed, and from byte 2 of the reply by
        /// the read and file unpackers, so it holds whichever value was set last.
        /// </summary>
        protected byte byteCount;

        public byte SlaveAddress
        {
            get { return slaveAddress; }
            set { slaveAddress = value; }
        }

        public byte NumFunction
        {
            get { return numFunction; }
            set { numFunction = value; }
        }

        /// <summary>
        /// Custom ModBus query length
        /// </summary>
        public int QueryLength
        {
            get { return queryLength; }
        }

        public int ResponseLength
        {
            get { return responseLength; }
        }

        public byte ByteCount
        {
            get { return byteCount; }
            set { byteCount = value; }
        }

        public ModBusFunctionBase()
        {
            // Address 1 is the board's. Address 0 is the protocol's broadcast address, to which
            // slaves do not reply.
            slaveAddress = 0x01;
        }
    }
    /// <summary>
    /// Function 0x03 - Read holding register
    /// </summary>
    public sealed class ModbusFunctionRHR0x03 : ModBusFunctionBase
    {
        private ushort startRegister;
        private ushort noPoints;

        public ushort StartRegister
        {
            get { return startRegister; }
            set { startRegister = value; }
        }

        public ushort NoPoints
        {
            get { return noPoints; }
            set { noPoints = value; }
        }

        public ModbusFunctionRHR0x03()
        {
            NumFunction = 0x03;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQuery(ushort _startRegister, ushort _noPoints)
        {
            // Stores the arguments in the properties, then writes each 16-bit value high byte
            // first. With the default address, start 0x0102 and 10 points give the frame 01 03 01
            // 02 00 0A.
            startRegister = _startRegister;
            noPoints = _noPoints;
            // Six bytes whatever the point count.
            QueryBuffer = new byte[6];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(startRegister >> 8);
            // The new array starts zeroed, so |= here gives the same result as plain assignment.
            QueryBuffer[3] |= (byte)(startRegister & 0xFF);
            QueryBuffer[4] = (byte)(noPoints >> 8);
            QueryBuffer[5] |= (byte)(noPoints & 0xFF);
            
            return QueryBuffer;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQueryCRC(ushort _startRegister, ushort _noPoints)
        {
            startRegister = _startRegister;
            noPoints = _noPoints;
            // Two bytes are added after the six that PackQuery writes. Nothing here fills them, so
            // they are returned as zero.
            QueryBuffer = new byte[(6) + 2];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(startRegister >> 8);
            QueryBuffer[3] |= (byte)(startRegister & 0xFF);
            QueryBuffer[4] = (byte)(noPoints >> 8);
            QueryBuffer[5] |= (byte)(noPoints & 0xFF);
            return QueryBuffer;
        }

        /// <summary>
        /// Summary response check
        /// </summary>
        public byte[] UnPackResponse(byte[] _response)
        {
            // A reply from another slave or with a different function code throws before any data
            // is read. This includes a Modbus exception reply, whose function byte has its high
            // bit set.
            if (slaveAddress != _response[0]) throw new System.Exception("The response contains the value slave address is different from the expected.");
            if (numFunction != _response[1]) throw new System.Exception("The response contains the value function number is different from the expected.");
            // Byte 2 is the number of data bytes that follow. For a read of 10 registers it is 20,
            // and R gets bytes 3 through 22, leaving out any trailing CRC. A reply shorter than 3
            // + byteCount makes Array.Copy throw.
            byteCount = _response[2];
            byte[] R = new byte[byteCount];
            Array.Copy(_response, 3, R, 0, byteCount);
            return R;
        }
    }
    /// <summary>
    /// Function 0x10 - Write multiple register
    /// </summary>
    public sealed class ModbusFunctionPMR0x10 : ModBusFunctionBase
    {
        private ushort startRegister, noRegisters;
        
        public ushort StartRegister
        {
            get { return startRegister; }
            set { startRegister = value; }
        }

        public ushort NoRegisters
        {
            get { return noRegisters; }
            set { noRegisters = value; }
        }

        public ModbusFunctionPMR0x10()
        {
            numFunction = 0x10;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQuery(ushort _startRegister, ushort _noRegisters, byte[] _data)
        {
            startRegister = _startRegister;
            noRegisters = _noRegisters;
            // The count is the data length cast to byte, so a length over 255 keeps only its low 8
            // bits and only that many bytes are copied. _noRegisters is written as given, apart
            // from the data length.
            byteCount = (byte)_data.Length;
            // Seven header bytes are followed by the data. With start 0x0010, 2 registers and 4
            // data bytes, the frame is 11 bytes: 01 10 00 10 00 02 04 and then the four data
            // bytes.
            QueryBuffer = new byte[byteCount + 7];

            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(startRegister >> 8);
            QueryBuffer[3] |= (byte)(startRegister & 0xFF);
            QueryBuffer[4] = (byte)(_noRegisters >> 8);
            QueryBuffer[5] |= (byte)(_noRegisters & 0xFF);
            QueryBuffer[6] = byteCount;
            Array.Copy(_data, 0, QueryBuffer, 7, byteCount);
            return QueryBuffer;
        }

        public byte[] PackQueryCRC(ushort _startRegister, ushort _noRegisters, byte[] _data)
        {
            startRegister = _startRegister;
            noRegisters = _noRegisters;
            byteCount = (byte)_data.Length;
            // Same layout as PackQuery, plus two trailing bytes left at zero.
            QueryBuffer = new byte[byteCount + 7 + 2];

            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(startRegister >> 8);
            QueryBuffer[3] |= (byte)(startRegister & 0xFF);
            QueryBuffer[4] = (byte)(_noRegisters >> 8);
            QueryBuffer[5] |= (byte)(_noRegisters & 0xFF);
            QueryBuffer[6] = byteCount;
            Array.Copy(_data, 0, QueryBuffer, 7, byteCount);
            return QueryBuffer;
        }

        /// <summary>
        /// Summary response check
        /// </summary>
        public void UnPackResponse(byte[] _response)
        {
            if (slaveAddress != _response[0]) throw new System.Exception("The response contains the value slave address is different from the expected.");
            if (numFunction != _response[1]) throw new System.Exception("The response contains the value function number is different from the expected.");
            // Needs a pack call on this instance first, because the start register compared here
            // is the one that call stored. Bytes 2 and 3 of the reply must echo it high byte
            // first. The register count in bytes 4 and 5 is not checked, and nothing is returned.
            if ((startRegister & 0xFF) != _response[3]) throw new System.Exception("The response contains the value start register is different from the expected.");
            if (((startRegister >> 8) & 0xFF) != _response[2]) throw new System.Exception("The response contains the value start register is different from the expected.");
        }
    }
}
namespace EltaNia.Modbus.Modbus
{
    /// <summary>
    /// Function 0x04 - Read input register
    /// </summary>
    public sealed class ModbusFunctionRIR0x04 : ModBusFunctionBase
    {
        private ushort startRegister;
        private ushort noPoints;

        public ushort StartRegister
        {
            get { return startRegister; }
            set { startRegister = value; }
        }

        public ushort NoPoints
        {
            get { return noPoints; }
            set { noPoints = value; }
        }

        public ModbusFunctionRIR0x04()
        {
            numFunction = 0x04;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQuery(ushort _startRegister, ushort _noPoints)
        {
            // Same frame as for function 0x03 except for the function code in byte 1.
            startRegister = _startRegister;
            noPoints = _noPoints;
            QueryBuffer = new byte[6];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(startRegister >> 8);
            QueryBuffer[3] |= (byte)(startRegister & 0xFF);
            QueryBuffer[4] = (byte)(noPoints >> 8);
            QueryBuffer[5] |= (byte)(noPoints & 0xFF);
            return QueryBuffer;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQueryCRC(ushort _startRegister, ushort _noPoints)
        {
            startRegister = _startRegister;
            noPoints = _noPoints;
            // Eight bytes, the last two zero and reserved for a CRC.
            QueryBuffer= new byte[(6) + 2];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(startRegister >> 8);
            QueryBuffer[3] |= (byte)(startRegister & 0xFF);
            QueryBuffer[4] = (byte)(noPoints >> 8);
            QueryBuffer[5] |= (byte)(noPoints & 0xFF);
            return QueryBuffer;
        }
 
        /// <summary>
        /// Summary response check
        /// </summary>
        public byte[] UnPackResponse(byte[] _response)
        {
            // Same checks and data extraction as the 0x03 reply: byteCount comes from byte 2 and
            // the data is copied from index 3.
            if (slaveAddress != _response[0]) throw new System.Exception("The response contains the value slave address is different from the expected.");
            if (numFunction != _response[1]) throw new System.Exception("The response contains the value function number is different from the expected.");
            byteCount = _response[2];
            byte[] R =new byte[byteCount];
            Array.Copy(_response, 3, R, 0, byteCount);
            return R;
        }
    }
}
namespace EltaNia.Modbus.Modbus
{
    /// <summary>
    /// Function 0x14 - Read file record
    /// </summary>
    public sealed class ModbusFunctionRFR0x14 : ModBusFunctionBase
    {
        private ushort startRegister;
        private ushort noPoints;

        public ushort StartRegister
        {
            get { return startRegister; }
            set { startRegister = value; }
        }

        public ushort NoPoints
        {
            get { return noPoints; }
            set { noPoints = value; }
        }

        public ModbusFunctionRFR0x14()
        {
            numFunction = 0x14;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQuery(ushort FileNumber, ushort RecordNumber, ushort RecordLength)
        {
            // Always nine bytes: address, function code, the constant 6 in byte 2, then file
            // number, record number and record length, each high byte first. Unlike the register
            // classes, this method does not set the StartRegister or NoPoints properties.
            QueryBuffer = new byte[9];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = 6;
            QueryBuffer[3] = (byte)(FileNumber >> 8);
            QueryBuffer[4] |= (byte)(FileNumber & 0xFF);
            QueryBuffer[5] = (byte)(RecordNumber >> 8);
            QueryBuffer[6] |= (byte)(RecordNumber & 0xFF);
            QueryBuffer[7] = (byte)(RecordLength >> 8);
            QueryBuffer[8] |= (byte)(RecordLength & 0xFF);
            return QueryBuffer;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQueryCRC(ushort FileNumber, ushort RecordNumber, ushort RecordLength)
        {
            // Nine bytes as in PackQuery, plus two zero bytes at the end.
            QueryBuffer = new byte[9+2];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = 6;
            QueryBuffer[3] = (byte)(FileNumber >> 8);
            QueryBuffer[4] |= (byte)(FileNumber & 0xFF);
            QueryBuffer[5] = (byte)(RecordNumber >> 8);
            QueryBuffer[6] |= (byte)(RecordNumber & 0xFF);
            QueryBuffer[7] = (byte)(RecordLength >> 8);
            QueryBuffer[8] |= (byte)(RecordLength & 0xFF);
            return QueryBuffer;
        }

        /// <summary>
        /// Summary response check
        /// </summary>
        public byte[] UnPackResponse(byte[] _response)
        {// 01 14 08 06 00 00 7C CB 00 00 44 00 CE 7A
            if (slaveAddress != _response[0]) throw new System.Exception("The response contains the value slave address is different from the expected.");
            if (numFunction != _response[1]) throw new System.Exception("The response contains the value function number is different from the expected.");
            // With the sample frame above, byte 2 is 08, so the eight bytes from index 3 are
            // returned and the last three bytes are dropped.
            byteCount = _response[2];
            byte[] R = new byte[byteCount];
            Array.Copy(_response, 3, R, 0, byteCount);
            return R;
        }
    }
}
namespace EltaNia.Modbus.Modbus
{
    /// <summary>
    /// Function 0x15 - Write file record
    /// </summary>
    public sealed class ModbusFunctionWFR0x15 : ModBusFunctionBase
    {
        private ushort startRegister;
        private ushort noPoints;

        public ushort StartRegister
        {
            get { return startRegister; }
            set { startRegister = value; }
        }

        public ushort NoPoints
        {
            get { return noPoints; }
            set { noPoints = value; }
        }

        public ModbusFunctionWFR0x15()
        {
            numFunction = 0x15;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQuery(ushort FileNumber, ushort RecordNumber, ushort RecordLength, byte[] data)
        {
            // Ten header bytes are followed by the data, so 4 data bytes give a 14-byte buffer.
            QueryBuffer = new byte[10 + data.Length];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            // The length byte covers everything after itself. The cast keeps only the low 8 bits
            // if data is longer than 248 bytes.
            QueryBuffer[2] = (byte)(7 + data.Length); 
            // With 4 data bytes the length byte above is 11, which counts indexes 3 through 13.
            // Byte 3 holds the constant 6 ahead of the three 16-bit words.
            QueryBuffer[3] = 6;

            QueryBuffer[4] = (byte)(FileNumber >> 8);
            QueryBuffer[5] |= (byte)(FileNumber & 0xFF);
            QueryBuffer[6] = (byte)(RecordNumber >> 8);
            QueryBuffer[7] |= (byte)(RecordNumber & 0xFF);
            QueryBuffer[8] = (byte)(RecordLength >> 8);
            QueryBuffer[9] |= (byte)(RecordLength & 0xFF);
            Array.Copy(data, 0, QueryBuffer, 10, data.Length);
            return QueryBuffer;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQueryCRC(ushort FileNumber, ushort RecordNumber, ushort RecordLength, byte[] data)
        {
            // Same layout as PackQuery with two zero bytes appended. 9 + length - 2 gives the same
            // length byte as PackQuery, 7 + length, because the two extra bytes are not counted.
            QueryBuffer = new byte[10 + data.Length + 2];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(9 + data.Length-2);
            QueryBuffer[3] = 6;

            QueryBuffer[4] = (byte)(FileNumber >> 8);
            QueryBuffer[5] |= (byte)(FileNumber & 0xFF);
            QueryBuffer[6] = (byte)(RecordNumber >> 8);
            QueryBuffer[7] |= (byte)(RecordNumber & 0xFF);
            // Unlike PackQuery, this method halves the record length with integer division before
            // writing it, so 8 becomes 4 and an odd 9 also becomes 4. The same argument therefore
            // gives different frames from the two methods.
            RecordLength = (ushort)(RecordLength / 2);
            QueryBuffer[8] = (byte)(RecordLength >> 8);
            QueryBuffer[9] |= (byte)(RecordLength & 0xFF);
            
            Array.Copy(data, 0, QueryBuffer, 10, data.Length);
            return QueryBuffer;
        }

        /// <summary>
        /// Summary response check
        /// </summary>
        public byte[] UnPackResponse(byte[] _response)
        {
            if (slaveAddress != _response[0]) throw new System.Exception("The response contains the value slave address is different from the expected.");
            if (numFunction != _response[1]) throw new System.Exception("The response contains the value function number is different from the expected.");
            // Returns the byteCount bytes that follow the count byte, as the read classes do.
            // Apart from address and function code, the reply is not compared with what was sent.
            byteCount = _response[2];
            byte[] R = new byte[byteCount];
            Array.Copy(_response, 3, R, 0, byteCount);
            return R;
        }
    }
}
