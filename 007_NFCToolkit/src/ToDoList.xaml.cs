using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace NFCToolkit
{
    /// <summary>
    /// The to-do list a tag hands over: its launch arguments after "NFCT:TL:", one item per comma.
    /// </summary>
    public partial class ToDoList : PhoneApplicationPage
    {
        public ToDoList()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            ToDoListBox.ItemsSource = ListFromTag.Items(App.TodoListFromTag, "NFCT:TL");
        }
    }
}
