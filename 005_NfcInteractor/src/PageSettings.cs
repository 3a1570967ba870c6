/*
 * Keeps orientation-dependent layout values for pages as change-notifying properties for data
 * binding, plus app-wide theme colors and an app bar styling helper. The static entry points look
 * up the shared instance stored in application resources under "PageSettings" and do nothing if it
 * is absent. Switching orientation updates the portrait and landscape-right flags and the content
 * width, notifies bindings of the derived margin properties, then swaps the root frame's
 * background brush. The margin and header-width properties are computed on read, so every state
 * change must be followed by a matching notification or bound views keep stale values.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Microsoft.Phone.Shell;
using NfcInteractor.Annotations;
using Microsoft.Phone.Controls;

namespace NfcInteractor
{
    public class PageSettings : INotifyPropertyChanged
    {
        // Page content width in portrait mode
        public static readonly double PageContentWidthPortrait = 456;

        // Page content width in landscape mode
        public static readonly double PageContentWidthLandscape = 677;

        // Page margin in portrait mode
        private static readonly Thickness PageMarginPortrait = new Thickness(0, 0, 0, 0);

        // Page margins in landscape mode
        private static readonly Thickness PageMarginLandscape = new Thickness(PageContentMargin, 0, 12, 0);
        /// <summary>
        /// Used instead of PageMarginLandscape when the page is in LandscapeRight, with no left
        /// margin and 36 on the right.
        /// </summary>
        private static readonly Thickness PageMarginLandscapeRight = new Thickness(0, 0, 36, 0);

        // Margins of the help text
        private static readonly Thickness HelpTextMarginPortrait = new Thickness(12, 140, 12, 0);
        /// <summary>
        /// PageContentMargin is a const, so using it above its declaration still yields 24 here.
        /// </summary>
        private static readonly Thickness HelpTextMarginLandscape = new Thickness(PageContentMargin, 0, PageContentMargin, 0);

        // Margin of the main content in the page
        private const double PageContentMargin = 24;

        // True if the current page orientation is portrait
        private bool _isPortrait = true;
        /// <summary>
        /// Read only while _isPortrait is false; switching to portrait leaves its last value in
        /// place.
        /// </summary>
        private bool _isLandscapeRight = false;

        // Content width of the currently displayed page
        private double _pageContentWidth = PageContentWidthPortrait;

        // Custom theme colors
        public static readonly Color CustomAccentColor = new Color //0,128,200
        {
            R = 0,
            G = 128,
            B = 200,
            A = 255
        };
        public static readonly Color CustomAppBarColor = new Color //0,101,158
        {
            R = 0,
            G = 101,
            B = 158,
            A = 255
        };
        public static readonly Color CustomBackgroundColor = new Color //0,23,35
        {
            R = 0,
            G = 23,
            B = 35,
            A = 255
        };

        private void ApplyPageOrientation(PageOrientation orientation)
        {
            if (IsOrientationPortrait(orientation))
            {
                _isPortrait = true;
                PageContentWidth = PageContentWidthPortrait;
            }
            else
            {
                _isPortrait = false;
                // Landscape and LandscapeLeft both set this to false and so share
                // PageMarginLandscape.
                _isLandscapeRight = (orientation == PageOrientation.LandscapeRight);
                PageContentWidth = PageContentWidthLandscape;
            }

            // These properties have no setters, so bindings learn of the new flags only through
            // these explicit notifications.
            OnPropertyChanged("PageMargins");
            OnPropertyChanged("HelpTextMargins");

            ApplyBackgroundImage(orientation);
        }

        public static void SwitchPageOrientation(PageOrientation orientation)
        {
            var pageSettings = Application.Current.Resources["PageSettings"] as PageSettings;
            if (pageSettings == null) return;

            pageSettings.ApplyPageOrientation(orientation);
        }

        /// <summary>
        /// Only the three landscape values return false; any other value, including None, counts as
        /// portrait.
        /// </summary>
        public static bool IsOrientationPortrait(PageOrientation orientation)
        {
            switch (orientation)
            {
                case PageOrientation.Landscape:
                case PageOrientation.LandscapeLeft:
                case PageOrientation.LandscapeRight:
                    return false;

                default:
                    return true;
            }
        }

        public double PageContentWidth
        {
            get { return _pageContentWidth; }
            set
            {
                // SetProperty raises "PageContentWidth" only when the value changes, but the
                // header notification below is raised every time.
                SetProperty(ref _pageContentWidth, value);
                OnPropertyChanged("PageContentWidthHeader");
            }
        }

        public double PageContentWidthHeader
        {
            // For example, portrait gives 456 - 24 = 432 and landscape gives 677 - 24 = 653.
            get { return _pageContentWidth - PageContentMargin; }
        }

        public Thickness PageMargins
        {
            get
            {
                if (!_isPortrait)
                {
                    // LandscapeRight gives (0, 0, 36, 0); other landscape orientations give (24,
                    // 0, 12, 0).
                    return _isLandscapeRight ? PageMarginLandscapeRight : PageMarginLandscape;
                } 
                return PageMarginPortrait;
            }
        }

        public Thickness HelpTextMargins
        {
            get { return _isPortrait ? HelpTextMarginPortrait : HelpTextMarginLandscape; }
        }

        public static void ApplyBackgroundImage(PageOrientation orientation)
        {
            var pageSettings = Application.Current.Resources["PageSettings"] as PageSettings;
            if (pageSettings == null) return;

            var app = Application.Current as App;
            if (app == null) return;

            // If the resource is missing or is not an ImageBrush, the as-cast yields null and the
            // frame background is cleared.
            app.RootFrame.Background =
                IsOrientationPortrait(orientation)
                    ? Application.Current.Resources["MainBackground"] as ImageBrush
                    : Application.Current.Resources["MainBackgroundLandscape"] as ImageBrush;
        }

		/// <summary>
		/// appBar must not be null; opacity 1 makes the bar fully opaque over the page content.
		/// </summary>
		public static void ApplyCustomStyleToAppBar(IApplicationBar appBar)
		{
			appBar.BackgroundColor = CustomAppBarColor;
			appBar.ForegroundColor = Colors.White;
			appBar.Opacity = 1;
		}

		#region INotifyPropertyChanged implementation

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Returns true only when the stored value actually changed, so callers can skip dependent
		/// work otherwise.
		/// </summary>
		protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] String propertyName = null)
		{
			if (Equals(storage, value))
			{
				return false;
			}

			storage = value;
			OnPropertyChanged(propertyName);
			return true;
		}

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// Copying the delegate first means a handler removed between the null check and the
			// call cannot cause a null invocation.
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
