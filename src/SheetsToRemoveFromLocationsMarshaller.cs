/*
 * Serializes a list of SheetsToRemoveFromLocation as a 32-bit count followed by each entry encoded
 * by SheetsToRemoveFromLocationMarshaller. The connection handler and brokers are passed unchanged
 * into every element call.
 */
using System.IO;
using System.Collections.Generic;

using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
    public static class SheetsToRemoveFromLocationsMarshaller
    {
        public static int SizeOf(List<SheetsToRemoveFromLocation> value)
        {
            // Starts at 4 for the count prefix that Encode writes with BinaryWriter.Write(int).
            int size = 4;
            foreach (var element in value)
                size += SheetsToRemoveFromLocationMarshaller.SizeOf(element);
            return size;
        }
        
        public static void Encode(BinaryWriter toSend, List<SheetsToRemoveFromLocation> sheetsToRemoveFromLocations, ConnectionHandler ch, IInterfaceBrokers brokers )
        {
            List<SheetsToRemoveFromLocation> elements = new List<SheetsToRemoveFromLocation>(sheetsToRemoveFromLocations);
            int count = elements.Count;
            toSend.Write(count);
            foreach (var element in elements)
                SheetsToRemoveFromLocationMarshaller.Encode(toSend, element, ch, brokers);
        }

        public static List<SheetsToRemoveFromLocation> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // Elements are decoded back to back with no per-element length. Each element decode
            // must therefore consume exactly what its Encode wrote, or every later entry is
            // misread.
            int count = data.ReadInt32();
            if (count < 0)
                throw new InvalidDataException("Negative element count: " + count);
            List<SheetsToRemoveFromLocation> elements = new List<SheetsToRemoveFromLocation>();
            for (int i = 0; i < count; i++)
                elements.Add(SheetsToRemoveFromLocationMarshaller.Decode(data, ch, brokers));
            return elements;
        }
    }


} // namespace Ixvera.IFace.Pmmi
