/*
 * Converts a CleanSheetsHourlyUsage to and from a binary stream as two integers, Simplex then
 * Duplex. The encoded size is the sum of the two integer sizes. Encode and Decode must keep the
 * same field order, or Decode puts each value into the wrong count.
 */
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public static class CleanSheetsHourlyUsageMarshaller
  {
    public static int SizeOf(CleanSheetsHourlyUsage value)
    {
      return (0  + IntMarshaller.SizeOf(value.Simplex) + IntMarshaller.SizeOf(value.Duplex));
    }

    public static void Encode(BinaryWriter toSend, CleanSheetsHourlyUsage item, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      {
        IntMarshaller.Encode(toSend, item.Simplex, ch);
      }
      {
        IntMarshaller.Encode(toSend, item.Duplex, ch);
      }
    }    

    public static CleanSheetsHourlyUsage Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      {
        CleanSheetsHourlyUsage decoded = new CleanSheetsHourlyUsage();        
        decoded.Simplex = IntMarshaller.Decode(data, ch);        
        decoded.Duplex = IntMarshaller.Decode(data, ch);        
        return decoded;
      }
    } 
  }
}
