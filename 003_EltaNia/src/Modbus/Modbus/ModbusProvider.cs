/*
 * Talks Modbus RTU to slave devices over one shared SerialPort: it reads holding and input
 * registers, writes single registers, uploads files as file records, and writes raw bytes or text.
 * Each request is built by a function-specific packer, gets its CRC in the last two bytes, and is
 * written to the port. The reply is then read after a fixed wait and CRC-checked. Register
 * requests open and close the port themselves, while file uploads keep it open across records and
 * close it after the loop. Connect replaces the defaults before use, and varStored is filled by
 * ReadRegisterForStoring and read back by GetStoredValue.
 */
using System;
using System.IO.Ports;

namespace EltaNia.Modbus.Modbus
{
    public class ModbusProvider : IDisposable
    {        
        /// <summary>
        /// Home port name: Connect sets it, and the two raw-write methods put it back on the port
        /// after borrowing the port under another name.
        /// </summary>
        private string portName;
        /// <summary>
        /// Cache indexed by register address. It starts with 10 zeroed slots and only grows, so
        /// addresses inside its length that were never read come back as 0.
        /// </summary>
        private ushort[] varStored = new ushort[10];
        /// <summary>
        /// Defaults until Connect: 38400 baud, 8 data bits, even parity, one stop bit and a 1000 ms
        /// read timeout.
        /// </summary>
        private SerialPort _serialPort = new SerialPort()
                                             {
                                                 ReadTimeout = 1000,
                                                 PortName = "COM8",
                                                 BaudRate = 38400,
                                                 DataBits = 8,
                                                 StopBits = StopBits.One,
                                                 Parity = Parity.Even
                                             };

        public ModbusProvider()
        {
            Initialize();
        }

        protected void Initialize()
        {            
            // The name WriteCharToPort and WriteStringToPort restore: the port object's own until
            // Connect replaces both.
            portName = _serialPort.PortName;            
        }

        /// <summary>
        /// Only reconfigures the shared port and opens nothing, because each request opens the port
        /// itself; SerialPort throws if PortName is set while the port is open.
        /// </summary>
        public void Connect(string serialPortName, int rate, int dataBit, StopBits stopBits, Parity parity,int timeout)
        {
            portName = serialPortName;
            _serialPort.PortName = portName;
            _serialPort.BaudRate = rate;
            _serialPort.StopBits = stopBits;            
            _serialPort.Parity = parity;
            _serialPort.DataBits = dataBit;
            _serialPort.ReadTimeout = timeout;
        }

        /// <summary>
        /// Sends one register to slave 1 through the 0x10 packer; a missing or mismatched reply
        /// throws "Modbus error".
        /// </summary>
        private void WriteRTDBParameter(ushort _regAddress, byte[] _rtdbParam)
        {
            ModbusFunctionPMR0x10 packFunction = new ModbusFunctionPMR0x10();

            // The packer gets the register address, quantity 1 and the two value bytes; its frame
            // ends in two CRC slots that are filled below.
            byte[] buffForSend = packFunction.PackQueryCRC(_regAddress, 1, _rtdbParam);

            //Add CRC to packet
            var crc = ModbusCRC.Get(buffForSend, 0, buffForSend.Length - 2);
            // Modbus RTU carries the CRC low byte first, so a CRC of 0xABCD ends the frame with
            // 0xCD, 0xAB.
            buffForSend[buffForSend.Length-1] = (byte) ((crc >> 8) & 0xFF); 
            buffForSend[buffForSend.Length - 2] = (byte) (crc & 0xFF);

            _serialPort.Open();
            _serialPort.Write(buffForSend, 0, buffForSend.Length);
            // Fixed 50 ms wait; only the bytes already buffered by then are read.
            System.Threading.Thread.Sleep(50);
            byte[] response = new byte[_serialPort.BytesToRead];
            if (_serialPort.BytesToRead > 0)
            {
                _serialPort.Read(response, 0, response.Length);
            }

            try
            {
                // An empty or short reply makes the length negative or the conversion throw; both
                // surface as a Modbus error.
                crc = ModbusCRC.Get(response, 0, response.Length - 2);
                // BitConverter reads host order, so on a little-endian host this matches the
                // low-first CRC bytes.
                ushort crcReceived = BitConverter.ToUInt16(response, response.Length - 2);
                if (crc != crcReceived)
                {
                    throw new Exception("Expected CRC is wrong");
                }
            }
            catch
            {
                // The inner CRC exception is replaced as well, so callers see one message for
                // every failure inside the try.
                throw new Exception("Modbus error");
            }
            finally
            {
                _serialPort.Close();
            }
        }

