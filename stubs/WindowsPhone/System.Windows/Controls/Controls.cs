// Stand-in of Silverlight's System.Windows.Controls (panels, text, buttons, content) for the phone apps.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    /// <summary>Children of a panel: adding one puts it in the tree.</summary>
    public class UIElementCollection : ObservableCollection<UIElement>
    {
        private readonly FrameworkElement owner;
        internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item) { base.InsertItem(index, item); owner.Adopt(item); }
        protected override void RemoveItem(int index) { UIElement old = this[index]; base.RemoveItem(index); owner.Release(old); }
        protected override void SetItem(int index, UIElement item) { owner.Release(this[index]); base.SetItem(index, item); owner.Adopt(item); }
        protected override void ClearItems() { List<UIElement> old = this.ToList(); base.ClearItems(); foreach (UIElement e in old) owner.Release(e); }
    }

    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register<Control>("Foreground", typeof(Brush));
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register<Control>("Background", typeof(Brush));
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register<Control>("IsEnabled", typeof(bool), true);
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register<Control>("FontSize", typeof(double), 20.0);

        public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        public bool IsEnabled { get { return Get<bool>(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }
        public double FontSize { get { return Get<double>(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }

        private static Control focused;

        static Control() { PhoneStandIn.Handset.ResetHandlers += () => focused = null; }

        /// <summary>A control disabled while it has the focus loses it.</summary>
        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsEnabledProperty && !(bool)e.NewValue && focused == this)
            {
                focused = null;
                if (IsLoaded) RaiseLostFocus();
            }
        }

        /// <summary>Takes the focus: the control that had it on the page shown loses it first.</summary>
        public bool Focus()
        {
            Control old = focused;
            focused = this;
            if (old != null && old != this && old.IsLoaded) old.RaiseLostFocus();
            RaiseGotFocus();
            return true;
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register<ContentControl>("Content", typeof(object));
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register<ContentControl>("ContentTemplate", typeof(DataTemplate));
        private FrameworkElement visual;

        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public DataTemplate ContentTemplate { get { return (DataTemplate)GetValue(ContentTemplateProperty); } set { SetValue(ContentTemplateProperty, value); } }

        internal override IEnumerable<FrameworkElement> LogicalChildren { get { if (visual != null) yield return visual; } }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ContentProperty) OnContentChanged(e.OldValue, e.NewValue);
            if (e.Property == ContentProperty || e.Property == ContentTemplateProperty) BuildVisual();
        }

        protected virtual void OnContentChanged(object oldContent, object newContent) { }

        private void BuildVisual()
        {
            FrameworkElement old = visual;
            visual = null;
            if (old != null) Release(old);
            object content = Content;
            // Content that is neither an element nor templated gets no visual here, unlike
            // Silverlight's content presenter, which shows the content's ToString text in a
            // TextBlock.
            if (content is FrameworkElement fe) visual = fe;
            else if (content != null && ContentTemplate != null)
            {
                visual = ContentTemplate.LoadContent() as FrameworkElement;
                if (visual != null) visual.DataContext = content;
            }
            if (visual != null) Adopt(visual);
        }
    }

    public class ContentPresenter : ContentControl
    {
    }

    public class UserControl : ContentControl
    {
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal virtual void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class Button : ButtonBase
    {
    }

    [ContentProperty("Text")]
    public class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register<TextBlock>("Text", typeof(string), "");
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register<TextBlock>("Foreground", typeof(Brush));

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public TextWrapping TextWrapping { get; set; }
        public double FontSize { get; set; } = 20.0;
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register<TextBox>("Text", typeof(string), "");

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value ?? ""); } }
        public bool IsReadOnly { get; set; }
        public bool AcceptsReturn { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public string SelectedText { get; set; } = "";

        public event TextChangedEventHandler TextChanged;

        public void SelectAll() { SelectedText = Text; }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == TextProperty) TextChanged?.Invoke(this, new TextChangedEventArgs { OriginalSource = this });
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register<Panel>("Background", typeof(Brush));

        public Panel() { Children = new UIElementCollection(this); }

        public UIElementCollection Children { get; private set; }
        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }

        internal override IEnumerable<FrameworkElement> LogicalChildren { get { return Children.OfType<FrameworkElement>(); } }
    }

    public class ProgressBar : Control
    {
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public struct GridLength
    {
        public GridLength(double value) { Value = value; }
        public double Value { get; private set; }

        public static GridLength Parse(string s)
        {
            s = s.Trim();
            // Only a number is kept: "Auto" and "*" both give NaN, and "2*" gives 2 with no star
            // unit, whereas Silverlight's GridLength keeps a GridUnitType that tells pixel, Auto
            // and Star sizes apart.
            if (s == "Auto" || s == "*") return new GridLength(double.NaN);
            return new GridLength(double.Parse(s.TrimEnd('*').Length == 0 ? "1" : s.TrimEnd('*'), CultureInfo.InvariantCulture));
        }
    }

    public class RowDefinition : DependencyObject
    {
        public GridLength Height { get; set; }
    }

    public class ColumnDefinition : DependencyObject
    {
        public GridLength Width { get; set; }
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), new PropertyMetadata(0));

        public Grid()
        {
            RowDefinitions = new List<RowDefinition>();
            ColumnDefinitions = new List<ColumnDefinition>();
        }

        public List<RowDefinition> RowDefinitions { get; private set; }
        public List<ColumnDefinition> ColumnDefinitions { get; private set; }

        public static void SetRow(FrameworkElement element, int value) { element.SetValue(RowProperty, value); }
        public static int GetRow(FrameworkElement element) { return (int)element.GetValue(RowProperty); }
        public static void SetColumn(FrameworkElement element, int value) { element.SetValue(ColumnProperty, value); }
        public static int GetColumn(FrameworkElement element) { return (int)element.GetValue(ColumnProperty); }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register<ToggleButton>("IsChecked", typeof(bool?), false);

        public bool? IsChecked { get { return (bool?)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        internal void Toggle() { IsChecked = IsChecked != true; }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property != IsCheckedProperty) return;
            // A null IsChecked raises Unchecked here, whereas Silverlight's ToggleButton raises
            // Indeterminate for null.
            if (IsChecked == true) Checked?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            else Unchecked?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }
    }
}

namespace System.Windows.Controls
{
    public class CheckBox : Primitives.ToggleButton
    {
    }
}
