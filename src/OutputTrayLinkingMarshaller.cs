using System;
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  /// <summary>
  /// OutputTrayLinking always occupies 4 bytes on the wire, as an Int32.
  /// </summary>
  public static class OutputTrayLinkingMarshaller
  {
    public static int SizeOf(OutputTrayLinking value)
    {
      // constant sized builtin type, e.g. int, bool
      // note that enums are always marshalled as Int32 ignoring the actual representation of T
      return 4;
    }

    public static void Encode(BinaryWriter toSend, OutputTrayLinking value, ConnectionHandler ch)
    {
      // constant sized builtin type, e.g. int, bool
      // note that enums are always marshalled as Int32 ignoring the actual representation of T
      toSend.Write((int)value);
    }    

    /// <summary>
    /// The cast does no range check; an int with no named member still yields a value.
    /// </summary>
    public static OutputTrayLinking Decode(BinaryReader data, ConnectionHandler ch)
    {
          // note that enums are always marshalled as Int32 ignoring the actual representation of T
      // constant sized builtin type, e.g. int, bool
      return (OutputTrayLinking)data.ReadInt32();
    } 
  }
}
