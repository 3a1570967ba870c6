// Stand-in of the phone ending a deactivated app and bringing it back: the app starts anew, is handed the state it saved and is activated on the page it showed.
using System;
using System.Collections.Generic;
using Microsoft.Phone.Shell;

namespace PhoneStandIn
{
    public static partial class Driver
    {
        /// <summary>The user comes back to an app the phone had ended: a new instance gets <paramref name="state"/> and the Activated event, then shows <paramref name="page"/>; its files and saved settings stay.</summary>
        public static void Reactivate(Type appType, Uri page, IDictionary<string, object> state)
        {
            Start(appType, page, () =>
            {
                foreach (KeyValuePair<string, object> pair in state) PhoneApplicationService.Current.State[pair.Key] = pair.Value;
                PhoneApplicationService.Current.RaiseActivated(false);
                Handset.Print("app", "activated");
            });
        }
    }
}
