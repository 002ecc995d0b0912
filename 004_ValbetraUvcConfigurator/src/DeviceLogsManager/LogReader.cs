/*
 * Reads a block of device memory over a transport as file records and keeps it as a word buffer;
 * subclasses set the block by its start and end byte addresses. ReadDataFromDevice maps the
 * address range onto files of 9999 words and requests each file in chunks of 32 records, with
 * retries. It packs all replies into one buffer and then copies out the requested window. The
 * buffer can also be written to or loaded from a binary file. State moves from NotReaded through
 * Reading to Readed, GetOutBuffer returns data only in Readed, and SetDevice must supply a
 * transport before the device is read.
 */
using System;
using Melbeto.Communication.Core;
using Melbeto.Communication.Modbus.DataTypes;
using Melbeto.Communication.Serial;
using Melbeto.Communication.Modbus;

using System.Windows;

using System.IO;
using Melbeto.Communication.Modbus.Messages;
using NLog;

namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    abstract class LogReader
    {
        
        protected const byte ModbusSlaveAddress = 0x01;
        /// <summary>
        /// Bytes per file: 9999 word records of two bytes each, so dividing a byte address by this
        /// gives a file index.
        /// </summary>
        protected const int FileSize = 19998;
        protected const int MemoryEndAddress = 0x00040000;
        protected const int EndRecordNumberInFile = 9999;
        /// <summary>
        /// Number of records asked for in one request, and also the step of the progress counter.
        /// </summary>
        protected const int RecordLength = 32;
        int firstFile;
        int EndFileNumber = 13;
        readonly int endAdrs;
        readonly int startAdrs;
        /// <summary>
        /// Holds the requested window once it has been read or loaded; each read or load replaces
        /// it.
        /// </summary>
        Word[] outbuffer;
    
        LogReaderState state;
        ITransport transport;
        protected LogReader(int startAddress, int endAddress)
        {
            startAdrs = startAddress;
            endAdrs = endAddress;
            outbuffer = null;
            transport = null;
            state = LogReaderState.NotReaded;
        }

        internal LogReaderState State
        {
            get
            {
                return state;
            }
        }

        /// <summary>
        /// Чтение данных из устройства.
        /// </summary>
        /// <returns>Чтение прошло успешно</returns>
        public bool ReadDataFromDevice(ProgressMaster pm)
        {
            // Stays true unless a chunk fails. A false result leaves the state at Reading, so
            // GetOutBuffer keeps returning null.
            var result = true;
            if (!transport.IsConnected)
                transport.Connect();
            state = LogReaderState.Reading;

            // Integer division gives the file holding startAdrs, and the ceiling below gives one
            // past the file holding endAdrs. For start 0 and end 59993, firstFile is 0 and
            // EndFileNumber is ceil(2.9999) = 3.
            firstFile = startAdrs / FileSize;

            EndFileNumber = (int)Math.Ceiling(endAdrs / (double)FileSize);
            // The window has one word per two bytes of the inclusive range, which is 29997 words
            // in the example above. inBuffer below holds whole files, 3 * 9999 = 29997 words.
            outbuffer = new Word[(endAdrs - startAdrs + 1) / 2];
            int k = 0;
            Word[] inBuffer = new Word[(EndFileNumber - firstFile) * EndRecordNumberInFile];
            // The progress maximum equals the number of words to read, but rawProgress grows by 32
            // on every attempt, retries included.
            pm.SetMax((EndFileNumber - firstFile) * EndRecordNumberInFile);

            int rawProgress = 0;
            for (int fileIndex = firstFile; fileIndex < EndFileNumber; fileIndex++)
            {
                bool fileFailed = false;
                // Chunks start at records 0, 32, and so on up to 9984. The last chunk asks for
                // 9999 - 9984 = 15 records, so a request never runs past the end of a file.
                for (int i = 0; i < EndRecordNumberInFile; i += RecordLength)
                {
                    int errorCount = 0;
                    do
                    {
                        
            
                        try
                        {
                            pm.RaiseProgressChanged(rawProgress);
                            rawProgress += RecordLength;

                            //Получим данные
                            int count = ((i + RecordLength) >= EndRecordNumberInFile) ? (EndRecordNumberInFile - i) : RecordLength;
                            // The request names the file as fileIndex + 1, the starting record i
                            // and the record count.
                            var request = new X14RtuRequestMessage(
                                    ModbusSlaveAddress,
                                new X14RtuSubRequest[] {
                                    new X14RtuSubRequest(new Word(fileIndex + 1), new Word(i), new Word(count))
                            });
                            var byteData = transport.Send(request.ToBytes());

                            X14RtuResponseMessage m;
                            MessageParseResult parseResult = MessageParser.TryParseToX14RtuResponse(byteData);
                            //Не XX14 или Не правильный hash , тогда попробуем несколько раз прочитать данные.
                            while (parseResult.IsException && errorCount < 5)
                            {
                                
                                // Each resend counts toward the limit, so a chunk is sent at most
                                // six times before the parse failure is taken as final.
                                ++errorCount;
                                byteData = transport.Send(request.ToBytes());
                                parseResult = MessageParser.TryParseToX14RtuResponse(byteData);
                            }

                            if (!parseResult.IsException)
                            {
                                // If the parse is neither an exception nor a success, or the
                                // message is not an X14RtuResponseMessage, nothing is copied and k
                                // does not move; reading goes on with the next chunk.
                                if (parseResult.IsParseSuccess)
                                {
                                    
                                    m = parseResult.Message as X14RtuResponseMessage;
                                    if (m != null)
                                    {
                                        

                                        foreach (var sub in m.SubResponses)
                                        {
                                            try
                                            {
                                                Array.Copy(
                                                    sub.RegistersData
                                                    , 0
                                                    , inBuffer
                                                    , k
                                                    , sub.RegistersData.Length
                                                    );

                                                // k packs replies back to back across files, so
                                                // inBuffer matches the file layout only when every
                                                // chunk returns its full count.
                                                k += sub.RegistersData.Length;
                                            }
                                            catch (Exception ex)
                                            {
                                                logger.WarnException("Response x14 not correct!", ex);
                                                // A copy error marks the read as failed, but the
                                                // loop carries on with the next sub-response and
                                                // chunk.
                                                result = false;
                                            }

                                        }
                                    }
                                }

                            }
                            else
                            {
                                result = false;
                                // A failed chunk stops the rest of this file, while the outer loop
                                // still moves on to the next file.
                                fileFailed = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.WarnException("Crash during read! errorCount : " + errorCount + ex.Message, ex);
                            // An exception sends the same chunk again, counted with the parse
                            // retries; past them the file fails as below.
                            if (++errorCount <= 5)
                                continue;
                            result = false;
                            fileFailed = true;
                        }
                        break;
                    } while (true);

                    if (fileFailed)
                        break;
                }
            }

            if (result)
            {

                // The window starts (startAdrs - firstFile * FileSize) / 2 words into the first
                // file. For start 40000, firstFile is 2 and the offset is (40000 - 39996) / 2 = 2.
                Array.Copy(inBuffer, (startAdrs - (firstFile * FileSize)) / 2, outbuffer, 0, outbuffer.Length);
                state = LogReaderState.Readed;
            }
            return result;
        }

        public Word[] GetOutBuffer()
        {

            // Returns null until a read or load has finished, and after a failed read.
            return state == LogReaderState.Readed ? outbuffer : null;

        }

        public void SetDevice(ITransport newTransport)
        {
            if (newTransport == null)
                throw new ArgumentNullException("newTransport");

            transport = newTransport;
        }

        
        public void BufferToFile(string nameFile)
        {
            // BinaryWriter writes each word as two little-endian bytes, the same layout
            // BufferFromFile reads back.
            using (BinaryWriter bw = new BinaryWriter(File.Open(nameFile, FileMode.Create)))
            {
                foreach (Word element in outbuffer)
                {
                    bw.Write((ushort)element);
                }
            }
        }
        public void BufferFromFile(string nameFile)
        {
            state = LogReaderState.Reading;
            BinaryReader br = new BinaryReader(File.OpenRead(nameFile));
            FileInfo fileInfo = new FileInfo(nameFile);

            // One word per two bytes of file; an odd last byte is ignored.
            outbuffer = new Word[fileInfo.Length / 2];
            for (int i = 0; i < outbuffer.Length; i++)
            {
                outbuffer[i] = new Word(br.ReadInt16());
            }
            br.Close();
            // An exception while reading leaves the state at Reading and the buffer only partly
            // filled.
            state = LogReaderState.Readed;
        }
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
