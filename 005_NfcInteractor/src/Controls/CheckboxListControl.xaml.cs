/*
 * A WPF user control that shows a description text and a list of checkbox items, both exposed as
 * dependency properties so callers can bind or set them. The constructor binds the control's own
 * layout to these properties and gives each instance its own empty list.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using NfcInteractor.Composer;

namespace NfcInteractor.Controls
{
    public partial class CheckboxListControl : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// StringDependency Property
        /// </summary>
        public static readonly DependencyProperty DescriptionTextProperty = DependencyProperty.Register(
        "DescriptionText",
        typeof(string),
        typeof(CheckboxListControl),
        new PropertyMetadata("Default Text"));

        /// <summary>
        /// Gets or sets the StringDependency property. 
        /// </summary>
        public string DescriptionText
        {
            // Returns "Default Text" until a value is set or bound.
            get { return (string)GetValue(DescriptionTextProperty); }
            set { SetValue(DescriptionTextProperty, value); }
        }

        /// <summary>
        /// CheckboxList Dependency Property
        /// </summary>
        public static readonly DependencyProperty CheckboxListProperty = DependencyProperty.Register(
        "CheckboxList",
        typeof(ObservableCollection<CheckboxListModel>),
        typeof(CheckboxListControl),
        new PropertyMetadata(new ObservableCollection<CheckboxListModel>()));

        /// <summary>
        /// Gets or sets the CheckboxList property. 
        /// </summary>
        public ObservableCollection<CheckboxListModel> CheckboxList
        {
            get { return (ObservableCollection<CheckboxListModel>)GetValue(CheckboxListProperty); }
            set { SetValue(CheckboxListProperty, value); }
        }

        #endregion Dependency properties

        public CheckboxListControl()
        {
            // Must run first: it loads the markup and assigns LayoutRoot, which is null before
            // this call.
            this.InitializeComponent();
            // Setting the context on LayoutRoot rather than on the control lets the control keep
            // inheriting its parent's data context, so outside bindings on its properties still
            // resolve.
            this.LayoutRoot.DataContext = this;
            // The registered default is one collection shared by every instance, so each control
            // gets its own to keep items from appearing in other controls.
            this.SetValue(CheckboxListProperty, new ObservableCollection<CheckboxListModel>());
        }
    }
}
