/*
 * Maps an NDEF record to the most specific type known here. A vCard match is returned first
 * whatever the flag. Then, only when subtypes are requested, the NearSpeak, VoiceBusinessCard and
 * Spotify checks run in that order. A record matching none of these is passed to its own
 * CheckSpecializedType.
 */
using System;
using NdefLibrary.Ndef;

namespace NdefExtensions
{
    public static class NdefExtensionsTypeCheck
    {
        public static Type CheckSpecializedType(NdefRecord record, bool checkForSubtypes)
        {
            if (NdefVcardRecord.IsRecordType(record))
                return typeof(NdefVcardRecord);
 
            // The VoiceBusinessCard record is a sub type of the SmartPoster
            // and therefore has to be checked before.
            if (checkForSubtypes)
            {
                if (NdefNearSpeakRecord.IsRecordType(record))
                    return typeof(NdefNearSpeakRecord);
                if (NdefVoiceBusinessCardRecord.IsRecordType(record))
                    return typeof(NdefVoiceBusinessCardRecord);
                if (NdefSpotifyRecord.IsRecordType(record))
                    return typeof(NdefSpotifyRecord);
            }

            return record.CheckSpecializedType(checkForSubtypes);
        }
    }
}
