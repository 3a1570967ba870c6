namespace NFCAppLauncher
{
    /// <summary>
    /// Names are written to tags through GetActionType, so renaming a member changes what existing
    /// tags decode to.
    /// </summary>
    public enum ActionType
    {
        Invalid,
        LaunchApp, // Launch any application via GUID
        LaunchSelf, // Launch NFC Launchit
        LaunchUri, // Launch a URI
        LaunchWebSite, // Launch a website
        CallNumber, // Call Number
        SendSms, // Send SMS Text
        GetDirections, // Get Directions from your location to a location
        TaskUri, // A task launch task that takes a URI as its data.
        TaskSearch, // Launch Search
        TaskBingMaps, // Launch Bing Maps
        TaskMarketPlace // Launch Windows Phone Marketplace
    }
}
