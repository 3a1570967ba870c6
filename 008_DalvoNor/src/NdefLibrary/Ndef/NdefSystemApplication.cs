/*
 * Builds a URI from an app-type table and a parameter string and stores it in the inherited Uri
 * property. Setting either Parameter or m_Type rebuilds Uri through UpdatePayload, so Uri always
 * combines the current values of both.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

namespace NdefLibrary.Ndef
{
    public class NdefSystemApplication : NdefSmartUriRecord
    {
        public enum NfcSysAppType
        {
            NokiaMaps,
            NokiaMusic,
            NokiaDrive,
            Office,
            OneNote,
            CustumApp,
            People,
            Store,
            Games,
            Calculator,
            Alarms
        }

        /// <summary>
        /// Writing this public field directly does not rebuild Uri; only the Parameter setter does.
        /// </summary>
        public string parameter = String.Empty;

        /// <summary>
        /// Only the CustumApp entry contains a {0} placeholder, so Parameter appears in the Uri for
        /// that type alone; CustumApp with Parameter "myapp:go" gives Uri "myapp:go".
        /// </summary>
        private static readonly Dictionary<NfcSysAppType, string> SysAppTypeUri =
                        new Dictionary<NfcSysAppType, string>
                        {
                            {NfcSysAppType.NokiaMaps, "http://m.ovi.me/"},
                            {NfcSysAppType.NokiaMusic, "nokia-music:"},
                            {NfcSysAppType.NokiaDrive, "ms-drive-to:"},
                            {NfcSysAppType.CustumApp, "{0}"},
                            {NfcSysAppType.Office, "office:"},
                            {NfcSysAppType.OneNote, "onenote:///"},
                            {NfcSysAppType.Store, "zune:search?keyword="},
                            {NfcSysAppType.Calculator, "calc:"},
                            {NfcSysAppType.People, "tel:"},
                            {NfcSysAppType.Games, "xbls:"},
                            {NfcSysAppType.Alarms, "zune:3B1D7EA1-F8F2-434c-B09B-116589ED54AE"}
                        };

        /// <summary>
        /// Starts as NokiaMaps, the first enum value, until m_Type is set.
        /// </summary>
        private NfcSysAppType _typeN;

        public string Parameter 
        { 
            get
            {
                return parameter;
            }
            set
            {
                parameter = value;
                UpdatePayload();
            }
        }

        public NfcSysAppType m_Type
        {
            get { return _typeN; }
            set
            {
                _typeN = value;
                UpdatePayload();
            }
        }
        
        /// <summary>
        /// Every defined enum value has a table entry, so the lookup throws KeyNotFoundException
        /// only for values cast from outside the enum.
        /// </summary>
        private void UpdatePayload()
        {
            var usCulture = new CultureInfo("en");
            Uri = String.Format(usCulture.GetFormat(typeof(NumberFormatInfo)) as NumberFormatInfo,
                                SysAppTypeUri[m_Type], Parameter);
        }
    }
}
