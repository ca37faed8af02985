/*
 * Writes a list of setting key strings as a 32-bit count and then each string through
 * StringMarshaller, and reads them back in the same order.
 */
using System.IO;
using System.Collections.Generic;

using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
    public static class SettingKeysMarshaller
    {
        public static int SizeOf(List<string> value)
        {
            int size = 4;
            foreach (var element in value)
                size += StringMarshaller.SizeOf(element);
            return size;
        }
        
        public static void Encode(BinaryWriter toSend, List<string> settingKeys, ConnectionHandler ch, IInterfaceBrokers brokers )
        {
            // Count and elements are taken from one copy of the list, so the prefix matches the
            // strings written; a null list throws ArgumentNullException here.
            List<string> elements = new List<string>(settingKeys);
            int count = elements.Count;
            toSend.Write(count);
            foreach (var element in elements)
                StringMarshaller.Encode(toSend, element, ch);
        }

        public static List<string> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // A count of 0 returns an empty list without reading any strings.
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
