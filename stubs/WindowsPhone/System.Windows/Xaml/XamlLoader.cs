// Stand-in of the Silverlight XAML parser behind Application.LoadComponent: builds elements from a part's embedded XAML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows.Xaml
{
    internal class XamlContext
    {
        public object Component;
        public Assembly Assembly;
        public Dictionary<string, object> NameScope = new Dictionary<string, object>();
        public List<object> Ancestors = new List<object>();
    }

    public static class XamlLoader
    {
        private const string XNs = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string PresentationNs = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly string[] DefaultNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Media",
            "System.Windows.Media.Animation", "System.Windows.Media.Imaging", "System.Windows.Shapes",
            "System.Windows.Documents", "System.Windows.Data", "System.Windows.Input", "System.Windows.Navigation"
        };
        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        static XamlLoader()
        {
            PhoneStandIn.Handset.ResetHandlers += () => { lock (typeCache) typeCache.Clear(); };
        }

        /// <summary>The assembly called <paramref name="name"/>, newest load first.</summary>
        public static Assembly FindAssembly(string name)
        {
            if (Application.Current != null && Application.Current.GetType().Assembly.GetName().Name == name)
                return Application.Current.GetType().Assembly;
            return AppDomain.CurrentDomain.GetAssemblies().LastOrDefault(a => a.GetName().Name == name);
        }

        /// <summary>The text of the XAML file at <paramref name="path"/> in <paramref name="assembly"/>, or null.</summary>
        public static string ReadXaml(Assembly assembly, string path)
        {
            path = path.TrimStart('/');
            string name = assembly.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n, path, StringComparison.OrdinalIgnoreCase));
            if (name == null) return null;
            using (StreamReader r = new StreamReader(assembly.GetManifestResourceStream(name))) return r.ReadToEnd();
        }

        /// <summary>Splits "/Assembly;component/Path.xaml" into its assembly and path.</summary>
        public static Assembly ResolveComponentUri(Uri uri, Assembly fallback, out string path)
        {
            path = uri.OriginalString;
            int c = path.IndexOf(";component/", StringComparison.Ordinal);
            if (c < 0) return fallback;
            string asmName = path.Substring(0, c).TrimStart('/');
            path = path.Substring(c + ";component/".Length);
            if (fallback != null && fallback.GetName().Name == asmName) return fallback;
            return FindAssembly(asmName);
        }

        internal static void Load(object component, Uri uri)
        {
            Assembly asm = ResolveComponentUri(uri, component.GetType().Assembly, out string path);
            string text = asm == null ? null : ReadXaml(asm, path);
            if (text == null) throw new IOException("XAML not found: " + uri.OriginalString);
            XElement root = XElement.Parse(text);
            XamlContext ctx = new XamlContext { Component = component, Assembly = asm };
            Apply(component, root, ctx);
            if (component is FrameworkElement fe)
            {
                fe.NameScope = ctx.NameScope;
                fe.RefreshBindings(false);
            }
        }

        internal static object LoadTemplate(XElement element, object component, Assembly asm)
        {
            XamlContext ctx = new XamlContext { Component = component, Assembly = asm };
            object o = Create(element, ctx);
            if (o is FrameworkElement fe) fe.NameScope = ctx.NameScope;
            return o;
        }

        private static object Create(XElement e, XamlContext ctx)
        {
            Type t = ResolveType(e.Name, ctx);
            if (t == null) throw new XamlParseException("Unknown element " + e.Name);
            if (t == typeof(string) || t.IsPrimitive) return XamlValues.Coerce(e.Value, t);
            if (t == typeof(DataTemplate) || t.IsSubclassOf(typeof(FrameworkTemplate)))
            {
                FrameworkTemplate tpl = (FrameworkTemplate)Activator.CreateInstance(t);
                tpl.Xaml = e.Elements().FirstOrDefault(c => !c.Name.LocalName.Contains("."));
                tpl.Component = ctx.Component;
                tpl.Assembly = ctx.Assembly;
                return tpl;
            }
            object o = Activator.CreateInstance(t);
            Apply(o, e, ctx);
            return o;
        }

        private static void Apply(object o, XElement e, XamlContext ctx)
        {
            ctx.Ancestors.Add(o);
            try
            {
                foreach (XAttribute a in e.Attributes()) ApplyAttribute(o, a, ctx);
                List<XElement> content = new List<XElement>();
                foreach (XElement child in e.Elements())
                {
                    if (child.Name.LocalName.Contains(".")) ApplyPropertyElement(o, child, ctx);
                    else content.Add(child);
                }
                if (content.Count > 0)
                {
                    string cp = ContentPropertyOf(o.GetType());
                    foreach (XElement child in content)
                    {
                        object value = Create(child, ctx);
                        string key = (string)child.Attribute(XName.Get("Key", XNs));
                        // An element without x:Key is stored under its own type. A keyless Style
                        // therefore lands under typeof(Style), not under its TargetType as in
                        // Silverlight.
                        if (o is IDictionary dict) dict[key ?? (object)value.GetType()] = value;
                        else if (cp != null) AddOrSet(o, cp, value);
                        else if (o is IList list) list.Add(value);
                        else throw new XamlParseException(o.GetType().Name + " takes no content");
                    }
                }
                else if (!e.HasElements && !string.IsNullOrWhiteSpace(e.Value))
                {
                    string cp = ContentPropertyOf(o.GetType());
                    if (cp != null) SetMember(o, cp, e.Value.Trim(), ctx);
                }
            }
            finally
            {
                ctx.Ancestors.RemoveAt(ctx.Ancestors.Count - 1);
            }
        }

        private static string ContentPropertyOf(Type t)
        {
            ContentPropertyAttribute cpa = t.GetCustomAttribute<ContentPropertyAttribute>(true);
            return cpa?.Name;
        }

        private static void AddOrSet(object o, string property, object value)
        {
            PropertyInfo p = PropertyOf(o.GetType(), property);
            object current = p.GetValue(o);
            if (current is IList list && !(value is IList) && (p.SetMethod == null || !p.PropertyType.IsInstanceOfType(value))) list.Add(value);
            else SetMember(o, property, value, null);
        }

        private static void ApplyAttribute(object o, XAttribute a, XamlContext ctx)
        {
            if (a.IsNamespaceDeclaration) return;
            string ns = a.Name.NamespaceName, local = a.Name.LocalName;
            if (ns == XNs)
            {
                if (local == "Name") Register(o, a.Value, ctx);
                return;
            }
            if (local.Contains("."))
            {
                string owner = local.Substring(0, local.IndexOf('.'));
                string prop = local.Substring(local.IndexOf('.') + 1);
                Type ot = ResolveType(XName.Get(owner, ns.Length == 0 ? a.Parent.GetDefaultNamespace().NamespaceName : ns), ctx);
                if (ot == null) return;
                if (ot.IsInstanceOfType(o)) SetMember(o, prop, a.Value, ctx);
                else SetAttached(ot, prop, o, a.Value, ctx);
                return;
            }
            // Attributes in other namespaces, design-time ones included, are dropped without the
            // mc:Ignorable check that Silverlight's parser makes.
            if (ns.Length > 0) return;
            if (local == "Name") { Register(o, a.Value, ctx); return; }
            EventInfo ev = o.GetType().GetEvent(local);
            if (ev != null) { HookEvent(o, ev, a.Value, ctx.Component); return; }
            if (FindMember(o.GetType(), local) == null && DependencyProperty.Find(o.GetType(), local) == null)
            {
                if (ctx.Component != null && FindHandler(ctx.Component.GetType(), a.Value) != null)
                    throw new XamlParseException("The stand-in " + o.GetType().Name + " lacks the event " + local);
                return;
            }
            SetMember(o, local, a.Value, ctx);
        }

        private static void Register(object o, string name, XamlContext ctx)
        {
            ctx.NameScope[name] = o;
            if (o is FrameworkElement fe) fe.Name = name;
        }

        private static MethodInfo FindHandler(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 2);
                if (m != null) return m;
            }
            return null;
        }

        internal static void HookEvent(object o, EventInfo ev, string handler, object component)
        {
            MethodInfo m = component == null ? null : FindHandler(component.GetType(), handler);
            if (m == null) throw new XamlParseException("Handler " + handler + " for " + ev.Name + " not found");
            ev.AddEventHandler(o, m.IsStatic ? Delegate.CreateDelegate(ev.EventHandlerType, m) : Delegate.CreateDelegate(ev.EventHandlerType, component, m));
        }

        private static void SetAttached(Type owner, string prop, object target, string value, XamlContext ctx)
        {
            MethodInfo set = owner.GetMethod("Set" + prop, BindingFlags.Public | BindingFlags.Static);
            if (set == null) return;
            object v = value;
            if (value.StartsWith("{") && !value.StartsWith("{}"))
            {
                MarkupExtension me = MarkupExtension.Parse(value);
                // A Binding or any extension other than StaticResource leaves the attached
                // property unset, while Silverlight binds attached properties too.
                if (me.Name != "StaticResource") return;
                v = LookupResource(me.Positional, ctx);
                if (v == null) return;
            }
            set.Invoke(null, new[] { target, XamlValues.Coerce(v, set.GetParameters()[1].ParameterType) });
        }

        private static void ApplyPropertyElement(object o, XElement e, XamlContext ctx)
        {
            string local = e.Name.LocalName;
            string owner = local.Substring(0, local.IndexOf('.'));
            string prop = local.Substring(local.IndexOf('.') + 1);
            Type ot = ResolveType(XName.Get(owner, e.Name.NamespaceName), ctx);
            List<XElement> children = e.Elements().ToList();
            if (ot != null && !ot.IsInstanceOfType(o))
            {
                MethodInfo set = ot.GetMethod("Set" + prop, BindingFlags.Public | BindingFlags.Static);
                if (set != null && children.Count == 1) set.Invoke(null, new[] { o, Create(children[0], ctx) });
                return;
            }
            PropertyInfo p = FindMember(o.GetType(), prop) as PropertyInfo;
            // A property element that names no property is dropped silently, where Silverlight's
            // parser throws.
            if (p == null) return;
            object current = p.GetValue(o);
            if (children.Count == 0)
            {
                if (!string.IsNullOrWhiteSpace(e.Value)) SetMember(o, prop, e.Value.Trim(), ctx);
                return;
            }
            if (current == null && p.CanWrite && children.Count > 1 && !p.PropertyType.IsAbstract && (typeof(IList).IsAssignableFrom(p.PropertyType) || typeof(IDictionary).IsAssignableFrom(p.PropertyType)))
            {
                current = Activator.CreateInstance(p.PropertyType);
                p.SetValue(o, current);
            }
            if (current is IDictionary dict && !(children.Count == 1 && p.PropertyType.IsAssignableFrom(ResolveType(children[0].Name, ctx) ?? typeof(void))))
            {
                ctx.Ancestors.Add(o);
                try
                {
                    foreach (XElement c in children)
                    {
                        object v = Create(c, ctx);
                        string key = (string)c.Attribute(XName.Get("Key", XNs));
                        // Keyless entries are keyed by their own type here too, not by a Style's
                        // TargetType.
                        dict[key ?? (object)v.GetType()] = v;
                    }
                }
                finally { ctx.Ancestors.RemoveAt(ctx.Ancestors.Count - 1); }
                return;
            }
            ctx.Ancestors.Add(o);
            try
            {
                if (current is IList list && !(children.Count == 1 && p.CanWrite && p.PropertyType.IsAssignableFrom(ResolveType(children[0].Name, ctx) ?? typeof(void))))
                {
                    foreach (XElement c in children) list.Add(Create(c, ctx));
                    return;
                }
                SetMember(o, prop, Create(children[0], ctx), ctx);
            }
            finally { ctx.Ancestors.RemoveAt(ctx.Ancestors.Count - 1); }
        }

        /// <summary>The public instance property <paramref name="name"/>, the most derived one where a type hides its base's (LongListSelector.ItemsSource).</summary>
        private static PropertyInfo PropertyOf(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null) return p;
            }
            return null;
        }

        private static MemberInfo FindMember(Type t, string name)
        {
            return (MemberInfo)PropertyOf(t, name)
                ?? t.GetField(name, BindingFlags.Public | BindingFlags.Instance);
        }

        private static object LookupResource(string key, XamlContext ctx)
        {
            if (ctx != null)
                for (int i = ctx.Ancestors.Count - 1; i >= 0; i--)
                {
                    if (ctx.Ancestors[i] is FrameworkElement fe)
                    {
                        object r = fe.FindResource(key);
                        if (r != null) return r;
                    }
                    if (ctx.Ancestors[i] is Application app && app.Resources.TryGetValue(key, out object ar)) return ar;
                    if (ctx.Ancestors[i] is ResourceDictionary rd && rd.TryGetValue(key, out object dr)) return dr;
                }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object v)) return v;
            return null;
        }

        /// <summary>Sets property <paramref name="name"/> of <paramref name="o"/> from XAML text, a markup extension or a value.</summary>
        internal static void SetMember(object o, string name, object value, XamlContext ctx)
        {
            if (value is string s && s.StartsWith("{") && !s.StartsWith("{}"))
            {
                MarkupExtension me = MarkupExtension.Parse(s);
                switch (me.Name)
                {
                    case "Binding":
                        ApplyBinding(o, name, MakeBinding(me, ctx));
                        return;
                    case "StaticResource":
                        object r = LookupResource(me.Positional, ctx);
                        // A resource that is not found leaves the property unset, whereas
                        // Silverlight's parser throws XamlParseException.
                        if (r != null) SetMember(o, name, r, ctx);
                        return;
                    case "x:Null":
                        value = null;
                        break;
                    // Any other extension, such as TemplateBinding, leaves the property unset
                    // instead of being applied as in Silverlight.
                    default:
                        return;
                }
            }
            else if (value is string e && e.StartsWith("{}")) value = e.Substring(2);
            DependencyProperty dp = o is DependencyObject ? DependencyProperty.Find(o.GetType(), name) : null;
            PropertyInfo p = PropertyOf(o.GetType(), name);
            if (p != null && p.CanWrite) { p.SetValue(o, XamlValues.Coerce(value, p.PropertyType)); return; }
            if (dp != null) { ((DependencyObject)o).SetValue(dp, XamlValues.Coerce(value, dp.PropertyType)); return; }
            FieldInfo f = o.GetType().GetField(name);
            if (f != null) f.SetValue(o, XamlValues.Coerce(value, f.FieldType));
        }

        private static Binding MakeBinding(MarkupExtension me, XamlContext ctx)
        {
            Binding b = new Binding();
            if (me.Positional != null) b.Path = new PropertyPath(me.Positional);
            foreach (KeyValuePair<string, string> kv in me.Named)
            {
                object v = kv.Value;
                if (kv.Value.StartsWith("{"))
                {
                    MarkupExtension inner = MarkupExtension.Parse(kv.Value);
                    v = inner.Name == "StaticResource" ? LookupResource(inner.Positional, ctx) : null;
                }
                // Only these keys are read. Keys that Silverlight also accepts, such as
                // RelativeSource or ValidatesOnExceptions, are dropped, and a nested extension
                // other than StaticResource gives null.
                switch (kv.Key)
                {
                    case "Path": b.Path = new PropertyPath((string)v); break;
                    case "Mode": b.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), (string)v, true); break;
                    case "Source": b.Source = v; break;
                    case "ElementName": b.ElementName = (string)v; break;
                    case "Converter": b.Converter = (IValueConverter)v; break;
                    case "ConverterParameter": b.ConverterParameter = v; break;
                    case "StringFormat": b.StringFormat = (string)v; break;
                    case "FallbackValue": b.FallbackValue = v; break;
                    case "TargetNullValue": b.TargetNullValue = v; break;
                    case "UpdateSourceTrigger": b.UpdateSourceTrigger = (UpdateSourceTrigger)Enum.Parse(typeof(UpdateSourceTrigger), (string)v, true); break;
                }
            }
            return b;
        }

        private static void ApplyBinding(object o, string name, Binding b)
        {
            if (!(o is DependencyObject d)) return;
            DependencyProperty dp = DependencyProperty.Find(o.GetType(), name);
            // Plain CLR properties take bindings here as well, on elements through SetClrBinding
            // and on other objects through a BindingExpression, whereas Silverlight binds only
            // dependency properties.
            if (d is FrameworkElement fe)
            {
                if (dp != null) fe.SetBinding(dp, b);
                else
                {
                    PropertyInfo p = PropertyOf(o.GetType(), name);
                    if (p != null && p.CanWrite) fe.SetClrBinding(p, b);
                }
                return;
            }
            PropertyInfo clr = dp == null ? PropertyOf(o.GetType(), name) : null;
            if (dp == null && (clr == null || !clr.CanWrite)) return;
            BindingExpression be = new BindingExpression(d, dp, clr, b);
            if (dp != null) d.Bindings[dp] = be;
            be.Refresh();
        }

        internal static Type ResolveDefaultType(string name)
        {
            return ResolveType(XName.Get(name, PresentationNs), null);
        }

        private static Type ResolveType(XName name, XamlContext ctx)
        {
            string ns = name.NamespaceName, local = name.LocalName;
            string cacheKey = (ctx?.Assembly?.FullName ?? "") + "|" + ns + "|" + local;
            lock (typeCache) if (typeCache.TryGetValue(cacheKey, out Type cached)) return cached;
            Type found = null;
            if (ns == XNs)
            {
                switch (local)
                {
                    case "String": found = typeof(string); break;
                    case "Double": found = typeof(double); break;
                    case "Int32": found = typeof(int); break;
                    case "Boolean": found = typeof(bool); break;
                }
            }
            else
            {
                IEnumerable<string> candidates;
                // The assembly= part of a clr-namespace is dropped. The type is sought in the
                // component's assembly, then this one, then the loaded assemblies in reverse
                // order, where Silverlight looks only in the named assembly.
                if (ns == PresentationNs || ns.Length == 0) candidates = DefaultNamespaces;
                else if (ns.StartsWith("clr-namespace:")) candidates = new[] { ns.Substring(14).Split(';')[0] };
                else if (ns.StartsWith("using:")) candidates = new[] { ns.Substring(6) };
                else candidates = new string[0];
                List<Assembly> assemblies = new List<Assembly>();
                if (ctx?.Assembly != null) assemblies.Add(ctx.Assembly);
                assemblies.Add(typeof(XamlLoader).Assembly);
                assemblies.AddRange(Enumerable.Reverse(AppDomain.CurrentDomain.GetAssemblies()));
                foreach (string c in candidates)
                {
                    foreach (Assembly a in assemblies)
                    {
                        found = a.GetType(c + "." + local);
                        if (found != null) break;
                    }
                    if (found != null) break;
                }
            }
            lock (typeCache) typeCache[cacheKey] = found;
            return found;
        }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
    }

    /// <summary>A parsed "{Name positional, Key=Value}" markup extension.</summary>
    internal class MarkupExtension
    {
        public string Name;
        public string Positional;
        public List<KeyValuePair<string, string>> Named = new List<KeyValuePair<string, string>>();

        public static MarkupExtension Parse(string text)
        {
            string body = text.Trim();
            body = body.Substring(1, body.LastIndexOf('}') - 1).Trim();
            MarkupExtension me = new MarkupExtension();
            int sp = 0;
            while (sp < body.Length && !char.IsWhiteSpace(body[sp]) && body[sp] != ',') sp++;
            me.Name = body.Substring(0, sp);
            foreach (string part in SplitTopLevel(body.Substring(sp)))
            {
                string item = part.Trim();
                if (item.Length == 0) continue;
                int eq = TopLevelIndexOf(item, '=');
                if (eq < 0) me.Positional = Unquote(item);
                else me.Named.Add(new KeyValuePair<string, string>(item.Substring(0, eq).Trim(), Unquote(item.Substring(eq + 1).Trim())));
            }
            return me;
        }

        private static string Unquote(string s)
        {
            return s.Length >= 2 && s[0] == '\'' && s[s.Length - 1] == '\'' ? s.Substring(1, s.Length - 2) : s;
        }

        private static int TopLevelIndexOf(string s, char ch)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\'') quoted = !quoted;
                else if (quoted) continue;
                else if (s[i] == '{') depth++;
                else if (s[i] == '}') depth--;
                else if (s[i] == ch && depth == 0) return i;
            }
            return -1;
        }

        private static IEnumerable<string> SplitTopLevel(string s)
        {
            for (int comma = TopLevelIndexOf(s, ','); comma >= 0; comma = TopLevelIndexOf(s, ','))
            {
                yield return s.Substring(0, comma);
                s = s.Substring(comma + 1);
            }
            yield return s;
        }
    }
}
