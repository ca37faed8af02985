/*
 * Converts a PossibleValues to and from a binary stream by handing SubKeys to
 * SettingKeysMarshaller and Values to SettingValuesListMarshaller, in that order. Encode checks
 * through Dus.Assert that neither list is null before passing it on, since both are required
 * fields. Decode replaces the empty lists made by the default constructor with the decoded ones.
 */
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public static class PossibleValuesMarshaller
  {
    public static int SizeOf(PossibleValues value)
    {
      return (0  + SettingKeysMarshaller.SizeOf(value.SubKeys) + SettingValuesListMarshaller.SizeOf(value.Values));
    }

    public static void Encode(BinaryWriter toSend, PossibleValues item, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      {
        // ...generate container marshaller call
        var subKeys = item.SubKeys;
        // The message names both the field and the struct, so a failed check points straight at
        // the null member.
        Dus.Assert(subKeys != null, "Marshalling error: Non-optional element 'item.SubKeys' in struct 'PossibleValues' is null!", "DUS", "C:\\agent01\\_work\\5\\b\\Release_Win32\\interfaces\\InterMediates\\pmmi.ifcodegen\\generated\\cs2\\pmmi\\csharp2\\src\\PossibleValuesMarshaller.cs", 33, "Encode");    
        SettingKeysMarshaller.Encode(toSend, subKeys, ch, brokers);
      }
      {
        // ...generate container marshaller call
        var values = item.Values;
        Dus.Assert(values != null, "Marshalling error: Non-optional element 'item.Values' in struct 'PossibleValues' is null!", "DUS", "C:\\agent01\\_work\\5\\b\\Release_Win32\\interfaces\\InterMediates\\pmmi.ifcodegen\\generated\\cs2\\pmmi\\csharp2\\src\\PossibleValuesMarshaller.cs", 36, "Encode");    
        SettingValuesListMarshaller.Encode(toSend, values, ch, brokers);
      }
    }    

    public static PossibleValues Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      {
        PossibleValues decoded = new PossibleValues();        
        // The order must match Encode: SubKeys first, then Values.
        decoded.SubKeys = SettingKeysMarshaller.Decode(data, ch, brokers);        
        decoded.Values = SettingValuesListMarshaller.Decode(data, ch, brokers);        
        return decoded;
      }
    } 
  }
}