        public void WriteRegister(ushort IDParam, ushort value)
        {
            byte[] _rtdbParam = new byte[2];
            // GetBytes gives host order, and reversing gives big-endian on a little-endian host:
            // 0x1234 becomes 0x34,0x12, then 0x12,0x34.
            Array.Copy(BitConverter.GetBytes(value), 0, _rtdbParam, 0, 2); Array.Reverse(_rtdbParam);
            WriteRTDBParameter(IDParam, _rtdbParam);
        }

        public void ReadRegisterForStoring(ushort _regAddress, ushort numRegisters)
        {
            // Grows the cache so every address read has a slot: address 8 with 4 registers resizes
            // it to 12, and Array.Resize keeps the earlier values.
            if(_regAddress + numRegisters > varStored.Length)
                Array.Resize(ref varStored, _regAddress + numRegisters);

            // The reply holds 2 bytes per register, so register i takes the pair at offset (i -
            // _regAddress)*2.
            byte[] buffRead = ReadRTDBParameter(_regAddress, numRegisters);
            // Values are stored high byte first, as ReadSingleHoldingRegister reads them.
            for(int i =_regAddress;i<_regAddress+numRegisters;i++)
                varStored.SetValue((ushort)(buffRead[(i - _regAddress)*2] << 8 | buffRead[(i - _regAddress)*2 + 1]), i);
        }

        public ushort ReadSingleHoldingRegister(ushort _regAddress)
        {
            // A failed read throws, so 0xFFFF is always a value the device sent.
            byte[] buffRead = ReadRTDBParameter(_regAddress,1);
            // Register data arrives high byte first, so reversing before ToUInt16 turns 0x12,0x34
            // into 0x1234 on a little-endian host.
            Array.Reverse(buffRead);
            return BitConverter.ToUInt16(buffRead, 0);
        }        

        public void WriteFile(string pathToFile)
        {
            if (System.IO.File.Exists(pathToFile))
            {
                byte[] fileBytes = System.IO.File.ReadAllBytes(pathToFile);
                // Splits the file into 10000-byte blocks sent as file number k/10000, and each
                // block into 242-byte records numbered from 0 within that block.
                int BLOCK_NUMBER_SIZE = 10000;
                for (int k = 0; k < fileBytes.Length; k += BLOCK_NUMBER_SIZE)
                {
                    // Only the final block shrinks: a 25000-byte file gives blocks of 10000, 10000
                    // and 5000 bytes.
                    if (fileBytes.Length - k<BLOCK_NUMBER_SIZE)
                        BLOCK_NUMBER_SIZE = fileBytes.Length-k;
                    // Reset for each block because the last record of a block shrinks it: 10000
                    // bytes give records 0 to 40 of 242 bytes and record 41 of 78 bytes.
                    int BLOCK_RECORD_SIZE = 242;
                    for (int i = 0; i < BLOCK_NUMBER_SIZE; i += BLOCK_RECORD_SIZE)
                    {
                        if (BLOCK_NUMBER_SIZE - i < BLOCK_RECORD_SIZE)
                            BLOCK_RECORD_SIZE = BLOCK_NUMBER_SIZE - i;

                        byte[] bufferToSend = new byte[BLOCK_RECORD_SIZE];
                        Array.Copy(fileBytes, k+i, bufferToSend, 0, BLOCK_RECORD_SIZE);
                        
                        // i only steps by 242, so i/242 is exact even for the shortened last
                        // record.
                        WriteFileRecord((ushort) (k/10000), (ushort) (i/242), (ushort) BLOCK_RECORD_SIZE, bufferToSend);

                        System.Threading.Thread.Sleep(40);
                    }
                }  
                // WriteFileRecord leaves the port open between records, so it is closed once here
                // after the last one.
                _serialPort.Close();
            }
            else
                throw new Exception(string.Format("Error. File {0} is not exist", pathToFile));
        }

