/*
 * Converts a SettingItem to and from a binary stream as two strings, Key then Value, each handled
 * by StringMarshaller. SizeOf, Encode and Decode must keep this order, because the stream carries
 * no field markers.
 */
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public static class SettingItemMarshaller
  {
    public static int SizeOf(SettingItem value)
    {
      return (0  + StringMarshaller.SizeOf(value.Key) + StringMarshaller.SizeOf(value.Value));
    }

    public static void Encode(BinaryWriter toSend, SettingItem item, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      {
        StringMarshaller.Encode(toSend, item.Key, ch);
      }
      {
        StringMarshaller.Encode(toSend, item.Value, ch);
      }
    }    

    public static SettingItem Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      {
        SettingItem decoded = new SettingItem();        
        decoded.Key = StringMarshaller.Decode(data, ch);        
        decoded.Value = StringMarshaller.Decode(data, ch);        
        return decoded;
      }
    } 
  }
}
