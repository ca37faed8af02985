/*
 * Serializes a list of value lists as a 32-bit outer count followed by each inner list.
 * SettingValuesMarshaller writes each inner list with its own count and strings, so the data nests
 * one count per level.
 */
using System.IO;
using System.Collections.Generic;

using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
    public static class SettingValuesListMarshaller
    {
        /// <summary>
        /// For two inner lists of 12 and 4 bytes, the total is 4 + 12 + 4 = 20; an empty inner list
        /// counts as 4, its own count prefix.
        /// </summary>
        public static int SizeOf(List<List<string>> value)
        {
            int size = 4;
            foreach (var element in value)
                size += SettingValuesMarshaller.SizeOf(element);
            return size;
        }
        
        public static void Encode(BinaryWriter toSend, List<List<string>> settingValuesList, ConnectionHandler ch, IInterfaceBrokers brokers )
        {
            List<List<string>> elements = new List<List<string>>(settingValuesList);
            int count = elements.Count;
            toSend.Write(count);
            foreach (var element in elements)
                SettingValuesMarshaller.Encode(toSend, element, ch, brokers);
        }

        public static List<List<string>> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            int count = data.ReadInt32();
            if (count < 0)
                throw new InvalidDataException("Negative element count: " + count);
            List<List<string>> elements = new List<List<string>>();
            for (int i = 0; i < count; i++)
                elements.Add(SettingValuesMarshaller.Decode(data, ch, brokers));
            return elements;
        }
    }


} // namespace Ixvera.IFace.Pmmi
