// Stand-in for the outside IPC runtime (Ixvera.Proglibs.Ipc2): the buffers and the built-in
// marshallers that src/ calls. Everything is little-endian, as BinaryWriter writes it.
using System.IO;
using System.Text;

namespace Ixvera.Proglibs.Ipc2
{
    /// <summary>
    /// A buffer of a fixed size; writing past its end fails.
    /// </summary>
    public class ByteStream
    {
        private readonly MemoryStream mStream;

        internal ByteStream(byte[] bytes)
        {
            mStream = new MemoryStream(bytes, 0, bytes.Length, true, true);
            Reader = new BinaryReader(mStream, Encoding.UTF8, true);
            Writer = new BinaryWriter(mStream, Encoding.UTF8, true);
        }

        public BinaryReader Reader { get; }

        public BinaryWriter Writer { get; }

        internal byte[] ToArray() => mStream.ToArray();

        internal void Dispose() => mStream.Dispose();
    }

    public static class IntMarshaller
    {
        public static int SizeOf(int value) => 4;

        public static void Encode(BinaryWriter toSend, int value, ConnectionHandler ch) => toSend.Write(value);

        public static int Decode(BinaryReader data, ConnectionHandler ch) => data.ReadInt32();
    }

    public static class ByteMarshaller
    {
        public static void Encode(BinaryWriter toSend, byte value, ConnectionHandler ch) => toSend.Write(value);

        public static byte Decode(BinaryReader data, ConnectionHandler ch) => data.ReadByte();
    }

    public static class BoolMarshaller
    {
        public static int SizeOf(bool value) => 1;

        public static void Encode(BinaryWriter toSend, bool value, ConnectionHandler ch) => toSend.Write(value);

        public static bool Decode(BinaryReader data, ConnectionHandler ch) => data.ReadBoolean();
    }

    /// <summary>
    /// A 4-byte byte count followed by the UTF-8 bytes.
    /// </summary>
    public static class StringMarshaller
    {
        public static int SizeOf(string value) => 4 + Encoding.UTF8.GetByteCount(value);

        public static void Encode(BinaryWriter toSend, string value, ConnectionHandler ch)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            toSend.Write(bytes.Length);
            toSend.Write(bytes);
        }

        public static string Decode(BinaryReader data, ConnectionHandler ch)
        {
            int length = data.ReadInt32();
            byte[] bytes = data.ReadBytes(length);
            if (bytes.Length != length)
            {
                throw new EndOfStreamException("String of " + length + " bytes cut short");
            }
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
