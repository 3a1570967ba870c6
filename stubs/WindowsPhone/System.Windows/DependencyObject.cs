// Stand-in of Silverlight's dependency property system (System.Windows) for the phone apps.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; }
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { PropertyChangedCallback = propertyChangedCallback; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty p, object oldValue, object newValue)
        {
            Property = p;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class DependencyProperty
    {
        private static readonly Dictionary<(Type, string), DependencyProperty> registry = new Dictionary<(Type, string), DependencyProperty>();
        public static readonly object UnsetValue = new object();

        internal string Name;
        internal Type PropertyType;
        internal Type OwnerType;
        internal PropertyMetadata Metadata;
        internal bool Inherits;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            DependencyProperty p = new DependencyProperty { Name = name, PropertyType = propertyType, OwnerType = ownerType, Metadata = typeMetadata ?? new PropertyMetadata(null) };
            lock (registry) registry[(ownerType, name)] = p;
            return p;
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Register(name, propertyType, ownerType, defaultMetadata);
        }

        internal static DependencyProperty Register<TOwner>(string name, Type propertyType, object defaultValue = null, bool inherits = false)
        {
            DependencyProperty p = Register(name, propertyType, typeof(TOwner), new PropertyMetadata(defaultValue));
            p.Inherits = inherits;
            return p;
        }

        /// <summary>The property called <paramref name="name"/> of <paramref name="type"/> or a base type, if any.</summary>
        internal static DependencyProperty Find(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                lock (registry)
                    if (registry.TryGetValue((t, name), out DependencyProperty p)) return p;
            }
            return null;
        }

        internal object DefaultValue
        {
            get
            {
                if (Metadata.DefaultValue != null || !PropertyType.IsValueType) return Metadata.DefaultValue;
                return Activator.CreateInstance(PropertyType);
            }
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        internal readonly Dictionary<DependencyProperty, BindingExpression> Bindings = new Dictionary<DependencyProperty, BindingExpression>();
        internal event Action<DependencyProperty> ValueChanged;
        private bool settingFromBinding;

        public Dispatcher Dispatcher { get { return Dispatcher.Current; } }

        public bool CheckAccess() { return Dispatcher.CheckAccess(); }

        public object GetValue(DependencyProperty dp)
        {
            if (values.TryGetValue(dp, out object v)) return v;
            if (dp.Inherits && InheritanceParent != null) return InheritanceParent.GetValue(dp);
            return dp.DefaultValue;
        }

        public object ReadLocalValue(DependencyProperty dp)
        {
            return values.TryGetValue(dp, out object v) ? v : DependencyProperty.UnsetValue;
        }

        internal bool HasLocalValue(DependencyProperty dp) { return values.ContainsKey(dp); }

        internal virtual DependencyObject InheritanceParent { get { return null; } }

        public void SetValue(DependencyProperty dp, object value)
        {
            if (!settingFromBinding && Bindings.TryGetValue(dp, out BindingExpression be))
            {
                if (be.ParentBinding.Mode == BindingMode.OneWay && !(value is BindingExpression)) Bindings.Remove(dp);
            }
            object old = GetValue(dp);
            values[dp] = value;
            if (!Equals(old, value)) RaiseChanged(dp, old, value);
            // Every TwoWay binding whose trigger is not Explicit writes back on each set, so
            // Default acts as PropertyChanged here; in Silverlight, Default on TextBox.Text waits
            // until the box loses focus.
            if (!settingFromBinding && Bindings.TryGetValue(dp, out be) && be.ParentBinding.Mode == BindingMode.TwoWay
                && be.ParentBinding.UpdateSourceTrigger != UpdateSourceTrigger.Explicit)
                be.UpdateSource();
        }

        internal void SetValueFromBinding(DependencyProperty dp, object value)
        {
            settingFromBinding = true;
            try { SetValue(dp, value); }
            finally { settingFromBinding = false; }
        }

        public void ClearValue(DependencyProperty dp)
        {
            Bindings.Remove(dp);
            object old = GetValue(dp);
            values.Remove(dp);
            object now = GetValue(dp);
            if (!Equals(old, now)) RaiseChanged(dp, old, now);
        }

        internal void RaiseChanged(DependencyProperty dp, object old, object value)
        {
            DependencyPropertyChangedEventArgs e = new DependencyPropertyChangedEventArgs(dp, old, value);
            dp.Metadata.PropertyChangedCallback?.Invoke(this, e);
            OnPropertyChanged(e);
            ValueChanged?.Invoke(dp);
        }

        internal virtual void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        internal T Get<T>(DependencyProperty dp)
        {
            object v = GetValue(dp);
            return v == null ? default(T) : (T)v;
        }
    }
}
