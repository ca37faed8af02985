/*
 * Describes one recondition step as an action type plus an optional list of sheet-removal entries,
 * and converts it to and from a binary form. The class gives value semantics: the copy constructor
 * copies the list entry by entry, and == compares entries pairwise in order.
 * ReconditionActionMarshaller's SizeOf, Encode and Decode walk the fields in one fixed order: the
 * type first, then a presence flag, then the list if present. That order must stay identical in
 * all three for a decoded value to line up with the encoded bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ixvera.Proglibs.Ipc2;
namespace Ixvera.IFace.Pmmi
{
    public class ReconditionAction
    {
        public ReconditionActionType ReconditionActionType { get; set; }
        /// <summary>
        /// True whenever the list is set, even if it is empty. Only a null list counts as absent
        /// when encoded.
        /// </summary>
        public bool HasSheetsToRemoveFromLocations { get { return SheetsToRemoveFromLocations != null; } }
        public List<SheetsToRemoveFromLocation> SheetsToRemoveFromLocations { get; set; }
        public ReconditionAction()
        {
        }
        /// <summary>
        /// Builds a new list and copies each entry through the SheetsToRemoveFromLocation copy
        /// constructor, so adding or removing entries in the copy's list does not affect orig's
        /// list. A null list stays null.
        /// </summary>
        public ReconditionAction(ReconditionAction orig)
        {
            ReconditionActionType = orig.ReconditionActionType;
            if (orig.SheetsToRemoveFromLocations != null)
            {
                SheetsToRemoveFromLocations = new List<SheetsToRemoveFromLocation>(orig.SheetsToRemoveFromLocations.Count);
                foreach (SheetsToRemoveFromLocation item in orig.SheetsToRemoveFromLocations)
                {
                    SheetsToRemoveFromLocations.Add(new SheetsToRemoveFromLocation(item));
                }
            }
        }
        /// <summary>
        /// The list adds the hashes of its items, so equal actions holding separate lists hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR ignores order, so lists holding the same entries in a different order hash alike
            // even though == tells them apart. Null entries add zero.
            int hash = 0;
            hash ^= ReconditionActionType.GetHashCode();
            if (SheetsToRemoveFromLocations != null)
            {
                foreach (SheetsToRemoveFromLocation item in SheetsToRemoveFromLocations)
                {
                    hash ^= (item == null) ? 0 : item.GetHashCode();
                }
            }
            return hash;
        }
        public override bool Equals(Object obj)
        {
            return obj is ReconditionAction && this == (ReconditionAction)obj;
        }
        public static bool operator ==(ReconditionAction lhs, ReconditionAction rhs)
        {
            if (ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }
            bool equals = true;
            equals &= lhs.ReconditionActionType == rhs.ReconditionActionType;
            // A null list never matches a non-null one, so an empty list differs from a null list.
            equals &= (lhs.SheetsToRemoveFromLocations == null && rhs.SheetsToRemoveFromLocations == null) || (lhs.SheetsToRemoveFromLocations != null && rhs.SheetsToRemoveFromLocations != null);
            if (equals && lhs.SheetsToRemoveFromLocations != null)
            {
                // The count check guards the indexed loop below, which stops at the first unequal
                // pair.
                equals &= lhs.SheetsToRemoveFromLocations.Count == rhs.SheetsToRemoveFromLocations.Count;
                for (int i = 0; equals && i < lhs.SheetsToRemoveFromLocations.Count; ++i)
                {
                    equals &= lhs.SheetsToRemoveFromLocations[i] == rhs.SheetsToRemoveFromLocations[i];
                }
            }
            return equals;
        }
        public static bool operator !=(ReconditionAction lhs, ReconditionAction rhs)
        {
            return !(lhs == rhs);
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("ReconditionAction");
            sb.Append("; recondition_action_type=");
            sb.Append(ReconditionActionType.ToString());
            if (SheetsToRemoveFromLocations != null)
            {
                sb.Append("; sheets_to_remove_from_locations=");
                sb.Append(SheetsToRemoveFromLocations.ToString());
            }
            else
            {
                sb.Append("; sheets_to_remove_from_locations='none'");
            }
            return sb.ToString();
        }
    }
    public static class ReconditionActionMarshaller
    {
        public static int SizeOf(ReconditionAction value)
        {
            // Counts one byte for the presence flag that Encode writes with
            // BinaryWriter.Write(bool), plus the list size only when the list is present. A null
            // list gives the type's size plus 1.
            return 0 +
                ReconditionActionTypeMarshaller.SizeOf(value.ReconditionActionType) +
                1 + (value.SheetsToRemoveFromLocations == null ? 0 : SheetsToRemoveFromLocationsMarshaller.SizeOf(value.SheetsToRemoveFromLocations));
        }
        public static void Encode(BinaryWriter toSend, ReconditionAction item, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            ReconditionActionTypeMarshaller.Encode(toSend, item.ReconditionActionType, ch);
            List<SheetsToRemoveFromLocation> SheetsToRemoveFromLocations_value = item.SheetsToRemoveFromLocations;
            // The flag byte tells Decode whether list bytes follow.
            toSend.Write(SheetsToRemoveFromLocations_value != null);
            if (SheetsToRemoveFromLocations_value != null)
            {
                SheetsToRemoveFromLocationsMarshaller.Encode(toSend, SheetsToRemoveFromLocations_value, ch, brokers);
            }
        }
        public static ReconditionAction Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            ReconditionAction result = new ReconditionAction();
            result.ReconditionActionType = ReconditionActionTypeMarshaller.Decode(data, ch);
            // Reads the flag Encode wrote. When it is false the list stays null, matching the
            // encoded value.
            if (data.ReadBoolean())
            {
                result.SheetsToRemoveFromLocations = result.SheetsToRemoveFromLocations = SheetsToRemoveFromLocationsMarshaller.Decode(data, ch, brokers);
            }
            return result;
        }
    }
}
