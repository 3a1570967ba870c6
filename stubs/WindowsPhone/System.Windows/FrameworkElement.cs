// Stand-in of Silverlight's element tree (UIElement, FrameworkElement, resources, styles) for the phone apps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public enum Visibility { Visible = 0, Collapsed = 1 }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum TextWrapping { NoWrap = 1, Wrap = 2 }
    public enum FlowDirection { LeftToRight, RightToLeft }
    public enum TextAlignment { Center, Left, Right, Justify }

    public struct Thickness
    {
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left, Top, Right, Bottom;

        public static Thickness Parse(string s)
        {
            double[] v = s.Split(',', ' ').Where(x => x.Length > 0).Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            if (v.Length == 1) return new Thickness(v[0]);
            if (v.Length == 2) return new Thickness(v[0], v[1], v[0], v[1]);
            return new Thickness(v[0], v[1], v[2], v[3]);
        }
    }

    public class PropertyPath
    {
        /// <summary>
        /// The path parameters are dropped here, so numbered placeholders such as (0) stay in the
        /// path as text; Silverlight puts the given parameters in their place.
        /// </summary>
        public PropertyPath(string path, params object[] pathParameters) { Path = path; }
        public string Path { get; private set; }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
        public bool Contains(object key) { return ContainsKey(key); }
    }

    public class Setter
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public class Style
    {
        public Style() { Setters = new List<Setter>(); }
        public Type TargetType { get; set; }
        public List<Setter> Setters { get; private set; }
    }

    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register<UIElement>("Visibility", typeof(Visibility));
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register<UIElement>("Opacity", typeof(double), 1.0);

        public Visibility Visibility { get { return Get<Visibility>(VisibilityProperty); } set { SetValue(VisibilityProperty, value); } }
        public double Opacity { get { return Get<double>(OpacityProperty); } set { SetValue(OpacityProperty, value); } }
        public bool IsHitTestVisible { get; set; } = true;
        /// <summary>
        /// Empty body: this stub has no layout pass, unlike Silverlight, where UpdateLayout
        /// measures and arranges the element.
        /// </summary>
        public void UpdateLayout() { }

        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> Hold;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;
        public event EventHandler<ManipulationStartedEventArgs> ManipulationStarted;

        internal void RaiseTap(GestureEventArgs e) { Tap?.Invoke(this, e); }
        internal void RaiseHold(GestureEventArgs e) { Hold?.Invoke(this, e); }
        internal void RaiseKeyDown(KeyEventArgs e) { KeyDown?.Invoke(this, e); }
        internal void RaiseKeyUp(KeyEventArgs e) { KeyUp?.Invoke(this, e); }
        internal void RaiseGotFocus() { GotFocus?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
        internal void RaiseLostFocus() { LostFocus?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register<FrameworkElement>("DataContext", typeof(object), null, true);
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register<FrameworkElement>("Width", typeof(double), double.NaN);
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register<FrameworkElement>("Height", typeof(double), double.NaN);
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register<FrameworkElement>("Tag", typeof(object));

        private ResourceDictionary resources;
        private Style style;
        internal Dictionary<string, object> NameScope;
        internal bool IsLoaded;

        public string Name { get; set; }
        public DependencyObject Parent { get { return ParentElement; } }
        internal FrameworkElement ParentElement;
        internal override DependencyObject InheritanceParent { get { return ParentElement; } }

        public object DataContext { get { return GetValue(DataContextProperty); } set { SetValue(DataContextProperty, value); } }
        public double Width { get { return Get<double>(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public double Height { get { return Get<double>(HeightProperty); } set { SetValue(HeightProperty, value); } }
        /// <summary>
        /// With no layout, the actual size here is the set Width or Height, or 480 by 800 when
        /// unset; in Silverlight it comes from layout and is 0 before the first pass.
        /// </summary>
        public double ActualWidth { get { return double.IsNaN(Width) ? 480 : Width; } }
        public double ActualHeight { get { return double.IsNaN(Height) ? 800 : Height; } }
        public object Tag { get { return GetValue(TagProperty); } set { SetValue(TagProperty, value); } }
        /// <summary>
        /// Margin, the two alignments, FlowDirection and Language are plain properties here rather
        /// than dependency properties as in Silverlight, so SetBinding cannot target them and they
        /// raise no change callbacks.
        /// </summary>
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public FlowDirection FlowDirection { get; set; }
        public System.Windows.Markup.XmlLanguage Language { get; set; }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set { resources = value; }
        }

        public Style Style
        {
            get { return style; }
            set
            {
                style = value;
                if (value == null) return;
                // Setters are written once as local values when Style is assigned, overwriting
                // values already set; in Silverlight, a local value takes precedence over a style
                // setter.
                foreach (Setter s in value.Setters) Xaml.XamlLoader.SetMember(this, s.Property, s.Value, null);
            }
        }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;

        /// <summary>The element's children in the tree, for names, inheritance and the host.</summary>
        internal virtual IEnumerable<FrameworkElement> LogicalChildren { get { return Enumerable.Empty<FrameworkElement>(); } }

        public object FindName(string name)
        {
            for (FrameworkElement e = this; e != null; e = e.ParentElement)
            {
                if (e.NameScope != null && e.NameScope.TryGetValue(name, out object found)) return found;
                if (e.NameScope != null || e.ParentElement == null)
                {
                    FrameworkElement named = Descendants(e).FirstOrDefault(d => d.Name == name);
                    if (named != null) return named;
                }
            }
            return null;
        }

        internal static IEnumerable<FrameworkElement> Descendants(FrameworkElement root)
        {
            foreach (FrameworkElement c in root.LogicalChildren)
            {
                if (c == null) continue;
                yield return c;
                foreach (FrameworkElement d in Descendants(c)) yield return d;
            }
        }

        public BindingExpression SetBinding(DependencyProperty dp, Binding binding)
        {
            BindingExpression be = new BindingExpression(this, dp, null, binding);
            Bindings[dp] = be;
            be.Refresh();
            return be;
        }

        internal BindingExpression SetClrBinding(PropertyInfo p, Binding binding)
        {
            BindingExpression be = new BindingExpression(this, null, p, binding);
            if (clrBindings == null) clrBindings = new List<BindingExpression>();
            clrBindings.Add(be);
            be.Refresh();
            return be;
        }

        private List<BindingExpression> clrBindings;

        public BindingExpression GetBindingExpression(DependencyProperty dp)
        {
            return Bindings.TryGetValue(dp, out BindingExpression be) ? be : null;
        }

        /// <summary>Re-reads every binding of this element and of those below it that take their DataContext from it.</summary>
        internal void RefreshBindings(bool onlyDataContext)
        {
            if (Bindings.TryGetValue(DataContextProperty, out BindingExpression dc)) dc.Refresh();
            RefreshDependents(onlyDataContext);
        }

        /// <summary>Re-reads the bindings other than DataContext's, here and below.</summary>
        private void RefreshDependents(bool onlyDataContext)
        {
            foreach (BindingExpression be in Bindings.Where(b => b.Key != DataContextProperty).Select(b => b.Value).ToList())
                if (!onlyDataContext || be.UsesDataContext) be.Refresh();
            if (clrBindings != null)
                foreach (BindingExpression be in clrBindings.ToList())
                    if (!onlyDataContext || be.UsesDataContext) be.Refresh();
            foreach (FrameworkElement c in LogicalChildren.ToList())
                if (c != null && (!onlyDataContext || !c.HasLocalValue(DataContextProperty) || c.Bindings.ContainsKey(DataContextProperty)))
                    c.RefreshBindings(onlyDataContext);
        }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == DataContextProperty) RefreshDependents(true);
        }

        /// <summary>Makes <paramref name="child"/> a child of this element in the tree.</summary>
        internal void Adopt(object child)
        {
            if (!(child is FrameworkElement fe)) return;
            fe.ParentElement = this;
            fe.RefreshBindings(true);
            if (IsLoaded) fe.RaiseLoaded();
        }

        internal void Release(object child)
        {
            if (child is FrameworkElement fe && fe.ParentElement == this)
            {
                fe.ParentElement = null;
                if (fe.IsLoaded) fe.RaiseUnloaded();
            }
        }

        internal void RaiseLoaded()
        {
            IsLoaded = true;
            Loaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            foreach (FrameworkElement c in LogicalChildren.ToList()) c?.RaiseLoaded();
        }

        internal void RaiseUnloaded()
        {
            IsLoaded = false;
            Unloaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            foreach (FrameworkElement c in LogicalChildren.ToList()) c?.RaiseUnloaded();
        }

        /// <summary>The resource called <paramref name="key"/> here, above, or in the application.</summary>
        internal object FindResource(object key)
        {
            for (FrameworkElement e = this; e != null; e = e.ParentElement)
                if (e.resources != null && e.resources.TryGetValue(key, out object v)) return v;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object a)) return a;
            return null;
        }
    }
}
