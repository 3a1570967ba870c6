// Stand-in of Windows.Phone.PersonalInformation's contact properties (known property names, addresses): a contact's fields by name, its given and family name among them.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Phone.PersonalInformation
{
    public sealed partial class ContactInformation
    {
        private readonly IDictionary<string, object> properties = new Dictionary<string, object>();

        public IAsyncOperation<IDictionary<string, object>> GetPropertiesAsync()
        {
            return Task.FromResult(properties).AsAsyncOperation();
        }
    }

    public sealed class ContactAddress
    {
        public string StreetAddress { get; set; }
        public string Locality { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    /// <summary>The names of a contact's properties; each is its own name.</summary>
    public static class KnownContactProperties
    {
        public static string AdditionalName { get { return "AdditionalName"; } }
        public static string Address { get { return "Address"; } }
        public static string AlternateMobileTelephone { get { return "AlternateMobileTelephone"; } }
        public static string AlternateWorkTelephone { get { return "AlternateWorkTelephone"; } }
        public static string Anniversary { get { return "Anniversary"; } }
        public static string Birthdate { get { return "Birthdate"; } }
        public static string Children { get { return "Children"; } }
        public static string CompanyName { get { return "CompanyName"; } }
        public static string CompanyTelephone { get { return "CompanyTelephone"; } }
        public static string DisplayName { get { return "DisplayName"; } }
        public static string Email { get { return "Email"; } }
        public static string FamilyName { get { return "FamilyName"; } }
        public static string GivenName { get { return "GivenName"; } }
        public static string HomeFax { get { return "HomeFax"; } }
        public static string HonorificPrefix { get { return "HonorificPrefix"; } }
        public static string HonorificSuffix { get { return "HonorificSuffix"; } }
        public static string JobTitle { get { return "JobTitle"; } }
        public static string Manager { get { return "Manager"; } }
        public static string MobileTelephone { get { return "MobileTelephone"; } }
        public static string Nickname { get { return "Nickname"; } }
        public static string Notes { get { return "Notes"; } }
        public static string OfficeLocation { get { return "OfficeLocation"; } }
        public static string OtherAddress { get { return "OtherAddress"; } }
        public static string OtherEmail { get { return "OtherEmail"; } }
        public static string SignificantOther { get { return "SignificantOther"; } }
        public static string Telephone { get { return "Telephone"; } }
        public static string Url { get { return "Url"; } }
        public static string WorkAddress { get { return "WorkAddress"; } }
        public static string WorkEmail { get { return "WorkEmail"; } }
        public static string WorkFax { get { return "WorkFax"; } }
        public static string WorkTelephone { get { return "WorkTelephone"; } }
        public static string YomiCompanyName { get { return "YomiCompanyName"; } }
        public static string YomiFamilyName { get { return "YomiFamilyName"; } }
        public static string YomiGivenName { get { return "YomiGivenName"; } }
    }
}
