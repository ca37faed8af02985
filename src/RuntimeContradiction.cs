/*
 * Describes one contradiction found at run time: a required type plus nine optional details,
 * namely container, tray, output location, finisher, media, feed direction, consumable, lockable
 * area and requested die set. Each optional detail is either a reference or a nullable value, with
 * a matching Has property that is true when it is set. The class supplies a copy constructor and
 * value equality. RuntimeContradictionMarshaller writes the type, then for each detail a one-byte
 * presence flag followed by its encoding when present. SizeOf, Encode and Decode must keep the
 * same field order, or Decode reads the wrong bytes into each field.
 */
using System;
using System.IO;
using System.Text;
using Ixvera.Proglibs.Ipc2;
namespace Ixvera.IFace.Pmmi
{
    public class RuntimeContradiction
    {
        public RuntimeContradictionType RuntimeContradictionType { get; set; }
        /// <summary>
        /// Each Has property only tests for null or HasValue, so an empty Container string still
        /// counts as present and is encoded.
        /// </summary>
        public bool HasContainer { get { return Container != null; } }
        public string Container { get; set; }
        public bool HasTrayId { get { return TrayId.HasValue; } }
        /// <summary>
        /// TrayId is a nullable int, so tray 0 is a real value, distinct from unset.
        /// </summary>
        public int? TrayId { get; set; }
        public bool HasOutputLocation { get { return OutputLocation != null; } }
        public string OutputLocation { get; set; }
        public bool HasFinisher { get { return Finisher != null; } }
        public string Finisher { get; set; }
        public bool HasMedia { get { return Media != null; } }
        /// <summary>
        /// Media is the only nested object among the details. The copy constructor copies it, and
        /// == compares it by value.
        /// </summary>
        public MediaInfo Media { get; set; }
        public bool HasDirection { get { return Direction.HasValue; } }
        public FeedDirection? Direction { get; set; }
        public bool HasConsumable { get { return Consumable.HasValue; } }
        public Consumable? Consumable { get; set; }
        public bool HasArea { get { return Area.HasValue; } }
        public LockableArea? Area { get; set; }
        public bool HasRequestedDieSet { get { return RequestedDieSet.HasValue; } }
        public RequestedDieSet? RequestedDieSet { get; set; }
        /// <summary>
        /// A new instance has every optional detail unset and the type at its default value.
        /// </summary>
        public RuntimeContradiction()
        {
        }
        /// <summary>
        /// Media gets its own MediaInfo copy, so changing the copy's media leaves orig's untouched;
        /// the strings and nullable values are simply assigned. orig must not be null.
        /// </summary>
        public RuntimeContradiction(RuntimeContradiction orig)
        {
            RuntimeContradictionType = orig.RuntimeContradictionType;
            Container = orig.Container;
            TrayId = orig.TrayId;
            OutputLocation = orig.OutputLocation;
            Finisher = orig.Finisher;
            Media = (orig.Media == null) ? null : new MediaInfo(orig.Media);
            Direction = orig.Direction;
            Consumable = orig.Consumable;
            Area = orig.Area;
            RequestedDieSet = orig.RequestedDieSet;
        }
        /// <summary>
        /// Only set details are mixed in, which keeps the hash in step with ==, where two unset
        /// details count as equal. For a nullable, GetHashCode returns the hash of the held value,
        /// so TrayId 5 adds 5.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            hash ^= RuntimeContradictionType.GetHashCode();
            if (Container != null)
            {
                hash ^= Container.GetHashCode();
            }
            if (TrayId.HasValue)
            {
                hash ^= TrayId.GetHashCode();
            }
            if (OutputLocation != null)
            {
                hash ^= OutputLocation.GetHashCode();
            }
            if (Finisher != null)
            {
                hash ^= Finisher.GetHashCode();
            }
            if (Media != null)
            {
                hash ^= Media.GetHashCode();
            }
            if (Direction.HasValue)
            {
                hash ^= Direction.GetHashCode();
            }
            if (Consumable.HasValue)
            {
                hash ^= Consumable.GetHashCode();
            }
            if (Area.HasValue)
            {
                hash ^= Area.GetHashCode();
            }
            if (RequestedDieSet.HasValue)
            {
                hash ^= RequestedDieSet.GetHashCode();
            }
            return hash;
        }
        public override bool Equals(Object obj)
        {
            return obj is RuntimeContradiction && this == (RuntimeContradiction)obj;
        }
        /// <summary>
        /// Uses short-circuit &amp;&amp;, so comparison stops at the first differing field. Strings
        /// compare by value and Media through MediaInfo's ==. Nullable fields use lifted ==, under
        /// which two unset values are equal and an unset value never equals a set one.
        /// </summary>
        public static bool operator ==(RuntimeContradiction lhs, RuntimeContradiction rhs)
        {
            if (ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }
            return true &&
                lhs.RuntimeContradictionType == rhs.RuntimeContradictionType &&
                lhs.Container == rhs.Container &&
                lhs.TrayId == rhs.TrayId &&
                lhs.OutputLocation == rhs.OutputLocation &&
                lhs.Finisher == rhs.Finisher &&
                lhs.Media == rhs.Media &&
                lhs.Direction == rhs.Direction &&
                lhs.Consumable == rhs.Consumable &&
                lhs.Area == rhs.Area &&
                lhs.RequestedDieSet == rhs.RequestedDieSet;
        }
        public static bool operator !=(RuntimeContradiction lhs, RuntimeContradiction rhs)
        {
            return !(lhs == rhs);
        }
        /// <summary>
        /// Lists every detail in a fixed order, with 'none' for unset ones, as in
        /// "RuntimeContradiction; runtime_contradiction_type=...; container='none'; tray_id=3;
        /// ...".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("RuntimeContradiction");
            sb.Append("; runtime_contradiction_type=");
            sb.Append(RuntimeContradictionType.ToString());
            if (Container != null)
            {
                sb.Append("; container=");
                sb.Append(Container.ToString());
            }
            else
            {
                sb.Append("; container='none'");
            }
            if (TrayId.HasValue)
            {
                sb.Append("; tray_id=");
                sb.Append(TrayId.ToString());
            }
            else
            {
                sb.Append("; tray_id='none'");
            }
            if (OutputLocation != null)
            {
                sb.Append("; output_location=");
                sb.Append(OutputLocation.ToString());
            }
            else
            {
                sb.Append("; output_location='none'");
            }
            if (Finisher != null)
            {
                sb.Append("; finisher=");
                sb.Append(Finisher.ToString());
            }
            else
            {
                sb.Append("; finisher='none'");
            }
            if (Media != null)
            {
                sb.Append("; media=");
                sb.Append(Media.ToString());
            }
            else
            {
                sb.Append("; media='none'");
            }
            if (Direction.HasValue)
            {
                sb.Append("; direction=");
                sb.Append(Direction.ToString());
            }
            else
            {
                sb.Append("; direction='none'");
            }
            if (Consumable.HasValue)
            {
                sb.Append("; consumable=");
                sb.Append(Consumable.ToString());
            }
            else
            {
                sb.Append("; consumable='none'");
            }
            if (Area.HasValue)
            {
                sb.Append("; area=");
                sb.Append(Area.ToString());
            }
            else
            {
                sb.Append("; area='none'");
            }
            if (RequestedDieSet.HasValue)
            {
                sb.Append("; requested_die_set=");
                sb.Append(RequestedDieSet.ToString());
            }
            else
            {
                sb.Append("; requested_die_set='none'");
            }
            return sb.ToString();
        }
    }
    public static class RuntimeContradictionMarshaller
    {
        /// <summary>
        /// Counts one flag byte for each of the nine optional details, plus each present detail's
        /// own size. With every detail unset the result is the type's size plus 9; setting only
        /// TrayId adds IntMarshaller.SizeOf of that value.
        /// </summary>
        public static int SizeOf(RuntimeContradiction value)
        {
            return 0 +
                RuntimeContradictionTypeMarshaller.SizeOf(value.RuntimeContradictionType) +
                1 + (value.Container == null ? 0 : StringMarshaller.SizeOf(value.Container)) +
                1 + (!value.TrayId.HasValue ? 0 : IntMarshaller.SizeOf(value.TrayId.Value)) +
                1 + (value.OutputLocation == null ? 0 : StringMarshaller.SizeOf(value.OutputLocation)) +
                1 + (value.Finisher == null ? 0 : StringMarshaller.SizeOf(value.Finisher)) +
                1 + (value.Media == null ? 0 : MediaInfoMarshaller.SizeOf(value.Media)) +
                1 + (!value.Direction.HasValue ? 0 : FeedDirectionMarshaller.SizeOf(value.Direction.Value)) +
                1 + (!value.Consumable.HasValue ? 0 : ConsumableMarshaller.SizeOf(value.Consumable.Value)) +
                1 + (!value.Area.HasValue ? 0 : LockableAreaMarshaller.SizeOf(value.Area.Value)) +
                1 + (!value.RequestedDieSet.HasValue ? 0 : RequestedDieSetMarshaller.SizeOf(value.RequestedDieSet.Value));
        }
        /// <summary>
        /// Each optional detail is read into a local once and then tested, so the flag and the
        /// bytes written after it come from the same value. Flags are written with
        /// BinaryWriter.Write(bool), one byte each, which is what SizeOf counts as 1.
        /// </summary>
        public static void Encode(BinaryWriter toSend, RuntimeContradiction item, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            RuntimeContradictionTypeMarshaller.Encode(toSend, item.RuntimeContradictionType, ch);
            string Container_value = item.Container;
            toSend.Write(Container_value != null);
            if (Container_value != null)
            {
                StringMarshaller.Encode(toSend, Container_value, ch);
            }
            // For nullable details the HasValue flag is written, and only the unwrapped Value is
            // passed to the marshaller.
            int? TrayId_value = item.TrayId;
            toSend.Write(TrayId_value.HasValue);
            if (TrayId_value.HasValue)
            {
                IntMarshaller.Encode(toSend, TrayId_value.Value, ch);
            }
            string OutputLocation_value = item.OutputLocation;
            toSend.Write(OutputLocation_value != null);
            if (OutputLocation_value != null)
            {
                StringMarshaller.Encode(toSend, OutputLocation_value, ch);
            }
            string Finisher_value = item.Finisher;
            toSend.Write(Finisher_value != null);
            if (Finisher_value != null)
            {
                StringMarshaller.Encode(toSend, Finisher_value, ch);
            }
            // Media is the only detail whose encoder also takes brokers, which are passed through
            // as given.
            MediaInfo Media_value = item.Media;
            toSend.Write(Media_value != null);
            if (Media_value != null)
            {
                MediaInfoMarshaller.Encode(toSend, Media_value, ch, brokers);
            }
            FeedDirection? Direction_value = item.Direction;
            toSend.Write(Direction_value.HasValue);
            if (Direction_value.HasValue)
            {
                FeedDirectionMarshaller.Encode(toSend, Direction_value.Value, ch);
            }
            Consumable? Consumable_value = item.Consumable;
            toSend.Write(Consumable_value.HasValue);
            if (Consumable_value.HasValue)
            {
                ConsumableMarshaller.Encode(toSend, Consumable_value.Value, ch);
            }
            LockableArea? Area_value = item.Area;
            toSend.Write(Area_value.HasValue);
            if (Area_value.HasValue)
            {
                LockableAreaMarshaller.Encode(toSend, Area_value.Value, ch);
            }
            RequestedDieSet? RequestedDieSet_value = item.RequestedDieSet;
            toSend.Write(RequestedDieSet_value.HasValue);
            if (RequestedDieSet_value.HasValue)
            {
                RequestedDieSetMarshaller.Encode(toSend, RequestedDieSet_value.Value, ch);
            }
        }
        /// <summary>
        /// Builds the object by reading the type first and then the nine flagged details, in the
        /// order Encode wrote them.
        /// </summary>
        public static RuntimeContradiction Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            RuntimeContradiction result = new RuntimeContradiction();
            result.RuntimeContradictionType = RuntimeContradictionTypeMarshaller.Decode(data, ch);
            // Each ReadBoolean consumes one flag byte. When the flag is false the detail is left
            // unset, so unset details come back unset.
            if (data.ReadBoolean())
            {
                result.Container = StringMarshaller.Decode(data, ch);
            }
            if (data.ReadBoolean())
            {
                // TrayId is decoded as a plain int and wrapped into the nullable on assignment.
                result.TrayId = result.TrayId = IntMarshaller.Decode(data, ch);
            }
            if (data.ReadBoolean())
            {
                result.OutputLocation = StringMarshaller.Decode(data, ch);
            }
            if (data.ReadBoolean())
            {
                result.Finisher = StringMarshaller.Decode(data, ch);
            }
            if (data.ReadBoolean())
            {
                result.Media = result.Media = MediaInfoMarshaller.Decode(data, ch, brokers);
            }
            if (data.ReadBoolean())
            {
                result.Direction = result.Direction = FeedDirectionMarshaller.Decode(data, ch);
            }
            if (data.ReadBoolean())
            {
                result.Consumable = result.Consumable = ConsumableMarshaller.Decode(data, ch);
            }
            if (data.ReadBoolean())
            {
                result.Area = result.Area = LockableAreaMarshaller.Decode(data, ch);
            }
            // RequestedDieSet is the last detail, so after it the reader sits just past this
            // object's bytes, ready for whatever the caller reads next.
            if (data.ReadBoolean())
            {
                result.RequestedDieSet = result.RequestedDieSet = RequestedDieSetMarshaller.Decode(data, ch);
            }
            return result;
        }
    }
}
