/*
 * A view model with no data: LoadData only sets IsDataLoaded to true.
 */
namespace nfc_Commander.ViewModels
{
    public class WritePageViewModel
    {

        public bool IsDataLoaded { get; set; }

        public void LoadData()
        {
            this.IsDataLoaded = true;

        }

       
    }
}
