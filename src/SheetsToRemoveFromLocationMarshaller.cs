/*
 * Converts a SheetsToRemoveFromLocation to and from a binary stream in this order: the location
 * string, the gather-station flag, then a one-byte presence flag for NrSheets. The count follows
 * the flag only when it is set. SizeOf, Encode and Decode all follow this same order.
 */
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public static class SheetsToRemoveFromLocationMarshaller
  {
    public static int SizeOf(SheetsToRemoveFromLocation value)
    {
      // The optional count costs 1 byte when null, and 1 plus the integer size when set. Only a
      // present count takes space beyond its flag.
      return (0  + StringMarshaller.SizeOf(value.OutputLocation) + BoolMarshaller.SizeOf(value.PossiblyInInternalGatherStation) + (1 + ((value.NrSheets == null) ? 0 : IntMarshaller.SizeOf((int)value.NrSheets))));
    }

    public static void Encode(BinaryWriter toSend, SheetsToRemoveFromLocation item, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      {
        StringMarshaller.Encode(toSend, item.OutputLocation, ch);
      }
      {
        BoolMarshaller.Encode(toSend, item.PossiblyInInternalGatherStation, ch);
      }
      {
        var nrSheets = item.NrSheets;
        // The "HasValue" property tells us whether the instance actually has a value
        // http://msdn.microsoft.com/en-us/library/system.nullable.hasvalue.aspx
        toSend.Write(nrSheets.HasValue);
        if (nrSheets.HasValue)
        {
          // Read out actual value 
          // http://msdn.microsoft.com/en-us/library/system.nullable.value.aspx
          IntMarshaller.Encode(toSend, nrSheets.Value, ch);
        }
      }
    }    

    public static SheetsToRemoveFromLocation Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      {
        SheetsToRemoveFromLocation decoded = new SheetsToRemoveFromLocation();        
        decoded.OutputLocation = StringMarshaller.Decode(data, ch);        
        decoded.PossiblyInInternalGatherStation = BoolMarshaller.Decode(data, ch);        
        // A false flag leaves NrSheets null, which matches an Encode call that wrote no count.
        if (data.ReadBoolean())
        {
          decoded.NrSheets = IntMarshaller.Decode(data, ch);
        } 
        return decoded;
      }
    } 
  }
}
