/*
 * Holds two optional settings, an OutputTrayLinking value and a secure-printing flag, each as a
 * Nullable that is null when unset. The Has properties report whether each one is present.
 * Equality, hashing and ToString all treat an absent value as different from a present default, so
 * a flag that is null and one that is false compare unequal.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public class GeneralInfo
  {
    public bool HasOutputTrayLinking { get { return OutputTrayLinking != null; } }
    public Nullable<OutputTrayLinking> OutputTrayLinking {  get;  set; }
    
    public bool HasSecurePrintingEnabled { get { return SecurePrintingEnabled != null; } }
    public Nullable<bool> SecurePrintingEnabled {  get;  set; }
    
    public GeneralInfo() {
    }

    public GeneralInfo(GeneralInfo orig) {
      {
        OutputTrayLinking = orig.OutputTrayLinking;
        SecurePrintingEnabled = orig.SecurePrintingEnabled;
      }
      
    }
    
    public override int GetHashCode() {
      int hash = 0;
      unchecked {
        // Only present values are mixed in. An absent field adds nothing, so an object with both
        // fields unset hashes to 0.
        if (OutputTrayLinking != null)
        hash ^= OutputTrayLinking.GetHashCode();
        if (SecurePrintingEnabled != null)
        hash ^= SecurePrintingEnabled.GetHashCode();
      }
      
      return hash;
    }

    public override bool Equals(Object obj) {
      return (obj is GeneralInfo) && this == (GeneralInfo)obj;
    }

    public static bool operator ==(GeneralInfo lhs, GeneralInfo rhs) {
      if(Object.ReferenceEquals(lhs, rhs))
        return true;
      if(Object.ReferenceEquals(lhs, null) || Object.ReferenceEquals(rhs, null))
        return false;

        // A field matches only when both the values and the HasValue flags agree. Null against
        // false gives equal GetValueOrDefault results but different HasValue, so the result is
        // false. The single & evaluates both field terms, which gives the same result as && here.
        return 
            true
            & (lhs.OutputTrayLinking.GetValueOrDefault() == rhs.OutputTrayLinking.GetValueOrDefault() && lhs.OutputTrayLinking.HasValue == rhs.OutputTrayLinking.HasValue)
            & (lhs.SecurePrintingEnabled.GetValueOrDefault() == rhs.SecurePrintingEnabled.GetValueOrDefault() && lhs.SecurePrintingEnabled.HasValue == rhs.SecurePrintingEnabled.HasValue);
    }
    
    public static bool operator !=(GeneralInfo lhs, GeneralInfo rhs) {
      return !(lhs == rhs);
    }

    public override string ToString() {
      var sb = new StringBuilder();
      // Returns a string that represents the GeneralInfo, ideally the values of the individual members as a human-readable string
      
      sb . Append("GeneralInfo");
              
        // Absent values print as 'none', so an object with only the flag set reads "GeneralInfo;
        // output_tray_linking='none'; secure_printing_enabled=True".
        if(OutputTrayLinking != null)
        {
            sb.Append("; output_tray_linking=");
      
          sb . Append (OutputTrayLinking.ToString());
        } else {
            sb.Append("; output_tray_linking='none'");
        }
        if(SecurePrintingEnabled != null)
        {
            sb.Append("; secure_printing_enabled=");
      
          sb . Append (SecurePrintingEnabled.ToString());
        } else {
            sb.Append("; secure_printing_enabled='none'");
        }
      return sb.ToString();
    }
  }
}
