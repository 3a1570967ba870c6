// Stand-in of the phone's Store tasks (Microsoft.Phone.Tasks): showing a task prints it.
namespace Microsoft.Phone.Tasks
{
    public sealed class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; } = MarketplaceContentType.Applications;
        public string ContentIdentifier { get; set; }
        public void Show() { TaskPrinter.Show(this); }
    }

    public sealed class MarketplaceSearchTask
    {
        public MarketplaceContentType ContentType { get; set; }
        public string SearchTerms { get; set; }
        public void Show() { TaskPrinter.Show(this); }
    }
}
