/*
 * Holds one store search result: its ids, display text and the icon URL built from ImageId.
 */
namespace NfcInteractor.Store
{
    public class StoreApp
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Publisher { get; set; }
        public string ImageId { get; set; }
        public string ImageUrl { get; set; }
    }
}
