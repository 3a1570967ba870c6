// Stand-in of Telerik's image button, jump list (grouped list with tap events) and auto-complete box (a text box with a validation state whose
// suggestions show below it as a list named after the box, `<Name>Suggestions`; tapping one selects it and closes the list).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls.PhoneTextBox;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class RadImageButton : Button
    {
    }

    public sealed class DataItem
    {
        internal DataItem(object value) { Value = value; }
        public object Value { get; private set; }
    }

    public sealed class RadDataBoundListBoxItem
    {
        internal RadDataBoundListBoxItem(object value) { AssociatedDataItem = new DataItem(value); }
        public DataItem AssociatedDataItem { get; private set; }
    }

    public class ListBoxItemTapEventArgs : EventArgs
    {
        public ListBoxItemTapEventArgs(object value) { Item = new RadDataBoundListBoxItem(value); }
        public RadDataBoundListBoxItem Item { get; private set; }
    }

    public class GroupPickerItemTapEventArgs : EventArgs
    {
        public GroupPickerItemTapEventArgs(object dataItem) { DataItem = dataItem; }
        public object DataItem { get; private set; }
        public object DataItemToNavigate { get; set; }
    }

    /// <summary>A list grouped by its group descriptors; a tap on an item raises ItemTap with it.</summary>
    public class RadJumpList : Selector
    {
        public RadJumpList()
        {
            GroupDescriptors = new ObservableCollection<IGroupDescriptor>();
            SelectionChanged += (s, e) =>
            {
                // ItemTap is raised here on a selection change, so tapping the item that is
                // already selected raises nothing, whereas Telerik's jump list raises ItemTap on
                // every tap.
                if (SelectedItem != null) ItemTap?.Invoke(this, new ListBoxItemTapEventArgs(SelectedItem));
            };
        }

        /// <summary>
        /// Stored but ignored by this stub, while in Telerik it turns on asynchronous loading of
        /// the list's visual items.
        /// </summary>
        public bool IsAsyncBalanceEnabled { get; set; }
        public IEnumerable GroupPickerItemsSource { get; set; }
        public ObservableCollection<IGroupDescriptor> GroupDescriptors { get; private set; }

        public IEnumerable<DataGroup> Groups
        {
            get
            {
                IGroupDescriptor descriptor = GroupDescriptors.FirstOrDefault();
                if (descriptor == null || ItemsSource == null) return Enumerable.Empty<DataGroup>();
                return ItemsSource.Cast<object>().GroupBy(descriptor.GroupKey).Select(g => new DataGroup(g.Key, g.ToList())).ToList();
            }
        }

        public event EventHandler<ListBoxItemTapEventArgs> ItemTap;
        /// <summary>
        /// Never raised in this stub, while Telerik raises it when an item of the group picker is
        /// tapped.
        /// </summary>
        public event EventHandler<GroupPickerItemTapEventArgs> GroupPickerItemTap;
    }

    public class SuggestionSelectedEventArgs : EventArgs
    {
        public SuggestionSelectedEventArgs(object selectedSuggestion) { SelectedSuggestion = selectedSuggestion; }
        public object SelectedSuggestion { get; private set; }
    }

    /// <summary>Suggestions the app loads for what was typed; InputString is the box's text.</summary>
    public class WebServiceAutoCompleteProvider
    {
        internal RadAutoCompleteBox Owner;

        public string InputString { get { return Owner?.Text; } }
        public IEnumerable Suggestions { get; private set; }

        public void LoadSuggestions(IEnumerable suggestions)
        {
            Suggestions = suggestions;
            Owner?.ShowSuggestions(suggestions);
        }
    }

    public class RadAutoCompleteBox : TextBox
    {
        private WebServiceAutoCompleteProvider provider;
        private readonly ListBox suggestionList = new ListBox();

        public RadAutoCompleteBox()
        {
            Adopt(suggestionList);
            suggestionList.SelectionChanged += (s, e) =>
            {
                object selected = suggestionList.SelectedItem;
                if (selected == null) return;
                suggestionList.ItemsSource = null;
                SuggestionSelected?.Invoke(this, new SuggestionSelectedEventArgs(selected));
            };
        }

        public DataTemplate SuggestionItemTemplate { get { return suggestionList.ItemTemplate; } set { suggestionList.ItemTemplate = value; } }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get
            {
                suggestionList.Name = Name + "Suggestions";
                if (suggestionList.Items.Count > 0) yield return suggestionList;
            }
        }

        internal void ShowSuggestions(IEnumerable suggestions)
        {
            suggestionList.ItemsSource = suggestions;
        }

        public ValidationState ValidationState { get; private set; }
        public object ValidationMessage { get; private set; }

        public event EventHandler<SuggestionSelectedEventArgs> SuggestionSelected;

        public void InitSuggestionsProvider(WebServiceAutoCompleteProvider suggestionsProvider)
        {
            provider = suggestionsProvider;
            provider.Owner = this;
        }

        public void ChangeValidationState(ValidationState state, object message)
        {
            ValidationState = state;
            ValidationMessage = message;
        }
    }
}

namespace Telerik.Windows.Controls.PhoneTextBox
{
    public enum ValidationState { Normal = 0, Valid = 1, Invalid = 2, Validating = 3 }
}

namespace Telerik.Windows.Data
{
    public interface IGroupDescriptor
    {
        object GroupKey(object item);
    }

    public class GenericGroupDescriptor<TElement, TKey> : IGroupDescriptor
    {
        private readonly Func<TElement, TKey> keySelector;

        public GenericGroupDescriptor(Func<TElement, TKey> keySelector) { this.keySelector = keySelector; }

        public object GroupKey(object item) { return keySelector((TElement)item); }
    }

    public class DataGroup
    {
        internal DataGroup(object key, IList items) { Key = key; Items = items; }
        public object Key { get; private set; }
        public IList Items { get; private set; }
    }
}
