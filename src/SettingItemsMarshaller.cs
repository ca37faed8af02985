/*
 * Serializes a list of SettingItem as a 32-bit element count followed by each item in order,
 * handing every item to SettingItemMarshaller. SizeOf, Encode and Decode must agree on this
 * layout, so that a reader consumes exactly what a writer produced.
 */
using System.IO;
using System.Collections.Generic;

using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
    public static class SettingItemsMarshaller
    {
        /// <summary>
        /// Size is the 4-byte count plus each item's own size; an empty list gives 4, and items of
        /// 10 and 6 bytes give 20.
        /// </summary>
        public static int SizeOf(List<SettingItem> value)
        {
            int size = 4;
            foreach (var element in value)
                size += SettingItemMarshaller.SizeOf(element);
            return size;
        }
        
        public static void Encode(BinaryWriter toSend, List<SettingItem> settingItems, ConnectionHandler ch, IInterfaceBrokers brokers )
        {
            List<SettingItem> elements = new List<SettingItem>(settingItems);
            int count = elements.Count;
            toSend.Write(count);
            foreach (var element in elements)
                SettingItemMarshaller.Encode(toSend, element, ch, brokers);
        }

        public static List<SettingItem> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            int count = data.ReadInt32();
            if (count < 0)
                throw new InvalidDataException("Negative element count: " + count);
            List<SettingItem> elements = new List<SettingItem>();
            for (int i = 0; i < count; i++)
                elements.Add(SettingItemMarshaller.Decode(data, ch, brokers));
            return elements;
        }
    }


} // namespace Ixvera.IFace.Pmmi
