/*
 * Converts a list of RuntimeContradiction items to and from a binary stream. The format is a
 * 4-byte element count followed by each element in list order, with every element delegated to
 * RuntimeContradictionMarshaller.
 */
using System.Collections.Generic;
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public static class RuntimeContradictionListMarshaller
  {
    public static int SizeOf(List<RuntimeContradiction> value)
    {
      // The 4 covers the Int32 count prefix, so an empty list takes 4 bytes and each element adds
      // its own encoded size. value must not be null, or the foreach throws.
      int size = 4; // length
      foreach(var item in value)
      {    
        size += RuntimeContradictionMarshaller.SizeOf(item);
      }
      return size;
    }

    public static void Encode(BinaryWriter toSend, List<RuntimeContradiction> runtimeContradictionList, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
        // Marshal a copy of the list
        var runtimeContradictionListCopy = new List<RuntimeContradiction>(runtimeContradictionList);
        // The count and the loop both read the copy, so the prefix written equals the number of
        // elements encoded after it.
        var total = runtimeContradictionListCopy.Count;
        toSend.Write(total);
        foreach(var item in runtimeContradictionListCopy)
        {
          RuntimeContradictionMarshaller.Encode(toSend, item, ch, brokers);
        }
    }    

    public static List<RuntimeContradiction> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
        // read length
        var count = data.ReadInt32();
        // Encode never writes a negative count, so one found here is rejected as corrupt data.
        if (count < 0)
        {
          throw new InvalidDataException("Invalid element count " + count + " for RuntimeContradiction list");
        }
        // grow as elements are read, so a truncated message ends in EndOfStreamException
        var result = new List<RuntimeContradiction>();
        for(var i = 0; i < count; ++i)
        {
          // read elements the same way as the scalar elements
          result.Add(RuntimeContradictionMarshaller.Decode(data, ch, brokers));
        }
        return result;
    } 
  }
}
