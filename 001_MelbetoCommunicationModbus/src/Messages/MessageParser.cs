/*
 * Turns raw Modbus RTU frames into typed messages: read-holding-registers, read-input-registers
 * and write-multiple-registers requests and responses, plus read-file-record responses. Each
 * TryParse method checks for null, then checks the CRC through ProtocolConservator.Rtu.IsValid,
 * then the function byte and the length rules. Any failure is stored as an exception inside a
 * MessageParseResult rather than thrown. The ParseTo methods call the matching TryParse and throw
 * that stored exception, so both styles share one set of checks. Register values are built from
 * consecutive byte pairs through DataConverter.ToWord.
 */
using System;
using System.Collections.Generic;
using Melbeto.Communication.Core;
using Melbeto.Communication.Modbus.DataTypes;
using Melbeto.Communication.Modbus.Protocols;

namespace Melbeto.Communication.Modbus.Messages
{
    /// <summary>
    /// Provide methods for parse messages
    /// </summary>
    public static class MessageParser
    {
        /// <summary>
        /// Parses to rt uX03 response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public static X03RtuResponseMessage ParseToX03RtuResponse(byte[] response)
        {
            // On failure the stored exception is thrown here, so callers get ArgumentNullException
            // for null input and MessageIsWrongException for a malformed frame.
            MessageParseResult r = TryParseToX03RtuResponse(response);

            if(r.IsException)
                throw r.Exception;

            // The cast holds because TryParseToX03RtuResponse stores only an X03RtuResponseMessage
            // when it succeeds.
            return (X03RtuResponseMessage) r.Message;
        }
        /// <summary>
        /// Parses to rt uX03 request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public static X03RtuRequestMessage ParseToX03RtuRequest(byte[] request)
        {
            MessageParseResult r = TryParseToX03RtuRequest(request);
            if(r.IsException)
                throw r.Exception;

            // The cast matches the only message type TryParseToX03RtuRequest creates on success.
            return (X03RtuRequestMessage) r.Message;
        }
        /// <summary>
        /// Parses to rt uX04 response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public static X04RtuResponseMessage ParseToX04RtuResponse(byte[] response)
        {
            MessageParseResult r = TryParseToX04RtuResponse(response);
            if(r.IsException)
                throw r.Exception;

            // The cast matches the only message type TryParseToX04RtuResponse creates on success.
            return (X04RtuResponseMessage) r.Message;
        }
        /// <summary>
        /// Parses to rt uX04 request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public static X04RtuRequestMessage ParseToX04RtuRequest(byte[] request)
        {
            MessageParseResult r = TryParseToX04RtuRequest(request);
            if(r.IsException)
                throw r.Exception;

            // The cast matches the only message type TryParseToX04RtuRequest creates on success.
            return (X04RtuRequestMessage) r.Message;
        }

        /// <summary>
        /// Parses to x10 rtu request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public static X10RtuRequestMessage ParseToX10RtuRequest(byte[] request)
        {
            MessageParseResult r = TryParseToX10RtuRequest(request);
            if (r.IsException)
                throw r.Exception;

            // The cast matches the only message type TryParseToX10RtuRequest creates on success.
            return (X10RtuRequestMessage)r.Message;
        }
        /// <summary>
        /// Parses to x10 rtu response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public static X10RtuResponseMessage ParseToX10RtuResponse(byte[] response)
        {
            MessageParseResult r = TryParseToX10RtuResponse(response);
            if (r.IsException)
                throw r.Exception;

            // The cast matches the only message type TryParseToX10RtuResponse creates on success.
            return (X10RtuResponseMessage)r.Message;
        }

        
        /// <summary>
        /// Try Parses to x03 rtu response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public static MessageParseResult TryParseToX03RtuResponse(byte[] response)
        {
            if(response == null)
                return new MessageParseResult(new ArgumentNullException("response"));

            // The CRC check works on ints, so the bytes are widened first. IsValid compares the
            // last two values, read high byte first, with the CRC of all the earlier values.
            int[] data = DataConverter.ToInts(response);
            if (!ProtocolConservator.Rtu.IsValid(data))
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x03 response message is not correct."));

            // Byte 0 is the slave address and byte 1 the function code. A frame whose function
            // byte differs from read-holding-registers is rejected before any payload is read.
            byte slaveAddress = response[0];
            if ((Functions) response[1] != Functions.X03ReadHoldingRegisters)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x03 response message is not correct, Function is " +
                                                response[1]));

