namespace NfcInteractor.Nfc
{
    /// <summary>
    /// Each member names one field the record editor can be entering. The enum has no explicit
    /// values, so every member's number follows from its position; inserting or reordering members
    /// shifts all later numbers and changes any value stored or compared as an integer.
    /// </summary>
    public enum NfcRecordContents
    {
        /// <summary>
        /// The record header is listed first, ahead of every content field.
        /// </summary>
        RecordHeader,

        // RTD URI, RTD Text and RTD SP commands.

        RecordUri,

        RecordText,
        /// <summary>
        /// The language goes with the text field and is a separate field from the text itself.
        /// </summary>
        RecordTextLanguage,

        RecordSmsBody,

        RecordSpAction,
        RecordSpType,
        RecordSpSize,

        // Touch-to-open application mini record.

        RecordImageFilename,

        // Common record components.
        // (Used in many RTD types, can't be placed above.)

        RecordTypeName,
        /// <summary>
        /// The type name and type name format together describe what kind of record the raw payload
        /// holds.
        /// </summary>
        RecordTypeNameFormat,
        RecordId,
        RecordRawPayload,
        /// <summary>
        /// Selects how the raw payload text is entered, separate from the payload value itself.
        /// </summary>
        RecordRawPayloadInputMethod,

        // Social network presence.

        RecordSocialNetworkType,
        RecordSocialNetworkName,
        RecordPhoneNumberImport,
        RecordEmailAddressImport,
        RecordContactImport,

        // Contact records.

        RecordAdditionalName,
        RecordAddress,
        RecordAddressStreetAddress,
        RecordAddressLocality,
        RecordAddressPostalCode,
        RecordAddressRegion,
        RecordAddressCountry,
        RecordAlternateMobileTelephone,
        RecordAlternateWorkTelephone,
        RecordAnniversary,
        RecordBirthdate,
        RecordChildren,
        RecordCompanyName,
        RecordCompanyTelephone,
        RecordDisplayName,
        RecordEmail,
        RecordFamilyName,
        RecordGivenName,
        RecordHomeFax,
        RecordHonorificPrefix,
        RecordHonorificSuffix,
        RecordJobTitle,
        RecordManager,
        RecordMobileTelephone,
        RecordNickname,
        RecordNotes,
        RecordOfficeLocation,
        RecordOtherAddress,
        RecordOtherAddressStreetAddress,
        RecordOtherAddressLocality,
        RecordOtherAddressPostalCode,
        RecordOtherAddressRegion,
        RecordOtherAddressCountry,
        RecordOtherEmail,
        RecordSignificantOther,
        RecordTelephone,
        RecordUrl,
        RecordWorkAddress,
        RecordWorkAddressStreetAddress,
        RecordWorkAddressLocality,
        RecordWorkAddressPostalCode,
        RecordWorkAddressRegion,
        RecordWorkAddressCountry,
        RecordWorkEmail,
        RecordWorkFax,
        RecordWorkTelephone,
        RecordYomiCompanyName,
        RecordYomiFamilyName,
        RecordYomiGivenName,
        RecordVcardVersion,

        // Geo records.

        RecordGeoType,
        RecordGeoLatitude,
        RecordGeoLongitude,
        RecordGeoMap,
        RecordGeoPlaceTitle,
        RecordGeoAppId,

        // Store records.

        RecordStoreNokia,
        RecordStoreSymbian,
        RecordStoreMeeGoHarmattan,
        RecordStoreSeries40,
        RecordStoreWindowsPhone,
        RecordStoreAndroid,
        RecordStoreiOs,
        RecordStoreBlackberry,
        RecordStoreCustomName,

        /// <summary>
        /// The launch-app fields follow the store fields directly, with no heading of their own.
        /// </summary>
        RecordLaunchAppArguments,
        RecordLaunchAppWindows,
        RecordLaunchAppWindowsPhone,
        RecordLaunchAppPlatform,
        RecordLaunchAppId,
        RecordLaunchAppSearchButton,

        // Windows Phone system app quick launch.

        RecordLaunchSystemApp,

        // Android application records.

        RecordAndroidPackageName,

        // Windows Phone and Windows Store settings apps.
        
        RecordWpSettingsApp,
        RecordWindowsSettingsApp,

        // Mailto records.

        RecordMailtoAddress,
        RecordMailtoSubject,
        RecordMailtoBody,

        // NDEF importer records.

        RecordNdefImporterHex,

        // Spotify Search Records.

        RecordSpotifySearchType,
        RecordSpotifySearchText,
        RecordSpotifyId,

        // Misc stuff.

        RecordEmptyEraseFreeSpace,



        // BT Secure Simple Pairing Records

        RecordBtWizardDeviceClass,
        /// <summary>
        /// The wizard fields come before the individual Bluetooth values that make up a pairing
        /// record.
        /// </summary>
        RecordBtWizardCreateHandoverSelect,

        RecordBtSelectPairedDevice,

        RecordBtDeviceAddress,
        RecordBtCompleteLocalName,
        RecordBtServiceClasses,
        RecordBtMajorServiceClass,
        RecordBtMajorDeviceClass,
        /// <summary>
        /// The minor device class is split into two fields, each edited on its own.
        /// </summary>
        RecordBtMinorDeviceClass1,
        RecordBtMinorDeviceClass2,
        /// <summary>
        /// Hash C and randomizer R are separate fields within the pairing record.
        /// </summary>
        RecordBtSimplePairingHashC,
        RecordBtSimplePairingRandomizerR,


        // Handover Records

        /// <summary>
        /// Handover Version Record - Major Version
        /// </summary>
        RecordHandoverSelectMajorVersion,

        /// <summary>
        /// Handover Version Record - Minor Version
        /// </summary>
        RecordHandoverSelectMinorVersion,

        /// <summary>
        /// Handover Error Record - Reason
        /// </summary>
        RecordHandoverErrorReason,

        /// <summary>
        /// Handover Error Record - Data
        /// </summary>
        RecordHandoverErrorData,

        /// <summary>
        /// Handover Carrier Record - Power State
        /// </summary>
        RecordHandoverAlternativeCarrierPowerState,

        /// <summary>
        /// Handover Carrier Record - Handover Carrier Data Reference
        /// </summary>
        RecordHandoverAlternativeCarrierDataReference,

        /// <summary>
        /// Handover Carrier Record - Handover Carrier Auxiliary Data Reference
        /// </summary>
        RecordHandoverAlternativeCarrierAuxiliaryDataReference,

        /// <summary>
        /// Kept last, so its number is always one past the largest field; new members belong above
        /// it.
        /// </summary>
        Unknown
    }
}
