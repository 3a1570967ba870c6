using System.Windows;
using Microsoft.Phone.UserData;
using NfcInteractor.Composer;

namespace NfcInteractor.Contacts
{
    /// <summary>
    /// Shows a contact of the phone book with its template.
    /// </summary>
    public class PhoneBookTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ContactTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is Contact)
                return ContactTemplate;
            return base.SelectTemplate(item, container);
        }
    }
}
