/*
 * Holds readable names for handover error reasons and alternative carrier power states, keyed by
 * the enum values of the corresponding handover record classes.
 */
using System;
using System.Collections.Generic;
using NdefLibrary.Ndef;

namespace NdefExtensions
{
    public static class NdefHandoverTools
    {
        /// <summary>
        /// Only four reasons are mapped; looking up any other value through the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<NdefHandoverErrorRecord.ErrorReasonTypes, string> ErrorReasonNames = new Dictionary<NdefHandoverErrorRecord.ErrorReasonTypes, string>
        {
            {NdefHandoverErrorRecord.ErrorReasonTypes.TemporaryMemoryConstraints, "Temporary Memory Constraints"},
            {NdefHandoverErrorRecord.ErrorReasonTypes.PermanentMemoryConstraints, "Permanent Memory Constraints"},
            {NdefHandoverErrorRecord.ErrorReasonTypes.CarrierSpecificConstraints, "Carrier Specific Constraints"},
            {NdefHandoverErrorRecord.ErrorReasonTypes.Reserved, "Reserved"}
        };

        /// <summary>
        /// Maps the four carrier power states to readable names in the same way.
        /// </summary>
        public static readonly Dictionary<NdefHandoverAlternativeCarrierRecord.CarrierPowerStates, string> CarrierPowerStateNames = new Dictionary<NdefHandoverAlternativeCarrierRecord.CarrierPowerStates, string>
        {
            {NdefHandoverAlternativeCarrierRecord.CarrierPowerStates.Inactive, "Inactive"},
            {NdefHandoverAlternativeCarrierRecord.CarrierPowerStates.Active, "Active"},
            {NdefHandoverAlternativeCarrierRecord.CarrierPowerStates.Activating, "Activating"},
            {NdefHandoverAlternativeCarrierRecord.CarrierPowerStates.Unknown, "Unknown"}
        };
    }
}
