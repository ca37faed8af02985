/*
 * Holds two integer counts, Simplex and Duplex, as a mutable object with value equality, hashing,
 * copying and a readable text form. Equals and the != operator both go through operator ==, which
 * compares the two counts, so all three agree. GetHashCode mixes the same two fields, so equal
 * objects hash alike.
 */
using System;
using System.Text;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public class CleanSheetsHourlyUsage
  {
    public int Simplex {  get;  set; }
    
    public int Duplex {  get;  set; }
    
    public CleanSheetsHourlyUsage() {
    }

    /// <summary>
    /// Copies both counts from orig. orig must not be null, because reading its properties would
    /// throw NullReferenceException.
    /// </summary>
    public CleanSheetsHourlyUsage(CleanSheetsHourlyUsage orig) {
      {
        Simplex = orig.Simplex;
        Duplex = orig.Duplex;
      }
      
    }
    
    public override int GetHashCode() {
      int hash = 0;
      unchecked {
        // Int32 hashes to itself, so the hash is a plain XOR of the two counts. For example,
        // Simplex 5 and Duplex 3 give 5 ^ 3 = 6, and swapping them gives the same 6.
        hash ^= Simplex.GetHashCode();
        hash ^= Duplex.GetHashCode();
      }
      
      return hash;
    }

    public override bool Equals(Object obj) {
      return (obj is CleanSheetsHourlyUsage) && this == (CleanSheetsHourlyUsage)obj;
    }

    public static bool operator ==(CleanSheetsHourlyUsage lhs, CleanSheetsHourlyUsage rhs) {
      // Two null references, or the same instance, count as equal before any field is read.
      if(Object.ReferenceEquals(lhs, rhs))
        return true;
      if(Object.ReferenceEquals(lhs, null) || Object.ReferenceEquals(rhs, null))
        return false;

        return 
            true
            && lhs.Simplex == rhs.Simplex
            && lhs.Duplex == rhs.Duplex;
    }
    
    public static bool operator !=(CleanSheetsHourlyUsage lhs, CleanSheetsHourlyUsage rhs) {
      return !(lhs == rhs);
    }

    public override string ToString() {
      var sb = new StringBuilder();
      // Returns a string that represents the CleanSheetsHourlyUsage, ideally the values of the individual members as a human-readable string
      
      sb . Append("CleanSheetsHourlyUsage");
              
            sb.Append("; simplex=");
      
          sb . Append (Simplex.ToString());
            sb.Append("; duplex=");
      
          sb . Append (Duplex.ToString());
      return sb.ToString();
    }
  }
}
