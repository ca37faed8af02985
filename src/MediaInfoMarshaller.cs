/*
 * Converts a MediaInfo to and from a binary stream as eleven fields written back to back, with no
 * presence flags or field tags: Name, MediaColor, Weight, Description, Punchcount, Width, Length,
 * InsertType, Oriented, CycleCount and Tab. Nothing on the wire marks where a field starts, so the
 * reader relies on order alone. SizeOf, Encode and Decode must list the fields in the same
 * sequence, and a change to one must be mirrored in the other two.
 */
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public static class MediaInfoMarshaller
  {
    public static int SizeOf(MediaInfo value)
    {
      // The total is the sum of each field's encoded size. InsertType is an enum and adds 4 bytes;
      // the string sizes are computed from the values passed in.
      return (0  + StringMarshaller.SizeOf(value.Name) + StringMarshaller.SizeOf(value.MediaColor) + IntMarshaller.SizeOf(value.Weight) + StringMarshaller.SizeOf(value.Description) + IntMarshaller.SizeOf(value.Punchcount) + IntMarshaller.SizeOf(value.Width) + IntMarshaller.SizeOf(value.Length) + InsertTypeMarshaller.SizeOf(value.InsertType) + BoolMarshaller.SizeOf(value.Oriented) + IntMarshaller.SizeOf(value.CycleCount) + BoolMarshaller.SizeOf(value.Tab));
    }

    public static void Encode(BinaryWriter toSend, MediaInfo item, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      {
        StringMarshaller.Encode(toSend, item.Name, ch);
      }
      {
        StringMarshaller.Encode(toSend, item.MediaColor, ch);
      }
      {
        IntMarshaller.Encode(toSend, item.Weight, ch);
      }
      {
        StringMarshaller.Encode(toSend, item.Description, ch);
      }
      {
        IntMarshaller.Encode(toSend, item.Punchcount, ch);
      }
      {
        IntMarshaller.Encode(toSend, item.Width, ch);
      }
      {
        IntMarshaller.Encode(toSend, item.Length, ch);
      }
      {
        InsertTypeMarshaller.Encode(toSend, item.InsertType, ch);
      }
      {
        BoolMarshaller.Encode(toSend, item.Oriented, ch);
      }
      {
        IntMarshaller.Encode(toSend, item.CycleCount, ch);
      }
      {
        BoolMarshaller.Encode(toSend, item.Tab, ch);
      }
    }    

    public static MediaInfo Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      {
        // Decode starts from a default MediaInfo and assigns each of the eleven fields in wire
        // order.
        MediaInfo decoded = new MediaInfo();        
        decoded.Name = StringMarshaller.Decode(data, ch);        
        decoded.MediaColor = StringMarshaller.Decode(data, ch);        
        decoded.Weight = IntMarshaller.Decode(data, ch);        
        decoded.Description = StringMarshaller.Decode(data, ch);        
        decoded.Punchcount = IntMarshaller.Decode(data, ch);        
        decoded.Width = IntMarshaller.Decode(data, ch);        
        decoded.Length = IntMarshaller.Decode(data, ch);        
        decoded.InsertType = InsertTypeMarshaller.Decode(data, ch);        
        decoded.Oriented = BoolMarshaller.Decode(data, ch);        
        decoded.CycleCount = IntMarshaller.Decode(data, ch);        
        decoded.Tab = BoolMarshaller.Decode(data, ch);        
        return decoded;
      }
    } 
  }
}
