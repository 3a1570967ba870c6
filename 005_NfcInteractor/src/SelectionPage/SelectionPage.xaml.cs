/*
 * Shows a list of one of three item kinds, picked by the "SelectionType" query string, and hands
 * the chosen item back to the previous page. On navigation the title is set and a background
 * thread builds an NfcAddRecordModel<T> by reflection, since T is only known at runtime. The model
 * is then set as DataContext and its ItemSelectedEvent is wired to this page on the UI thread. A
 * list selection is pushed into the model's SelectedAddRecordItem, which raises that event. The
 * handler writes the item into NfcAppLogic.ParameterPassCache and navigates back.
 */
using Microsoft.Phone.Controls;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using Telerik.Windows.Controls;
using Windows.Networking.Proximity;
// ReSharper disable ExplicitCallerInfoArgument

namespace NfcInteractor.SelectionPage
{
  public partial class SelectionPage : PhoneApplicationPage, IDisposable
  {
    /// <summary>
    /// Typed as object because the closed generic type is chosen at runtime; it is only reached
    /// through reflection with _specificModelType.
    /// </summary>
    private object _nfcAddRecordModel;
    private Type _specificModelType;
    private String _selectionType;

    public SelectionPage()
    {
      InitializeComponent();
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
      base.OnNavigatedTo(e);

      SystemTrayHandler.SetBusy(true, this);

      // Without a SelectionType the method returns early, leaving the busy indicator on and no
      // model built.
      if (!NavigationContext.QueryString.TryGetValue("SelectionType", out _selectionType))
      {
        return;
      }

      // Throws for an unknown type before the background thread starts, so Initialize's default
      // case is reached only if the two switches disagree.
      SetPageTitle(_selectionType);

      // initialize last because this a long lasting process
      new Thread(Initialize).Start();

      PageSettings.SwitchPageOrientation(((PhoneApplicationFrame)Application.Current.RootVisual).Orientation);
      PageSettings.ApplyBackgroundImage(Orientation);
    }

    private void Initialize()
    {
      Type genericModelType = typeof(NfcAddRecordModel<>);
      switch (_selectionType)
      {
        case "NfcMessageTypes":
          _specificModelType = genericModelType.MakeGenericType(typeof(NfcMessageTypes));
          break;
        case "NfcRecordContents":
          _specificModelType = genericModelType.MakeGenericType(typeof(NfcRecordContents));
          break;
        case "PeerInformation":
          _specificModelType = genericModelType.MakeGenericType(typeof(PeerInformation));
          break;
        default:
          throw new Exception("Unknown requested contents: " + _selectionType);
      }

      // Created with the default constructor, so AddRecordItems stays null unless a case below
      // assigns it.
      _nfcAddRecordModel = Activator.CreateInstance(_specificModelType);
      PropertyInfo nfcRecordModelItemProperty = _specificModelType.GetProperty("AddRecordItems");

      switch (_selectionType)
      {
        case "NfcMessageTypes":
          nfcRecordModelItemProperty.SetValue(_nfcAddRecordModel, NfcDefinitions.NfcMessageTypeTexts);
          break;
        case "NfcRecordContents":
          // If the cache holds no items, AddRecordItems stays null and the list shows nothing.
          if (NfcInteractor.Nfc.NfcAppLogic.ParameterPassCache.PossibleChildItemsForRecord != null)
          {
            nfcRecordModelItemProperty.SetValue(_nfcAddRecordModel, NfcInteractor.Nfc.NfcAppLogic.ParameterPassCache.PossibleChildItemsForRecord);
          }
          break;
        case "PeerInformation":
          if (NfcInteractor.Nfc.NfcAppLogic.ParameterPassCache.KnownBluetoothDevices != null)
          {
            nfcRecordModelItemProperty.SetValue(_nfcAddRecordModel, NfcInteractor.Nfc.NfcAppLogic.ParameterPassCache.KnownBluetoothDevices);
          }
          break;
      }

      // DataContext and control properties may only be touched on the UI thread, so the rest of
      // the setup is marshalled there.
      Deployment.Current.Dispatcher.BeginInvoke(() =>
      {
        DataContext = _nfcAddRecordModel;

        EventInfo nfcAddRecordModelItemSelectionEvent = _specificModelType.GetEvent("ItemSelectedEvent");
        MethodInfo nfcAddRecordModelOnItemSelectedEventMethod = GetType().GetMethod("NfcAddRecordModelOnItemSelectedEvent");
        
        // GetMethod finds the handler by name among public members, so it must stay public; its
        // (object, EventArgs) signature binds to EventHandler<NfcSelectedItem> because the
        // argument type is a subclass of EventArgs.
        Delegate d = Delegate.CreateDelegate(nfcAddRecordModelItemSelectionEvent.EventHandlerType, this, nfcAddRecordModelOnItemSelectedEventMethod);

        nfcAddRecordModelItemSelectionEvent.AddEventHandler(_nfcAddRecordModel, d);

        // Clears any selection; the resulting SelectionChanged call carries a null value and is
        // ignored by the guard there.
        AddRecordListBox.SelectedValue = null;
        SystemTrayHandler.SetBusy(false, this);
      });
    }