        public void WriteFilePriess(string pathToFile)
        {
            if (System.IO.File.Exists(pathToFile))
            {
                byte[] fileBytes = System.IO.File.ReadAllBytes(pathToFile);
                 // Has no block level: every record goes to file 153, numbered i/242 across the
                 // whole file, so a 500-byte file sends records 0 and 1 of 242 bytes and record 2
                 // of 16.
                 const int BLOCK_RECORD_SIZE = 242;
                    for (int i = 0; i < fileBytes.Length; i += BLOCK_RECORD_SIZE)
                    {
                        int recordLength = BLOCK_RECORD_SIZE;
                        if (fileBytes.Length - i < BLOCK_RECORD_SIZE)
                            recordLength = fileBytes.Length - i;

                        byte[] bufferToSend = new byte[recordLength];
                        
                        try
                        {
                            Array.Copy(fileBytes, i, bufferToSend, 0, recordLength);

                            WriteFileRecord(153, (ushort)(i / BLOCK_RECORD_SIZE), (ushort)recordLength, bufferToSend);
                        }
                        catch
                        { throw; }
                    }
                // Closed before WriteRegister, because WriteRTDBParameter calls Open
                // unconditionally and SerialPort.Open throws on a port that is already open.
                _serialPort.Close();
                // Reached only after every record's reply passed its CRC check.
                WriteRegister(0x132, 1);
            }
            else
                throw new Exception(string.Format("Error. File {0} is not exist", pathToFile));
            _serialPort.Close();
        }

        /// <summary>
        /// Same byte-order decoding as ReadSingleHoldingRegister, but the request goes through the
        /// 0x04 packer.
        /// </summary>
        public ushort ReadSingleInputRegister(ushort _regAddress)
        {
            byte[] buffRead = ReadInputRegister(_regAddress,1);
            Array.Reverse(buffRead);
            return BitConverter.ToUInt16(buffRead, 0);
        }

        #region Helper functions

        /// <summary>
        /// Sends a 0x04 request and returns only the data bytes of the reply. Any exception inside
        /// the try is swallowed, and the call ends in a single "Modbus error" once the port is
        /// closed.
        /// </summary>
        private byte[] ReadInputRegister(ushort _regAddress, ushort numRegisters)
        {
            ModbusFunctionRIR0x04 packModbusFunction = new ModbusFunctionRIR0x04();

            byte[] buffForSend = packModbusFunction.PackQueryCRC(_regAddress, numRegisters);
            ushort crc;
            byte[] buffForReturn = null;

            crc = ModbusCRC.Get(buffForSend, 0, buffForSend.Length - 2);
            buffForSend[buffForSend.Length - 1] = (byte)((crc >> 8) & 0xFF);
            buffForSend[buffForSend.Length - 2] = (byte)(crc & 0xFF);
            try //Try to synchronize with device
            {
                _serialPort.Open();
                _serialPort.Write(buffForSend, 0, buffForSend.Length);
                System.Threading.Thread.Sleep(50);

                // An empty or one-byte reply cannot pass the check below, because ToUInt16 cannot
                // read at index -2 or -1.
                byte[] response = new byte[_serialPort.BytesToRead];
                if (_serialPort.BytesToRead > 0)
                {
                    _serialPort.Read(response, 0, response.Length);
                }

                crc = ModbusCRC.Get(response, 0, response.Length - 2);
                ushort crcReceived = BitConverter.ToUInt16(response, response.Length - 2);
                if (crc != crcReceived)
                {
                    throw new Exception("Expected CRC is wrong");
                }

                // An RTU reply is address, function, byte count, data and CRC, with response[2] as
                // the count: 2 registers give a 9-byte reply whose 4 data bytes are copied from
                // index 3.
                buffForReturn = new byte[response[2]];                
                Array.Copy(response, 3, buffForReturn, 0, response[2]);

            }
            catch (Exception)
            {}
            finally
            {
                if (_serialPort.IsOpen)
                    _serialPort.Close();
            }
            // Stays null whenever anything before its allocation threw.
            if (buffForReturn != null)
                return buffForReturn;
            else
                throw new Exception("Modbus error");
        }

