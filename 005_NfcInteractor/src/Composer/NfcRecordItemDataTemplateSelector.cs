using System.Windows;

namespace NfcInteractor.Composer
{
    /// <summary>
    /// Chooses a composer template from the runtime type of each record item.
    /// </summary>
    public class NfcRecordItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NfcRecordHeaderTemplate { get; set; }
        public DataTemplate NfcRecordStringTemplate { get; set; }
        public DataTemplate NfcRecordSelectTemplate { get; set; }
        public DataTemplate NfcRecordMultiSelectTemplate { get; set; }
        public DataTemplate NfcRecordButtonTemplate { get; set; }
        public DataTemplate NfcRecordDateTemplate { get; set; }
        public DataTemplate NfcRecordCheckboxTemplate { get; set; }
        public DataTemplate NfcRecordCheckboxListTemplate { get; set; }

        /// <summary>
        /// Provides DataTemplates for NFC Record Composer Page
        /// <remarks>
        /// This lets us break up templates into smaller discrete named and reusable pieces for display
        /// By default LongListSelector selects template based on index.  This allows the inherited class
        /// to control the display of an object implementing NfcRecordItem 
        /// styles of each separate type (e.g. Header, String, Select)
        /// </remarks>
        /// </summary>
        /// <param name="item"> The item to select a template for</param>
        /// <param name="container">The parent container</param>
        /// <returns>The dataTemplate for display</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not NfcRecordItem fall through to the base selector.
            var nfcRecordItem = item as NfcRecordItem;
            if (nfcRecordItem != null)
            {
                // Compares exact types, so a subclass of any item type below gets no matching
                // template and falls through to the base selector.
                var nfcRecordType = nfcRecordItem.GetType();
                if (nfcRecordType == typeof(NfcRecordItemHeader))
                    return NfcRecordHeaderTemplate;

                if (nfcRecordType == typeof(NfcRecordItemString))
                    return NfcRecordStringTemplate;

                if (nfcRecordType == typeof(NfcRecordItemSelect))
                    return NfcRecordSelectTemplate;

                // There is no branch for the multi-select template, so
                // NfcRecordMultiSelectTemplate is never returned by this method.
                if (nfcRecordType == typeof(NfcRecordItemButton))
                    return NfcRecordButtonTemplate;

                if (nfcRecordType == typeof(NfcRecordItemDate))
                    return NfcRecordDateTemplate;

                if (nfcRecordType == typeof(NfcRecordItemCheckbox))
                    return NfcRecordCheckboxTemplate;

                if (nfcRecordType == typeof(NfcRecordItemCheckboxList))
                    return NfcRecordCheckboxListTemplate;
            }

            // Also reached when the matching template property was left unset, in which case the
            // null template is returned from the branch above rather than this call.
            return base.SelectTemplate(item, container);
        }
    }
}
