using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace NfcInteractor.Tools
{
    /// <summary>
    /// Shows or hides the busy indicator in the system tray of a page; callable from any thread.
    /// </summary>
    public static class SystemTrayHandler
    {
        public static void SetBusy(bool isBusy, PhoneApplicationPage page)
        {
            if (page == null) return;
            page.Dispatcher.BeginInvoke(() =>
            {
                var indicator = SystemTray.GetProgressIndicator(page);
                if (indicator == null)
                {
                    indicator = new ProgressIndicator();
                    SystemTray.SetProgressIndicator(page, indicator);
                }
                indicator.IsIndeterminate = isBusy;
                indicator.IsVisible = isBusy;
            });
        }
    }
}
