/*
 * Holds an output location string, a flag for whether sheets may still be in the internal gather
 * station, and an optional sheet count that is null when unknown. It provides copying, value
 * equality, hashing and a text form, and HasNrSheets reports whether the count is set. A count of
 * 0 and a missing count are different states, and equality keeps them apart.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
  public class SheetsToRemoveFromLocation
  {
    public string OutputLocation { get;  set; } = "";
    
    public bool PossiblyInInternalGatherStation {  get;  set; }
    
    public bool HasNrSheets { get { return NrSheets != null; } }
    public Nullable<int> NrSheets {  get;  set; }
    
    public SheetsToRemoveFromLocation() {
    }

    public SheetsToRemoveFromLocation(SheetsToRemoveFromLocation orig) {
      {
        OutputLocation = orig.OutputLocation;
        PossiblyInInternalGatherStation = orig.PossiblyInInternalGatherStation;
        NrSheets = orig.NrSheets;
      }
      
    }
    
    public override int GetHashCode() {
      int hash = 0;
      unchecked {
        if (OutputLocation != null)
        hash ^= OutputLocation.GetHashCode();
        hash ^= PossiblyInInternalGatherStation.GetHashCode();
        // A null count adds nothing to the hash, and a count of 0 adds Int32 0. Both therefore
        // hash alike even though they compare unequal.
        if (NrSheets != null)
        hash ^= NrSheets.GetHashCode();
      }
      
      return hash;
    }

    public override bool Equals(Object obj) {
      return (obj is SheetsToRemoveFromLocation) && this == (SheetsToRemoveFromLocation)obj;
    }

    public static bool operator ==(SheetsToRemoveFromLocation lhs, SheetsToRemoveFromLocation rhs) {
      if(Object.ReferenceEquals(lhs, rhs))
        return true;
      if(Object.ReferenceEquals(lhs, null) || Object.ReferenceEquals(rhs, null))
        return false;

        // && binds looser than &, so the last two terms are joined first. The result is still true
        // only when all three fields match, and NrSheets needs equal HasValue as well as an equal
        // value.
        return 
            true
            && lhs.OutputLocation == rhs.OutputLocation
            && lhs.PossiblyInInternalGatherStation == rhs.PossiblyInInternalGatherStation
            & (lhs.NrSheets.GetValueOrDefault() == rhs.NrSheets.GetValueOrDefault() && lhs.NrSheets.HasValue == rhs.NrSheets.HasValue);
    }
    
    public static bool operator !=(SheetsToRemoveFromLocation lhs, SheetsToRemoveFromLocation rhs) {
      return !(lhs == rhs);
    }

    public override string ToString() {
      var sb = new StringBuilder();
      // Returns a string that represents the SheetsToRemoveFromLocation, ideally the values of the individual members as a human-readable string
      
      sb . Append("SheetsToRemoveFromLocation");
              
        if(OutputLocation != null)
        {
            sb.Append("; output_location=");
      
          sb . Append (OutputLocation.ToString());
        } else {
            sb.Append("; output_location='none'");
        }
            sb.Append("; possibly_in_internal_gather_station=");
      
          // bool.ToString gives "True" or "False", so the text reads like "...;
          // possibly_in_internal_gather_station=True; nr_sheets=3".
          sb . Append (PossiblyInInternalGatherStation.ToString());
        if(NrSheets != null)
        {
            sb.Append("; nr_sheets=");
      
          sb . Append (NrSheets.ToString());
        } else {
            sb.Append("; nr_sheets='none'");
        }
      return sb.ToString();
    }
  }
}
