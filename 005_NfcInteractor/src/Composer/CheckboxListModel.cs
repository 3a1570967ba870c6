namespace NfcInteractor.Composer
{
    /// <summary>
    /// One check box of a check box list: its caption, whether it is ticked, and the value it stands for.
    /// </summary>
    public class CheckboxListModel
    {
        public string Description { get; set; }

        public bool IsChecked { get; set; }

        public object DataValue { get; set; }
    }
}
