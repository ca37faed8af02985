/*
 * Encodes a list of setting value strings as a 32-bit count followed by each string through
 * StringMarshaller; SettingValuesListMarshaller uses it for each inner list.
 */
using System.IO;
using System.Collections.Generic;

using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
    public static class SettingValuesMarshaller
    {
        public static int SizeOf(List<string> value)
        {
            int size = 4;
            foreach (var element in value)
                size += StringMarshaller.SizeOf(element);
            return size;
        }
        
        public static void Encode(BinaryWriter toSend, List<string> settingValues, ConnectionHandler ch, IInterfaceBrokers brokers )
        {
            List<string> elements = new List<string>(settingValues);
            int count = elements.Count;
            toSend.Write(count);
            foreach (var element in elements)
                StringMarshaller.Encode(toSend, element, ch);
        }

        public static List<string> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // A negative count throws InvalidDataException before any string is read. A count of 0
            // returns an empty list, and the list grows as elements decode rather than being
            // presized from the count.
            int count = data.ReadInt32();
            if (count < 0)
                throw new InvalidDataException("Negative element count: " + count);
            List<string> elements = new List<string>();
            for (int i = 0; i < count; i++)
                elements.Add(StringMarshaller.Decode(data, ch));
            return elements;
        }
    }


} // namespace Ixvera.IFace.Pmmi
