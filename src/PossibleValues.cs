/*
 * Holds a list of sub-key strings and a list of string lists, both starting empty, with deep
 * copying, element-wise equality, a hash and a text form. The copy constructor rebuilds every
 * list, so the copy can be changed without touching the original, while the strings themselves are
 * shared. Equality walks both levels in order and stops at the first difference. GetHashCode folds
 * in every non-null string from both lists.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public class PossibleValues
  {
    public List<string> SubKeys { get;  set; } = new List<string>();
    
    public List<List<string>> Values { get;  set; } = new List<List<string>>();
    
    public PossibleValues() {
    }

    public PossibleValues(PossibleValues orig) {
      {
        // When orig.SubKeys is null, the copy keeps the empty list from the property initializer
        // rather than null. Such a copy therefore compares unequal to orig under operator ==.
        if (orig.SubKeys != null)
        {
          SubKeys = new List<string>(orig.SubKeys.Count);
          
          foreach(var subKey in orig.SubKeys)
          {
            SubKeys.Add(subKey);
          }
        }
        
        // A null inner list in orig would throw at valueList.Count.
        if (orig.Values != null)
        {
          Values = new List<List<string>>(orig.Values.Count);
          
          foreach(var valueList in orig.Values)
          {
            var valueListCopy = new List<string>(valueList.Count);
            foreach(var value in valueList)
            {
              valueListCopy.Add(value);
            }
            Values.Add(valueListCopy);
          }
        }
        
      }
      
    }
    
    public override int GetHashCode() {
      int hash = 0;
      unchecked {
        // This is an XOR over every non-null string, regardless of position or nesting. So
        // [["x"],["y"]] and [["x","y"]] hash alike, and a string that appears twice cancels out,
        // giving ["a","a"] the same hash as an empty list.
        if (SubKeys != null)
          foreach(var subKey in SubKeys)
            if (subKey != null)
              hash ^= subKey.GetHashCode();
        if (Values != null)
          foreach(var valueList in Values)
            if (valueList != null)
              foreach(var value in valueList)
                if (value != null)
                  hash ^= value.GetHashCode();
      }
      
      return hash;
    }

    public override bool Equals(Object obj) {
      return (obj is PossibleValues) && this == (PossibleValues)obj;
    }

    public static bool operator ==(PossibleValues lhs, PossibleValues rhs) {
      if(Object.ReferenceEquals(lhs, rhs))
        return true;
      if(Object.ReferenceEquals(lhs, null) || Object.ReferenceEquals(rhs, null))
        return false;

            var equals = true;
            // The lists match only if both are null or both are non-null. After that, the counts
            // must match before elements are compared with string ==, which compares contents.
            equals &= (lhs.SubKeys == null && rhs.SubKeys == null) || (lhs.SubKeys != null && rhs.SubKeys != null);
            if(equals && lhs.SubKeys != null) {
              equals &= (lhs.SubKeys.Count == rhs.SubKeys.Count);
              // The loop body is empty; the comparison sits in the increment clause and stops at
              // the first mismatch through equals.
              for (int i=0; equals && i<lhs.SubKeys.Count; equals &= (lhs.SubKeys[i] == rhs.SubKeys[i]), ++i);
            }
            equals &= (lhs.Values == null && rhs.Values == null) || (lhs.Values != null && rhs.Values != null);
            if(equals && lhs.Values != null) {
              equals &= (lhs.Values.Count == rhs.Values.Count);
              // Each inner list goes through the same null, count and element checks. For
              // [["a","b"]] against [["a","c"]], the outer and inner counts match, and the
              // mismatch at j = 1 sets equals to false, which ends both loops.
              for (int i=0; equals && i<lhs.Values.Count; ++i) {
                equals &= (lhs.Values[i] == null && rhs.Values[i] == null) || (lhs.Values[i] != null && rhs.Values[i] != null);
                if(equals && lhs.Values[i] != null) {
                  equals &= (lhs.Values[i].Count == rhs.Values[i].Count);
                  for (int j=0; equals && j<lhs.Values[i].Count; equals &= (lhs.Values[i][j] == rhs.Values[i][j]), ++j);
                }
              }
            }
            return equals;
    }
    
    public static bool operator !=(PossibleValues lhs, PossibleValues rhs) {
      return !(lhs == rhs);
    }

    public override string ToString() {
      var sb = new StringBuilder();
      // Returns a string that represents the PossibleValues, ideally the values of the individual members as a human-readable string
      
      sb . Append("PossibleValues");
              
        if(SubKeys != null)
        {
            sb.Append("; sub_keys=");
      
          // List.ToString is the default object text, so this appends the list's type name, not
          // its elements.
          sb . Append (SubKeys.ToString());
        } else {
            sb.Append("; sub_keys='none'");
        }
        if(Values != null)
        {
            sb.Append("; values=");
      
          sb . Append (Values.ToString());
        } else {
            sb.Append("; values='none'");
        }
      return sb.ToString();
    }
  }
}
