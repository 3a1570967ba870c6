// Stand-in of Silverlight's data binding (System.Windows.Data) for the phone apps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Data
{
    public enum BindingMode { OneWay = 1, OneTime = 2, TwoWay = 3 }

    public enum UpdateSourceTrigger { Default = 0, PropertyChanged = 1, Explicit = 3 }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>
    /// Unlike Silverlight's Binding, this stub has no RelativeSource, ValidatesOnExceptions or
    /// NotifyOnValidationError, so a source can come only from Source, ElementName or the
    /// DataContext.
    /// </summary>
    public class Binding
    {
        public Binding() { Mode = BindingMode.OneWay; }
        public Binding(string path) : this() { Path = new PropertyPath(path); }

        public PropertyPath Path { get; set; }
        public BindingMode Mode { get; set; }
        public object Source { get; set; }
        public string ElementName { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public CultureInfo ConverterCulture { get; set; }
        public string StringFormat { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }
        public UpdateSourceTrigger UpdateSourceTrigger { get; set; }
    }

    public class BindingExpression
    {
        private readonly DependencyObject target;
        private readonly DependencyProperty targetProperty;
        private readonly PropertyInfo targetClrProperty;
        private readonly List<Action> unsubscribe = new List<Action>();
        private object leafObject;
        private string leafMember;

        internal BindingExpression(DependencyObject target, DependencyProperty dp, PropertyInfo clr, Binding binding)
        {
            this.target = target;
            targetProperty = dp;
            targetClrProperty = clr;
            ParentBinding = binding;
        }

        public Binding ParentBinding { get; private set; }
        public object DataItem { get; private set; }

        private Type TargetType { get { return targetProperty != null ? targetProperty.PropertyType : targetClrProperty.PropertyType; } }

        private object ResolveSource()
        {
            if (ParentBinding.Source != null) return ParentBinding.Source;
            FrameworkElement fe = target as FrameworkElement;
            if (ParentBinding.ElementName != null) return fe?.FindName(ParentBinding.ElementName);
            if (fe == null) return null;
            if (targetProperty == FrameworkElement.DataContextProperty)
                return fe.ParentElement != null ? fe.ParentElement.DataContext : null;
            return fe.DataContext;
        }

        internal bool UsesDataContext { get { return ParentBinding.Source == null && ParentBinding.ElementName == null; } }

        /// <summary>Reads the source again and sets the target.</summary>
        internal void Refresh()
        {
            foreach (Action a in unsubscribe) a();
            unsubscribe.Clear();
            object value = Walk(ResolveSource(), out bool found);
            if (!found)
            {
                if (ParentBinding.FallbackValue == null) return;
                value = ParentBinding.FallbackValue;
            }
            if (value == null && ParentBinding.TargetNullValue != null) value = ParentBinding.TargetNullValue;
            if (ParentBinding.Converter != null)
                value = ParentBinding.Converter.Convert(value, TargetType, ParentBinding.ConverterParameter, ParentBinding.ConverterCulture ?? CultureInfo.CurrentUICulture);
            if (ParentBinding.StringFormat != null)
            {
                string f = ParentBinding.StringFormat;
                value = string.Format(f.Contains("{") ? f : "{0:" + f + "}", value);
            }
            value = Xaml.XamlValues.Coerce(value, TargetType);
            if (targetProperty != null) target.SetValueFromBinding(targetProperty, value);
            else targetClrProperty.SetValue(target, value);
        }

        private object Walk(object current, out bool found)
        {
            found = true;
            DataItem = current;
            leafObject = null;
            string path = ParentBinding.Path?.Path;
            if (string.IsNullOrEmpty(path) || path == ".") return current;
            string[] steps = SplitPath(path);
            for (int i = 0; i < steps.Length; i++)
            {
                if (current == null) { found = false; return null; }
                Subscribe(current, steps[i]);
                leafObject = current;
                leafMember = steps[i];
                if (!TryRead(current, steps[i], out current)) { found = false; return null; }
            }
            return current;
        }

        private static string[] SplitPath(string path)
        {
            List<string> steps = new List<string>();
            foreach (string part in path.Split('.'))
            {
                string p = part.Trim();
                int b = p.IndexOf('[');
                if (b > 0) { steps.Add(p.Substring(0, b)); steps.Add(p.Substring(b)); }
                else if (p.Length > 0) steps.Add(p);
            }
            return steps.ToArray();
        }

        internal static bool TryRead(object o, string member, out object value)
        {
            value = null;
            if (member.StartsWith("["))
            {
                string key = member.Trim('[', ']');
                if (o is IList list && int.TryParse(key, out int index)) { value = index < list.Count ? list[index] : null; return true; }
                if (o is IDictionary dict) { value = dict.Contains(key) ? dict[key] : null; return true; }
                PropertyInfo indexer = o.GetType().GetProperty("Item");
                if (indexer == null) return false;
                Type kt = indexer.GetIndexParameters()[0].ParameterType;
                value = indexer.GetValue(o, new[] { Xaml.XamlValues.Coerce(key, kt) });
                return true;
            }
            PropertyInfo p = o.GetType().GetProperty(member, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            if (p != null) { value = p.GetValue(p.GetGetMethod().IsStatic ? null : o); return true; }
            FieldInfo f = o.GetType().GetField(member, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            if (f != null) { value = f.GetValue(f.IsStatic ? null : o); return true; }
            return false;
        }

        private void Subscribe(object o, string member)
        {
            if (o is INotifyPropertyChanged npc)
            {
                PropertyChangedEventHandler h = (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == member || (member.StartsWith("[") && e.PropertyName.StartsWith("Item")))
                        Refresh();
                };
                npc.PropertyChanged += h;
                unsubscribe.Add(() => npc.PropertyChanged -= h);
            }
            if (o is System.Collections.Specialized.INotifyCollectionChanged ncc && member.StartsWith("["))
            {
                System.Collections.Specialized.NotifyCollectionChangedEventHandler h = (s, e) => Refresh();
                ncc.CollectionChanged += h;
                unsubscribe.Add(() => ncc.CollectionChanged -= h);
            }
            if (o is DependencyObject d)
            {
                DependencyProperty dp = DependencyProperty.Find(d.GetType(), member);
                if (dp != null)
                {
                    Action<DependencyProperty> h = changed => { if (changed == dp) Refresh(); };
                    d.ValueChanged += h;
                    unsubscribe.Add(() => d.ValueChanged -= h);
                }
            }
        }

        /// <summary>Writes the target's value back to the source (TwoWay bindings).</summary>
        public void UpdateSource()
        {
            if (leafObject == null) return;
            object value = targetProperty != null ? target.GetValue(targetProperty) : targetClrProperty.GetValue(target);
            PropertyInfo p = leafObject.GetType().GetProperty(leafMember);
            if (p == null || !p.CanWrite) return;
            if (ParentBinding.Converter != null)
                value = ParentBinding.Converter.ConvertBack(value, p.PropertyType, ParentBinding.ConverterParameter, ParentBinding.ConverterCulture ?? CultureInfo.CurrentUICulture);
            try { value = Xaml.XamlValues.Coerce(value, p.PropertyType); }
            catch (FormatException) { return; }
            p.SetValue(leafObject, value);
        }
    }
}
