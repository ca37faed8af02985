using System;
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  /// <summary>
  /// FeedDirection always occupies 4 bytes on the wire, as an Int32.
  /// </summary>
  public static class FeedDirectionMarshaller
  {
    public static int SizeOf(FeedDirection value)
    {
      // constant sized builtin type, e.g. int, bool
      // note that enums are always marshalled as Int32 ignoring the actual representation of T
      return 4;
    }

    public static void Encode(BinaryWriter toSend, FeedDirection value, ConnectionHandler ch)
    {
      // constant sized builtin type, e.g. int, bool
      // note that enums are always marshalled as Int32 ignoring the actual representation of T
      toSend.Write((int)value);
    }    

    /// <summary>
    /// An undefined int is cast through unchanged, without error.
    /// </summary>
    public static FeedDirection Decode(BinaryReader data, ConnectionHandler ch)
    {
          // note that enums are always marshalled as Int32 ignoring the actual representation of T
      // constant sized builtin type, e.g. int, bool
      return (FeedDirection)data.ReadInt32();
    } 
  }
}
