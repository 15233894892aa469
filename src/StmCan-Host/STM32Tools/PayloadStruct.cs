/*
 * Builds a frame by putting Packet's two start bytes ahead of the payload; a single command byte
 * becomes a one-byte payload.
 */
using TALRENOR;

namespace ZensaBex
{
    /// A command frame: the head that Packet parses, then the payload.
    public class PayloadStruct
    {
        byte[] payload;

        public PayloadStruct(byte command) : this(new byte[] { command })
        {
        }

        public PayloadStruct(byte[] payload)
        {
            this.payload = payload;
        }

        public byte[] Buffer()
        {
            // A 3-byte payload gives a 5-byte frame, with the payload starting at index 2.
            byte[] buffer = new byte[payload.Length + 2];
            buffer[0] = Packet.START_BYTE1;
            buffer[1] = Packet.START_BYTE2;
            System.Buffer.BlockCopy(payload, 0, buffer, 2, payload.Length);
            return buffer;
        }
    }
}