            // The payload sits between the three header bytes (address, function, byte count) and
            // the two CRC bytes, hence Length - 5. For a 9-byte frame that gives 4 payload bytes.
            var outputData = new int[response.Length - 5];
            for (int i = 0; i < outputData.Length; i++)
            {
                outputData[i] = response[i+3];
            }
            // Byte 2 is the byte count the device declared. It must equal the payload length
            // actually received, for example 4 for the 9-byte frame above.
            if (response[2] != outputData.Length)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x03 response message is not correct, ByteCount not equals data length."));
            
            int length = response.Length - 5;
            // Each register takes two bytes, so an odd payload cannot be split into words.
            if (length % 2 != 0)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x03 response data message is not even the size."));

            var words = new Word[length / 2];
            // j starts at the first payload byte and each word takes bytes j and j + 1. Four
            // payload bytes therefore give words from indexes 3-4 and 5-6.
            for (int i = 0, j = 3; i < words.Length; i++, j += 2)
            {
                words[i] = DataConverter.ToWord(response[j], response[j + 1]);
            }
            return new MessageParseResult(new X03RtuResponseMessage(slaveAddress, words));
        }
        /// <summary>
        /// Trys the parse to x03 rtu request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public static MessageParseResult TryParseToX03RtuRequest(byte[] request)
        {
            if (request == null) return new MessageParseResult(new ArgumentNullException("request"));

            int[] data = DataConverter.ToInts(request);
            if (!ProtocolConservator.Rtu.IsValid(data))
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x03 request message is not correct."));

            byte slaveAddress = request[0];
            if ((Functions) request[1] != Functions.X03ReadHoldingRegisters)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x03 request message is not correct, Function is " +
                                                request[1]));
            // A read request is exactly address, function, start address (2 bytes), quantity (2
            // bytes) and CRC (2 bytes), which makes 8 bytes. Any other length is rejected.
            if (request.Length != 8)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x03 request message is not correct, package bytes is " + request.Length));

            // Bytes 2-3 hold the first register address and bytes 4-5 the register count. Each
            // pair is read in the order the request classes write it, High then Low.
            Word adr = DataConverter.ToWord(request[2], request[3]);
            Word quantity = DataConverter.ToWord(request[4], request[5]);

            return new MessageParseResult(new X03RtuRequestMessage(slaveAddress, adr, quantity));
        }

        /// <summary>
        /// Trys the parse to x04 rtu response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public static MessageParseResult TryParseToX04RtuResponse(byte[] response)
        {
            if (response == null)
                return new MessageParseResult(new ArgumentNullException("response"));

            // The checks follow the read-holding-registers response: CRC first, then the function
            // byte, then the declared byte count against Length - 5, then even size.
            int[] data = DataConverter.ToInts(response);
            if (!ProtocolConservator.Rtu.IsValid(data))
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x04 response message is not correct."));

            byte slaveAddress = response[0];
            if ((Functions) response[1] != Functions.X04ReadInputRegisters)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x04 response message is not correct, Function is " +
                                                response[1]));

            var outputData = new int[response.Length - 5];
            for (int i = 0; i < outputData.Length; i++)
            {
                outputData[i] = response[i + 3];
            }
            // Byte 2 must equal the number of bytes between the 3-byte header and the 2-byte CRC.
            if (response[2] != outputData.Length)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x04 response message is not correct, ByteCount not equals data length."));

            int length = response.Length - 5;
            if (length % 2 != 0)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x04 response data message is not even the size."));

            var words = new Word[length / 2];
            for (int i = 0, j = 3; i < words.Length; i++, j += 2)
            {
                // Words come from payload pairs starting at index 3, as in the x03 response.
                words[i] = DataConverter.ToWord(response[j], response[j + 1]);
            }
            return new MessageParseResult(new X04RtuResponseMessage(slaveAddress, words));
        }
        /// <summary>
        /// Trys the parse to x04 rtu request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public static MessageParseResult TryParseToX04RtuRequest(byte[] request)
        {
            if (request == null)
                return new MessageParseResult(new ArgumentNullException("request"));

            int[] data = DataConverter.ToInts(request);
            if (!ProtocolConservator.Rtu.IsValid(data))
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x04 request message is not correct."));

            byte slaveAddress = request[0];
            if ((Functions) request[1] != Functions.X04ReadInputRegisters)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x04 request message is not correct, Function is " +
                                                request[1]));
            // Like the x03 request, this frame must be exactly 8 bytes: header, start address,
            // quantity and CRC.
            if (request.Length != 8)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x04 request message is not correct, package bytes is " +
                                                +request.Length));
            // The start address is taken from bytes 2-3 and the register count from bytes 4-5.
            Word adr = DataConverter.ToWord(request[2], request[3]);
            Word quantity = DataConverter.ToWord(request[4], request[5]);

            return new MessageParseResult(new X04RtuRequestMessage(slaveAddress, adr, quantity));
        }

        /// <summary>
        /// Parses to x10 rtu request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public static MessageParseResult TryParseToX10RtuRequest(byte[] request)
        {
            if (request == null)
                return new MessageParseResult(new ArgumentNullException("request"));

            int[] data = DataConverter.ToInts(request);
            if (!ProtocolConservator.Rtu.IsValid(data))
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x10 request message is not correct."));

            byte slaveAddress = request[0];
            if ((Functions) request[1] != Functions.X10WriteMultipleRegisters)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x10 request message is not correct, Function is " +
                                                request[1]));
            // The shortest accepted frame is 9 bytes: address, function, start address (2),
            // quantity (2), byte count, and CRC (2), carrying no values.
            if (request.Length < 9)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x10 request message is not correct, package bytes is " +
                                                +request.Length));
            Word adr = DataConverter.ToWord(request[2], request[3]);
            Word quantity = DataConverter.ToWord(request[4], request[5]);

            // Values start after the seven header bytes and stop before the CRC, hence Length - 9.
            // A request writing two registers is 13 bytes with 4 value bytes.
            var outputData = new int[request.Length - 9];
            for (int i = 0; i < outputData.Length; i++)
            {
                outputData[i] = request[i + 7];
            }
            // Byte 6 is the declared value byte count and must match the bytes actually present
            // between the header and the CRC.
            if (request[6] != outputData.Length)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x10 response message is not correct, ByteCount not equals data length."));

            int length = request.Length - 9;
            if (length % 2 != 0)
                return new MessageParseResult(
                    new MessageIsWrongException("Rtu x10 response data message is not even the size."));

            var words = new Word[length / 2];
            // j starts at index 7, the first value byte. Two registers are read from indexes 7-8
            // and 9-10.
            for (int i = 0, j = 7; i < words.Length; i++, j += 2)
            {
                words[i] = DataConverter.ToWord(request[j], request[j + 1]);
            }

            return new MessageParseResult(new X10RtuRequestMessage(slaveAddress, adr, quantity, words));
        }
        /// <summary>
        /// Parses to x10 rtu response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public static MessageParseResult TryParseToX10RtuResponse(byte[] response)
        {
            if (response == null)
                return new MessageParseResult(new ArgumentNullException("response"));
                
            int[] data = DataConverter.ToInts(response);
            if (!ProtocolConservator.Rtu.IsValid(data))
                return new MessageParseResult(new MessageIsWrongException("Rtu x10 response message is not correct."));

            byte slaveAddress = response[0];
            if ((Functions) response[1] != Functions.X10WriteMultipleRegisters)
                return new MessageParseResult(new MessageIsWrongException("Rtu x10 response message is not correct, Function is " +
                                                                          response[1]));
            // A write response carries no values: address, function, start address, quantity and
            // CRC make 8 bytes. Longer frames are accepted, and only bytes 2 to 5 are read.
            if (response.Length < 8)
                return new MessageParseResult(new MessageIsWrongException("Rtu x10 response message is not correct, package bytes is " +
                                                                          response.Length));
            var adr = DataConverter.ToWord(response[2], response[3]);
            var quantity = DataConverter.ToWord(response[4], response[5]);

            return new MessageParseResult(new X10RtuResponseMessage(slaveAddress, adr, quantity));
        }

        public static MessageParseResult TryParseToX14RtuResponse(byte[] response)
        {
            if (response == null)
                return new MessageParseResult(new ArgumentNullException("response"));

            int[] data = DataConverter.ToInts(response);
            if (!ProtocolConservator.Rtu.IsValid(data))
                return new MessageParseResult(new MessageIsWrongException("Rtu x14 response message is not correct."));

            byte slaveAddress = response[0];
            if ((Functions) response[1] != Functions.X14ReadFileRecord)
                return new MessageParseResult(new MessageIsWrongException("Rtu x14 response message is not correct, Function is " +
                                                                          response[1]));
            // Five bytes cover the address, function, byte count and the two CRC bytes, with no
            // sub-responses.
            if (response.Length < 5)
                return new MessageParseResult(new MessageIsWrongException("Rtu x14 response message is not correct, package bytes is " +
                                                                          response.Length));

            var subResps = new List<X14RtuSubResponse>();
            // Sub-responses start at index 3, after the byte-count header. The loop ends once i
            // passes Length - 3, so the two trailing CRC bytes are never read as a sub-response.
            for (int i = 3; i <= response.Length - 3;)
            {
                int lastIndex;
                X14RtuSubResponse s = GetSubResponse(response, i, out lastIndex);
                if (s == null)
                    return new MessageParseResult(new MessageIsWrongException("Rtu x14 response message is not correct, sub-response at " +
                                                                              i + " overruns the package"));
                // GetSubResponse reports the index of its own last byte, so the next sub-response
                // starts right after it. A length byte of 0 still moves i forward by one.
                i = lastIndex + 1;
                subResps.Add(s);
            }

            return new MessageParseResult(new X14RtuResponseMessage(slaveAddress, subResps.ToArray()));
        }
        /// <summary>
        /// Reads one sub-response at startIndex, whose first byte gives how many bytes follow it.
        /// endIndex becomes startIndex plus that count, the index of its last byte. Byte startIndex
        /// + 1 is skipped and words are read from the pairs after it. Example: at index 3 with
        /// value 5, endIndex is 8, byte 4 is skipped and words come from 5-6 and 7-8. Null is
        /// returned when either index falls outside the array, with endIndex left at 0 if the start
        /// was already out of range.
        /// </summary>
        public static X14RtuSubResponse GetSubResponse(byte[] response, int startIndex, out int endIndex)
        {
            endIndex = 0;
            if (startIndex >= response.Length) return null;
            endIndex = startIndex + response[startIndex];
            if(endIndex >= response.Length) return null;
            var ws = new List<Word>();
            for (int j = startIndex + 2; j < endIndex; j += 2)
            {
                ws.Add(DataConverter.ToWord(response[j], response[j + 1]));
            }
            return new X14RtuSubResponse(ws.ToArray());


        }
    }
}
