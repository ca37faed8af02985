using System.Collections.Generic;
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public static class ReconditionActionListMarshaller
  {
    /// <summary>
    /// A 4-byte count followed by each element; an empty list is 4 bytes, and a null list throws.
    /// </summary>
    public static int SizeOf(List<ReconditionAction> value)
    {
      int size = 4; // length
      foreach(var item in value)
      {    
        size += ReconditionActionMarshaller.SizeOf(item);
      }
      return size;
    }

    public static void Encode(BinaryWriter toSend, List<ReconditionAction> reconditionActionList, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
        // Marshal a copy of the list
        var reconditionActionListCopy = new List<ReconditionAction>(reconditionActionList);
        // The count comes from the copy, keeping the count and the written elements consistent.
        var total = reconditionActionListCopy.Count;
        toSend.Write(total);
        foreach(var item in reconditionActionListCopy)
        {
          ReconditionActionMarshaller.Encode(toSend, item, ch, brokers);
        }
    }    

    public static List<ReconditionAction> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
        // read length
        var count = data.ReadInt32();
        // A negative count is rejected; zero gives an empty list.
        if (count < 0)
        {
          throw new InvalidDataException("Invalid element count " + count + " for ReconditionAction list");
        }
        // grow as elements are read, so a truncated message ends in EndOfStreamException
        var result = new List<ReconditionAction>();
        for(var i = 0; i < count; ++i)
        {
          // read elements the same way as the scalar elements
          result.Add(ReconditionActionMarshaller.Decode(data, ch, brokers));
        }
        return result;
    } 
  }
}
