/*
 * Records how a print transaction stopped: the last printed page, whether correct output is
 * guaranteed, whether an error or a recondition action is present, and an optional list of runtime
 * contradictions. The class gives value semantics through a copy constructor that copies each
 * contradiction. TransactionPrintStopInfoMarshaller writes and reads the fields in one fixed
 * order: page, output flag, list presence flag and list, then the two remaining bools. SizeOf,
 * Encode and Decode must keep that order in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ixvera.Proglibs.Ipc2;
namespace Ixvera.IFace.Pmmi
{
    public class TransactionPrintStopInfo
    {
        public int LastPrintedPage { get; set; }
        public bool CorrectOutputGuaranteed { get; set; }
        /// <summary>
        /// True for any non-null list, including an empty one.
        /// </summary>
        public bool HasRuntimeContradictions { get { return RuntimeContradictions != null; } }
        public List<RuntimeContradiction> RuntimeContradictions { get; set; }
        public bool ErrorPresent { get; set; }
        public bool ReconditionActionPresent { get; set; }
        public TransactionPrintStopInfo()
        {
        }
        /// <summary>
        /// Each contradiction is copied with its own copy constructor, which also copies its media,
        /// so changes to the copy's list or items do not reach orig. Every item must be non-null,
        /// since that constructor reads its fields, and a null list stays null.
        /// </summary>
        public TransactionPrintStopInfo(TransactionPrintStopInfo orig)
        {
            LastPrintedPage = orig.LastPrintedPage;
            CorrectOutputGuaranteed = orig.CorrectOutputGuaranteed;
            if (orig.RuntimeContradictions != null)
            {
                RuntimeContradictions = new List<RuntimeContradiction>(orig.RuntimeContradictions.Count);
                foreach (RuntimeContradiction item in orig.RuntimeContradictions)
                {
                    RuntimeContradictions.Add(new RuntimeContradiction(item));
                }
            }
            ErrorPresent = orig.ErrorPresent;
            ReconditionActionPresent = orig.ReconditionActionPresent;
        }
        /// <summary>
        /// The list adds the hashes of its items, so objects that are equal by value hash alike.
        /// The bool fields are XORed in, which means some of their values cancel each other out.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            hash ^= LastPrintedPage.GetHashCode();
            hash ^= CorrectOutputGuaranteed.GetHashCode();
            if (RuntimeContradictions != null)
            {
                foreach (RuntimeContradiction item in RuntimeContradictions)
                {
                    hash ^= (item == null) ? 0 : item.GetHashCode();
                }
            }
            hash ^= ErrorPresent.GetHashCode();
            hash ^= ReconditionActionPresent.GetHashCode();
            return hash;
        }
        public override bool Equals(Object obj)
        {
            return obj is TransactionPrintStopInfo && this == (TransactionPrintStopInfo)obj;
        }
        public static bool operator ==(TransactionPrintStopInfo lhs, TransactionPrintStopInfo rhs)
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
            equals &= lhs.LastPrintedPage == rhs.LastPrintedPage;
            equals &= lhs.CorrectOutputGuaranteed == rhs.CorrectOutputGuaranteed;
            // A null list equals only another null list. Otherwise the counts must match and items
            // are compared pairwise in order with RuntimeContradiction's ==, stopping at the first
            // mismatch.
            equals &= (lhs.RuntimeContradictions == null && rhs.RuntimeContradictions == null) || (lhs.RuntimeContradictions != null && rhs.RuntimeContradictions != null);
            if (equals && lhs.RuntimeContradictions != null)
            {
                equals &= lhs.RuntimeContradictions.Count == rhs.RuntimeContradictions.Count;
                for (int i = 0; equals && i < lhs.RuntimeContradictions.Count; ++i)
                {
                    equals &= lhs.RuntimeContradictions[i] == rhs.RuntimeContradictions[i];
                }
            }
            equals &= lhs.ErrorPresent == rhs.ErrorPresent;
            // ErrorPresent and ReconditionActionPresent are still compared after a list mismatch,
            // and &= keeps a false result false.
            equals &= lhs.ReconditionActionPresent == rhs.ReconditionActionPresent;
            return equals;
        }
        public static bool operator !=(TransactionPrintStopInfo lhs, TransactionPrintStopInfo rhs)
        {
            return !(lhs == rhs);
        }
        /// <summary>
        /// Prints every field in order, showing a null list as 'none'.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("TransactionPrintStopInfo");
            sb.Append("; last_printed_page=");
            sb.Append(LastPrintedPage.ToString());
            sb.Append("; correct_output_guaranteed=");
            sb.Append(CorrectOutputGuaranteed.ToString());
            if (RuntimeContradictions != null)
            {
                sb.Append("; runtime_contradictions=");
                sb.Append(RuntimeContradictions.ToString());
            }
            else
            {
                sb.Append("; runtime_contradictions='none'");
            }
            sb.Append("; error_present=");
            sb.Append(ErrorPresent.ToString());
            sb.Append("; recondition_action_present=");
            sb.Append(ReconditionActionPresent.ToString());
            return sb.ToString();
        }
    }
    public static class TransactionPrintStopInfoMarshaller
    {
        /// <summary>
        /// For example, with no contradictions the size is IntMarshaller.SizeOf plus three
        /// BoolMarshaller sizes plus the one-byte list flag.
        /// </summary>
        public static int SizeOf(TransactionPrintStopInfo value)
        {
            return 0 +
                IntMarshaller.SizeOf(value.LastPrintedPage) +
                BoolMarshaller.SizeOf(value.CorrectOutputGuaranteed) +
                1 + (value.RuntimeContradictions == null ? 0 : RuntimeContradictionListMarshaller.SizeOf(value.RuntimeContradictions)) +
                BoolMarshaller.SizeOf(value.ErrorPresent) +
                BoolMarshaller.SizeOf(value.ReconditionActionPresent);
        }
        public static void Encode(BinaryWriter toSend, TransactionPrintStopInfo item, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            IntMarshaller.Encode(toSend, item.LastPrintedPage, ch);
            BoolMarshaller.Encode(toSend, item.CorrectOutputGuaranteed, ch);
            List<RuntimeContradiction> RuntimeContradictions_value = item.RuntimeContradictions;
            // The list's presence flag is a raw BinaryWriter bool, while the other bools go
            // through BoolMarshaller. Decode mirrors this by reading the flag with ReadBoolean.
            toSend.Write(RuntimeContradictions_value != null);
            if (RuntimeContradictions_value != null)
            {
                RuntimeContradictionListMarshaller.Encode(toSend, RuntimeContradictions_value, ch, brokers);
            }
            BoolMarshaller.Encode(toSend, item.ErrorPresent, ch);
            BoolMarshaller.Encode(toSend, item.ReconditionActionPresent, ch);
        }
        /// <summary>
        /// Builds the result by reading the fields in exactly the order Encode wrote them.
        /// </summary>
        public static TransactionPrintStopInfo Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            TransactionPrintStopInfo result = new TransactionPrintStopInfo();
            result.LastPrintedPage = IntMarshaller.Decode(data, ch);
            result.CorrectOutputGuaranteed = BoolMarshaller.Decode(data, ch);
            // When the flag is false the list stays null, so a null list comes back null rather
            // than empty.
            if (data.ReadBoolean())
            {
                result.RuntimeContradictions = result.RuntimeContradictions = RuntimeContradictionListMarshaller.Decode(data, ch, brokers);
            }
            // These two are read after the list, matching Encode's order; reading them earlier
            // would take list bytes as bools.
            result.ErrorPresent = BoolMarshaller.Decode(data, ch);
            result.ReconditionActionPresent = BoolMarshaller.Decode(data, ch);
            return result;
        }
    }
}
