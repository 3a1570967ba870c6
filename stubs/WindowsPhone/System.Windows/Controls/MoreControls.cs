// Stand-in of more of Silverlight's System.Windows.Controls (image, scroll viewer, hyperlink button) and of an image brush, for the phone apps.
using System;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register<Image>("Source", typeof(ImageSource));

        public ImageSource Source { get { return (ImageSource)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
        public Stretch Stretch { get; set; }
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }
    }
}

namespace System.Windows.Media
{
    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
        public double Opacity { get; set; } = 1.0;
    }
}
