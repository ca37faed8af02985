/*
 * Converts a GeneralInfo to and from a binary stream in which each optional field is a one-byte
 * presence flag, followed by the value only when the flag is true. Fields go in a fixed order,
 * OutputTrayLinking then SecurePrintingEnabled, and SizeOf, Encode and Decode must all follow it.
 */
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public static class GeneralInfoMarshaller
  {
    public static int SizeOf(GeneralInfo value)
    {
      // Each optional field costs one flag byte, plus its value size only when present. With
      // OutputTrayLinking set (a 4-byte enum) and the secure-printing flag absent, the total is (1
      // + 4) + 1 = 6.
      return (0  + (1 + ((value.OutputTrayLinking == null) ? 0 : OutputTrayLinkingMarshaller.SizeOf((OutputTrayLinking)value.OutputTrayLinking))) + (1 + ((value.SecurePrintingEnabled == null) ? 0 : BoolMarshaller.SizeOf((bool)value.SecurePrintingEnabled))));
    }

    public static void Encode(BinaryWriter toSend, GeneralInfo item, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      {
        var outputTrayLinking = item.OutputTrayLinking;
        // The "HasValue" property tells us whether the instance actually has a value
        // http://msdn.microsoft.com/en-us/library/system.nullable.hasvalue.aspx
        toSend.Write(outputTrayLinking.HasValue);
        if (outputTrayLinking.HasValue)
        {
          // Read out actual value 
          // http://msdn.microsoft.com/en-us/library/system.nullable.value.aspx
          OutputTrayLinkingMarshaller.Encode(toSend, outputTrayLinking.Value, ch);
        }
      }
      {
        var securePrintingEnabled = item.SecurePrintingEnabled;
        // The "HasValue" property tells us whether the instance actually has a value
        // http://msdn.microsoft.com/en-us/library/system.nullable.hasvalue.aspx
        toSend.Write(securePrintingEnabled.HasValue);
        if (securePrintingEnabled.HasValue)
        {
          // Read out actual value 
          // http://msdn.microsoft.com/en-us/library/system.nullable.value.aspx
          BoolMarshaller.Encode(toSend, securePrintingEnabled.Value, ch);
        }
      }
    }    

    public static GeneralInfo Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      {
        GeneralInfo decoded = new GeneralInfo();      
        
        // A false flag skips the read and leaves the property null from the default constructor.
        // This matches Encode writing no value bytes for an absent field.
        if (data.ReadBoolean())
        {
          decoded.OutputTrayLinking = OutputTrayLinkingMarshaller.Decode(data, ch);
        } 
        
        if (data.ReadBoolean())
        {
          decoded.SecurePrintingEnabled = BoolMarshaller.Decode(data, ch);
        } 
        return decoded;
      }
    } 
  }
}
