// Stand-in of Silverlight's templates: a DataTemplate keeps its XAML and builds it for each item.
using System;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    public class FrameworkTemplate : DependencyObject
    {
        internal XElement Xaml;
        internal object Component;
        internal Assembly Assembly;
    }

    public class DataTemplate : FrameworkTemplate
    {
        public DependencyObject LoadContent()
        {
            return Xaml == null ? null : (DependencyObject)System.Windows.Xaml.XamlLoader.LoadTemplate(Xaml, Component, Assembly);
        }
    }
}
