/*
 * Holds the description of one print medium as a mutable record of names, sizes, counts and flags,
 * and gives it value semantics. The copy constructor, Equals, the == and != operators and
 * GetHashCode all walk the same eleven properties, so a fresh copy compares equal to its source
 * and hashes alike. ToString walks them too, for logging. Adding a property means updating each of
 * these members.
 */
using System;
using System.Text;
using Ixvera.Proglibs.Ipc2;
namespace Ixvera.IFace.Pmmi
{
    public class MediaInfo
    {
        /// <summary>
        /// The three string properties start as empty strings rather than null. Null only appears
        /// if a caller assigns it, and ToString then shows 'none'.
        /// </summary>
        public string Name { get; set; } = "";
        public string MediaColor { get; set; } = "";
        public int Weight { get; set; }
        public string Description { get; set; } = "";
        public int Punchcount { get; set; }
        public int Width { get; set; }
        public int Length { get; set; }
        public InsertType InsertType { get; set; }
        public bool Oriented { get; set; }
        public int CycleCount { get; set; }
        public bool Tab { get; set; }
        public MediaInfo()
        {
        }
        /// <summary>
        /// Copies every property from orig. orig must not be null, since its properties are read
        /// without a check. Afterwards the copy and orig are equal under ==.
        /// </summary>
        public MediaInfo(MediaInfo orig)
        {
            Name = orig.Name;
            MediaColor = orig.MediaColor;
            Weight = orig.Weight;
            Description = orig.Description;
            Punchcount = orig.Punchcount;
            Width = orig.Width;
            Length = orig.Length;
            InsertType = orig.InsertType;
            Oriented = orig.Oriented;
            CycleCount = orig.CycleCount;
            Tab = orig.Tab;
        }
        /// <summary>
        /// Each field is XORed in; an int hashes to itself and a bool to 1 or 0. For example,
        /// Weight 80 with Punchcount 2 contributes 80 ^ 2 = 82. Null strings are skipped rather
        /// than hashed, and equal numbers cancel, so Width 297 with Length 297 adds nothing.
        /// </summary>
        public override int GetHashCode()
        {
           int hash = 0;
            if (Name != null)
            {
                hash ^= Name.GetHashCode();
            }
            if (MediaColor != null)
            {
                hash ^= MediaColor.GetHashCode();
            }
            hash ^= Weight.GetHashCode();
            if (Description != null)
            {
                hash ^= Description.GetHashCode();
            }
            hash ^= Punchcount.GetHashCode();
            hash ^= Width.GetHashCode();
            hash ^= Length.GetHashCode();
            hash ^= InsertType.GetHashCode();
            hash ^= Oriented.GetHashCode();
            hash ^= CycleCount.GetHashCode();
            hash ^= Tab.GetHashCode();
            return hash;
        }
        public override bool Equals(Object obj)
        {
            return obj is MediaInfo && this == (MediaInfo)obj;
        }
        /// <summary>
        /// Reference equality is checked first, so two nulls, or an object compared with itself,
        /// are equal, while exactly one null is unequal. Otherwise all eleven properties are
        /// compared, strings by value, and the result is true only if every one matches.
        /// </summary>
        public static bool operator ==(MediaInfo lhs, MediaInfo rhs)
        {
            bool equals = true;
            if (ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }
            equals &= lhs.Name == rhs.Name;
            equals &= lhs.MediaColor == rhs.MediaColor;
            equals &= lhs.Weight == rhs.Weight;
            equals &= lhs.Description == rhs.Description;
            equals &= lhs.Punchcount == rhs.Punchcount;
            equals &= lhs.Width == rhs.Width;
            equals &= lhs.Length == rhs.Length;
            equals &= lhs.InsertType == rhs.InsertType;
            equals &= lhs.Oriented == rhs.Oriented;
            equals &= lhs.CycleCount == rhs.CycleCount;
            equals &= lhs.Tab == rhs.Tab;
            return equals;
        }
        public static bool operator !=(MediaInfo lhs, MediaInfo rhs)
        {
            return !(lhs == rhs);
        }
        /// <summary>
        /// Builds one line of the form "MediaInfo; name=A4; media_color=white; weight=80; ...",
        /// with any null string shown as 'none'.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("MediaInfo");
            if (Name != null)
            {
                sb.Append("; name=");
                sb.Append(Name.ToString());
            }
            else
            {
                sb.Append("; name='none'");
            }
            if (MediaColor != null)
            {
                sb.Append("; media_color=");
                sb.Append(MediaColor.ToString());
            }
            else
            {
                sb.Append("; media_color='none'");
            }
            sb.Append("; weight=");
            sb.Append(Weight.ToString());
            if (Description != null)
            {
                sb.Append("; description=");
                sb.Append(Description.ToString());
            }
            else
            {
                sb.Append("; description='none'");
            }
            sb.Append("; punchcount=");
            sb.Append(Punchcount.ToString());
            sb.Append("; width=");
            sb.Append(Width.ToString());
            sb.Append("; length=");
            sb.Append(Length.ToString());
            sb.Append("; insert_type=");
            sb.Append(InsertType.ToString());
            sb.Append("; oriented=");
            sb.Append(Oriented.ToString());
            sb.Append("; cycle_count=");
            sb.Append(CycleCount.ToString());
            sb.Append("; tab=");
            sb.Append(Tab.ToString());
            return sb.ToString();
        }
    }
}
