// Stand-in of Silverlight's System.Windows.Markup for the phone apps and their XAML.
using System;

namespace System.Windows.Markup
{
    public sealed class XmlLanguage
    {
        private XmlLanguage(string tag) { IetfLanguageTag = tag; }
        public string IetfLanguageTag { get; private set; }
        public static XmlLanguage GetLanguage(string ietfLanguageTag)
        {
            new System.Globalization.CultureInfo(ietfLanguageTag);
            return new XmlLanguage(ietfLanguageTag);
        }
    }

    /// <summary>Names the property that an element's XAML children fill.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }
}
