using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace NfcInteractor.Composer
{
    /// <summary>
    /// A content control that selects its DataTemplate
    /// based on its content.
    /// </summary>
    public class DataTemplateSelector : ContentControl
    {
        /// <summary>
        /// Selects the template.
        /// </summary>
        /// <param name = "item">The item.</param>
        /// <param name = "container">The container.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0"), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public virtual DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // With no override, no template is selected, so ContentTemplate is set to null for
            // every content value.
            return null;
        }

        /// <summary>
        /// Called when the content changes.
        /// </summary>
        /// <param name = "oldContent">The old content.</param>
        /// <param name = "newContent">The new content.</param>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // The template is chosen again on every Content change, after the base handler has
            // run, so it always matches the current item.
            ContentTemplate = SelectTemplate(newContent, this);
        }
    }
}
