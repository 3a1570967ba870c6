// Stand-in of the Silverlight XAML type converters: turns attribute text into property values.
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace System.Windows.Xaml
{
    internal static class XamlValues
    {
        public static object Coerce(object value, Type t)
        {
            if (t == null || t == typeof(object)) return value;
            if (value == null) return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(value)) return value;
            Type under = Nullable.GetUnderlyingType(t);
            if (under != null) return Coerce(value, under);
            if (t == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            if (!(value is string s))
            {
                if (t.IsEnum) return Enum.ToObject(t, value);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
                return value;
            }
            s = s.Trim();
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(double) && (s == "Auto" || s == "NaN")) return double.NaN;
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            if (t == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
            if (t == typeof(TimeSpan)) return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
            // Only the default namespaces are searched, so a prefixed name such as a TargetType
            // with a clr-namespace prefix gives null, unlike Silverlight.
            if (t == typeof(Type)) return XamlLoader.ResolveDefaultType(s);
            if (t == typeof(Brush) || t == typeof(SolidColorBrush)) return new SolidColorBrush(Color.Parse(s));
            if (t == typeof(ImageSource)) return new BitmapImage(new Uri(s, UriKind.RelativeOrAbsolute));
            MethodInfo parse = t.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (parse != null) return parse.Invoke(null, new object[] { s });
            ConstructorInfo ctor = t.GetConstructor(new[] { typeof(string) });
            if (ctor != null) return ctor.Invoke(new object[] { s });
            throw new FormatException("Cannot convert '" + s + "' to " + t.Name);
        }
    }
}
