using Microsoft.Phone.Controls;

namespace NfcInteractor.Controls
{
    /// <summary>
    /// The composer's picker for select fields, single or multiple choice.
    /// </summary>
    public class MultiListPicker : ListPicker
    {
    }
}