        /// <summary>
        /// Holding-register read through the 0x03 packer, with the same framing, 50 ms wait and
        /// error handling as ReadInputRegister.
        /// </summary>
        private byte[] ReadRTDBParameter(ushort _regAddress, ushort numRegisters)
        {
            ModbusFunctionRHR0x03 packModbusFunction = new ModbusFunctionRHR0x03();

            byte[] buffForSend = packModbusFunction.PackQueryCRC(_regAddress, numRegisters);
            ushort crc;
            byte[] buffForReturn = null;

            crc = ModbusCRC.Get(buffForSend, 0, buffForSend.Length - 2);
            buffForSend[buffForSend.Length - 1] = (byte)((crc >> 8) & 0xFF);
            buffForSend[buffForSend.Length - 2] = (byte)(crc & 0xFF);
            try //Try to synchronize with device
            {
                _serialPort.Open();
                _serialPort.Write(buffForSend, 0, buffForSend.Length);
                System.Threading.Thread.Sleep(50);

                byte[] response = new byte[_serialPort.BytesToRead];
                if (_serialPort.BytesToRead>0)
                {
                    _serialPort.Read(response, 0, response.Length);
                }

                crc = ModbusCRC.Get(response, 0, response.Length - 2);
                ushort crcReceived = BitConverter.ToUInt16(response, response.Length - 2);
                if (crc!=crcReceived)
                {
                    throw new Exception("Expected CRC is wrong");
                }

                buffForReturn = new byte[response[2]];
                Array.Copy(response, 3, buffForReturn, 0, response[2]);
                // Returning inside the try still runs finally, so the port is closed before the
                // caller gets the data.
                return buffForReturn;
            }
            catch (Exception)
            {}
            finally
            {
                if (_serialPort.IsOpen)
                    _serialPort.Close();
            }
            if (buffForReturn != null)
                return buffForReturn;
            else
                throw new Exception("Modbus error");
        }

        /// <summary>
        /// File-record read through the 0x14 packer using the same exchange. The bytes copied after
        /// the length byte are the whole response payload, including the sub-response length and
        /// reference type that come before the record data in a 0x14 reply.
        /// </summary>
        private byte[] ReadFileRecord(ushort FileNumber, ushort RecordNumber, ushort RecordLength)
        {
            ModbusFunctionRFR0x14 packModbusFunction = new ModbusFunctionRFR0x14();

            byte[] buffForSend = packModbusFunction.PackQueryCRC(FileNumber, RecordNumber, RecordLength);
            ushort crc;
            byte[] buffForReturn = null;

            crc = ModbusCRC.Get(buffForSend, 0, buffForSend.Length - 2);
            buffForSend[buffForSend.Length - 1] = (byte)((crc >> 8) & 0xFF);
            buffForSend[buffForSend.Length - 2] = (byte)(crc & 0xFF);
            try //Try to synchronize with device
            {
                _serialPort.Open();
                _serialPort.Write(buffForSend, 0, buffForSend.Length);
                System.Threading.Thread.Sleep(50);

                byte[] response = new byte[_serialPort.BytesToRead];
                if (_serialPort.BytesToRead > 0)
                {
                    _serialPort.Read(response, 0, response.Length);
                }

                crc = ModbusCRC.Get(response, 0, response.Length - 2);
                ushort crcReceived = BitConverter.ToUInt16(response, response.Length - 2);
                if (crc != crcReceived)
                {
                    throw new Exception("Expected CRC is wrong");
                }

                buffForReturn = new byte[response[2]];
                Array.Copy(response, 3, buffForReturn, 0, response[2]);
                return buffForReturn;
            }
            catch (Exception)
            { }
            finally
            {
                if (_serialPort.IsOpen)
                    _serialPort.Close();
            }
            if (buffForReturn != null)
                return buffForReturn;
            else
                throw new Exception("Modbus error");
        }