    private void SetPageTitle(string selectionType)
    {
      switch (selectionType)
      {
        case "NfcMessageTypes":
          SelectionPageTitle.Text = AppResources.PageTitleAddRecord;
          break;
        case "NfcRecordContents":
          SelectionPageTitle.Text = AppResources.PageTitleAddDetail;
          break;
        case "PeerInformation":
          SelectionPageTitle.Text = AppResources.PageTitleChooseBluetoothDevice;
          break;
        default:
          throw new Exception("Unknown requested contents: " + selectionType);
      }
    }

    /// <summary>
    /// T is unknown here, so SelectedType is read by reflection. The matching pair of cache fields
    /// is set: the value and a flag marking it as new. If the page cannot go back, the selection is
    /// dropped.
    /// </summary>
    public void NfcAddRecordModelOnItemSelectedEvent(object sender, EventArgs selectedItem)
    {
      if (NavigationService.CanGoBack)
      {
        object typeObj = selectedItem.GetType().GetProperty("SelectedType").GetValue(selectedItem);
        if (typeObj is NfcMessageTypes)
        {
          NfcAppLogic.ParameterPassCache.AddMessageTypeToModel = (NfcMessageTypes)typeObj;
          NfcAppLogic.ParameterPassCache.AddMessageToModel = true;
        }
        else if (typeObj is NfcRecordContents)
        {
          NfcAppLogic.ParameterPassCache.AddChildItemTypeToRecord = (NfcRecordContents)typeObj;
          NfcAppLogic.ParameterPassCache.AddChildItemToRecord = true;
        }
        else if (typeObj is PeerInformation)
        {
          NfcAppLogic.ParameterPassCache.SelectedBluetoothDevice = (PeerInformation)typeObj;
          NfcAppLogic.ParameterPassCache.AddSelectedBluetoothDevice = true;
        }

        NavigationService.GoBack();
      }
    }

    public void Dispose()
    {
    }

    private void AddRecordListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // _specificModelType is null until Initialize runs, so a selection made before then is
      // ignored.
      if (AddRecordListBox != null && AddRecordListBox.SelectedValue != null && _specificModelType != null)
      {
        PropertyInfo selectedAddRecordItemProp = _specificModelType.GetProperty("SelectedAddRecordItem");
        if (selectedAddRecordItemProp != null && _nfcAddRecordModel != null)
        {
          // The model's setter raises ItemSelectedEvent, which ends in
          // NfcAddRecordModelOnItemSelectedEvent and GoBack.
          selectedAddRecordItemProp.SetValue(_nfcAddRecordModel, AddRecordListBox.SelectedValue);
        }
      }
    }

    private void HelpButton_Click(object sender, RoutedEventArgs e)
    {
      RadImageButton button = sender as RadImageButton;
      if (button == null)
      {
        return;
      }

      object dataContext = button.DataContext;
      // Only message type items open help; the enum key is sent as its integer value, so a key
      // with value 3 gives "?MessageType=3".
      if (dataContext is KeyValuePair<NfcMessageTypes, ImageTextItem>)
      {
        KeyValuePair<NfcMessageTypes, ImageTextItem> keyValueContext = (KeyValuePair<NfcMessageTypes, ImageTextItem>)dataContext;
        
        NavigationService.Navigate(new Uri("/Pages/HelpPage.xaml?MessageType=" + ((Int32)keyValueContext.Key), UriKind.Relative));
      }
    }

    protected override void OnOrientationChanged(OrientationChangedEventArgs e)
    {
      base.OnOrientationChanged(e);
      PageSettings.SwitchPageOrientation(e.Orientation);
    }
  }
}
