/*
 * Checks the Modbus RTU message classes on their own. Requests are built and compared with whole
 * frames written in hex. Responses are built, serialized and parsed back. Frames with a bad CRC or
 * the wrong function are rejected. W and Hex only shorten the test data.
 */
using Melbeto.Communication.Modbus.DataTypes;
using Melbeto.Communication.Modbus.Messages;
using Xunit;

namespace Tests.Modbus
{
    public class MessageTests
    {
        private static Word W(int v)
        {
            return new Word(v);
        }

        private static byte[] Hex(string s)
        {
            // Splits on single spaces, so the text must have exactly one space between bytes and
            // none at the ends.
            string[] parts = s.Split(' ');
            var b = new byte[parts.Length];
            for (int i = 0; i < b.Length; i++)
                b[i] = System.Convert.ToByte(parts[i], 16);
            return b;
        }

        [Fact]
        public void RequestsAreBuiltWithTheStandardCrcLowByteFirst()
        {
            // Each expected frame ends with its two CRC bytes, low byte first.
            Assert.Equal(Hex("01 03 00 00 00 01 84 0A"), new X03RtuRequestMessage(1, W(0), W(1)).ToBytes());
            Assert.Equal(Hex("01 04 00 00 00 01 31 CA"), new X04RtuRequestMessage(1, W(0), W(1)).ToBytes());
            // The write request carries a byte count of 4 before its two register values.
            Assert.Equal(Hex("01 10 00 01 00 02 04 00 0A 01 02 92 30"),
                new X10RtuRequestMessage(1, W(1), W(2), new[] {W(0x000A), W(0x0102)}).ToBytes());
            Assert.Equal(Hex("01 14 07 06 00 04 00 01 00 02 D8 E5"),
                new X14RtuRequestMessage(1, new[] {new X14RtuSubRequest(W(4), W(1), W(2))}).ToBytes());
        }

        [Fact]
        public void ResponsesParseBackToTheirRegisters()
        {
            X03RtuResponseMessage r3 = MessageParser.ParseToX03RtuResponse(Hex("01 03 04 12 34 00 01 7F 45"));
            // The data bytes are read as big-endian pairs into the two registers.
            Assert.Equal(new[] {W(0x1234), W(1)}, r3.RegistersData);

            byte[] x04 = new X04RtuResponseMessage(2, new[] {W(7)}).ToBytes();
            Assert.Equal(W(7), MessageParser.ParseToX04RtuResponse(x04).RegistersData[0]);

            X10RtuResponseMessage r10 = MessageParser.ParseToX10RtuResponse(new X10RtuResponseMessage(1, W(8), W(2)).ToBytes());
            Assert.Equal(W(8), r10.StartingAddress);
            Assert.Equal(W(2), r10.QuantityOfRegisters);
        }

        [Fact]
        public void FileRecordReplyWithTwoSubResponsesParsesBoth()
        {
            var sent = new X14RtuResponseMessage(1, new[]
            {
                new X14RtuSubResponse(new[] {W(0x0DFE), W(0x0020)}),
                new X14RtuSubResponse(new[] {W(0x33CD)})
            });

            // TryParse returns a result whose Message has to be cast to the concrete response.
            var parsed = (X14RtuResponseMessage) MessageParser.TryParseToX14RtuResponse(sent.ToBytes()).Message;

            Assert.Equal(2, parsed.SubResponses.Length);
            Assert.Equal(new[] {W(0x0DFE), W(0x0020)}, parsed.SubResponses[0].RegistersData);
            Assert.Equal(new[] {W(0x33CD)}, parsed.SubResponses[1].RegistersData);
        }

        [Fact]
        public void FramesWithAWrongCrcOrFunctionAreRejected()
        {
            // Only the last CRC byte differs from the frame parsed above. TryParse reports the
            // failure in its result rather than throwing.
            MessageParseResult badCrc = MessageParser.TryParseToX03RtuResponse(Hex("01 03 04 12 34 00 01 7F 46"));
            Assert.False(badCrc.IsParseSuccess);
            Assert.IsType<MessageIsWrongException>(badCrc.Exception);

            byte[] x04 = new X04RtuResponseMessage(1, new[] {W(1)}).ToBytes();
            // A valid X04 frame fed to the X03 parser throws, since the function code doesn't
            // match.
            Assert.Throws<MessageIsWrongException>(() => MessageParser.ParseToX03RtuResponse(x04));
            Assert.Throws<System.ArgumentNullException>(() => MessageParser.ParseToX10RtuResponse(null));
        }

        [Fact]
        public void WordKeepsTheLowSixteenBits()
        {
            Assert.Equal(0xFFFF, new Word(-1).Value);
            // Of 0x12345 only 0x2345 is kept; the comparison is between a Word and an int.
            Assert.True(new Word(0x12345) == 0x2345);
        }
    }
}
