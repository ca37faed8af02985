/*
 * Holds a key string and a value string, both starting as empty strings, with copying, value
 * equality, hashing and a text form. Equality compares both strings by content. GetHashCode XORs
 * the hashes of whichever strings are non-null.
 */
using System;
using System.Text;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public class SettingItem
  {
    public string Key { get;  set; } = "";
    
    public string Value { get;  set; } = "";
    
    public SettingItem() {
    }

    /// <summary>
    /// Copies the two string references. Strings are immutable, so the copy is independent of orig.
    /// </summary>
    public SettingItem(SettingItem orig) {
      {
        Key = orig.Key;
        Value = orig.Value;
      }
      
    }
    
    public override int GetHashCode() {
      int hash = 0;
      unchecked {
        // A Key equal to its Value cancels out in the XOR and hashes to 0. A null field is
        // skipped.
        if (Key != null)
        hash ^= Key.GetHashCode();
        if (Value != null)
        hash ^= Value.GetHashCode();
      }
      
      return hash;
    }

    public override bool Equals(Object obj) {
      return (obj is SettingItem) && this == (SettingItem)obj;
    }

    public static bool operator ==(SettingItem lhs, SettingItem rhs) {
      if(Object.ReferenceEquals(lhs, rhs))
        return true;
      if(Object.ReferenceEquals(lhs, null) || Object.ReferenceEquals(rhs, null))
        return false;

        return 
            true
            && lhs.Key == rhs.Key
            && lhs.Value == rhs.Value;
    }
    
    public static bool operator !=(SettingItem lhs, SettingItem rhs) {
      return !(lhs == rhs);
    }

    public override string ToString() {
      var sb = new StringBuilder();
      // Returns a string that represents the SettingItem, ideally the values of the individual members as a human-readable string
      
      sb . Append("SettingItem");
              
        // Null fields print as 'none', for example "SettingItem; key=mode; value='none'".
        if(Key != null)
        {
            sb.Append("; key=");
      
          sb . Append (Key.ToString());
        } else {
            sb.Append("; key='none'");
        }
        if(Value != null)
        {
            sb.Append("; value=");
      
          sb . Append (Value.ToString());
        } else {
            sb.Append("; value='none'");
        }
      return sb.ToString();
    }
  }
}