        /// <summary>
        /// Sends one record through the 0x15 packer and waits for the reply; on success it leaves
        /// the port open for the next record, and the caller closes it.
        /// </summary>
        private void WriteFileRecord(ushort FileNumber, ushort RecordNumber, ushort RecordLength, byte[] writeData)
        {
            // Addressed to slave 1 explicitly, which is also the packers' default.
            ModbusFunctionWFR0x15 packModbusFunction = new ModbusFunctionWFR0x15() { SlaveAddress = 1 };
            byte[] buffForSend = packModbusFunction.PackQueryCRC(FileNumber, RecordNumber, RecordLength, writeData);
            ushort crc;

            crc = ModbusCRC.Get(buffForSend, 0, buffForSend.Length - 2);
            buffForSend[buffForSend.Length - 1] = (byte)((crc >> 8) & 0xFF);
            buffForSend[buffForSend.Length - 2] = (byte)(crc & 0xFF);

            // Opens only when needed, since records after the first find the port still open.
            if(!_serialPort.IsOpen)
                _serialPort.Open();
            _serialPort.Write(buffForSend, 0, buffForSend.Length);

            System.Threading.Thread.Sleep(5);

            var resBytes = new System.Collections.Generic.List<byte>();
            // Polls up to 999 times at 2 ms, about 2 s, and stops once the bytes collected equal
            // the request length, since a 0x15 reply echoes the request.
            int timeout = 1000;
            while (--timeout != 0)
            {
                System.Threading.Thread.Sleep(2);
                if (_serialPort.BytesToRead > 0)
                {
                    var tmpBytes = new byte[_serialPort.BytesToRead];
                    _serialPort.Read(tmpBytes, 0, tmpBytes.Length);
                    resBytes.AddRange(tmpBytes);
                    // A reply of any other length never matches, so the loop runs out and the CRC
                    // check below decides.
                    if (resBytes.Count == buffForSend.Length)
                        break;
                }
            }
            try
            {
                byte[] replyBytes = resBytes.ToArray();
                crc = ModbusCRC.Get(replyBytes, 0, replyBytes.Length - 2);
                ushort crcReceived = BitConverter.ToUInt16(replyBytes, replyBytes.Length - 2);
                if (crc != crcReceived)
                {
                    throw new Exception("Expected CRC is wrong");
                }
            }
            catch
            {
                // Any missing, short or bad-CRC reply closes the port and surfaces as this
                // exception, which stops WriteFile.
                _serialPort.Close();
                throw new Exception("Modbus error");
            }
        }

        #endregion

        /// <summary>
        /// Sends symbol_ twice on another port and returns the first byte received within 50 ms, or
        /// throws if nothing arrived; finally restores the home port name even on failure.
        /// </summary>
        public byte WriteCharToPort(string portName_, byte symbol_)
        {
            int response = 0;
            _serialPort.PortName = portName_;
            try
            {
                _serialPort.Open();
                _serialPort.Write(new [] {symbol_, symbol_}, 0, 2);
                System.Threading.Thread.Sleep(50);           
                if (_serialPort.BytesToRead > 0)
                {
                    response = _serialPort.ReadByte();
                }
                else
                    throw new Exception("No echo from device");
            }
            catch(Exception e)
            {
                // Only the message survives; the original exception type is not kept.
                throw new Exception(e.Message);
            }
            finally
            {                
                _serialPort.Close();
                _serialPort.PortName = portName;               
            }
            // ReadByte's result here is 0 to 255, so it fits a byte.
            return Convert.ToByte(response);


        }

        /// <summary>
        /// Writes the string as ASCII to another port without waiting for any reply; Encoding.ASCII
        /// turns non-ASCII characters into '?'.
        /// </summary>
        public void WriteStringToPort(string portName_, string stringLine)
        {            
            _serialPort.PortName = portName_;
            try
            {
                _serialPort.Open();
                byte[] buffTosend = System.Text.Encoding.ASCII.GetBytes(stringLine);
                _serialPort.Write(buffTosend, 0, buffTosend.Length);
            }
            finally
            {
                _serialPort.Close();
                _serialPort.PortName = portName;       
            }
        }

        /// <summary>
        /// Reads only the cache and sends no traffic to the device.
        /// </summary>
        public ushort GetStoredValue(ushort _regAddress)
        {
            if (varStored.Length <= _regAddress)
                throw new Exception(string.Format("Variable with '{0}' index was not stored", _regAddress));
            else
                return varStored[_regAddress];
        }

        /// <summary>
        /// Closes the shared port; no other state is reset.
        /// </summary>
        public void Dispose()
        {
            _serialPort.Close();
        }
    }
}
