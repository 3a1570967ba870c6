using System;
using System.Collections.Generic;
using System.ComponentModel;
// ReSharper disable ExplicitCallerInfoArgument

namespace NfcInteractor.SelectionPage
{
  /// <summary>
  /// This class works on abstract types (items of type Nfc.NfcMessageTypes, Nfc.NfcRecordContents or PeerInformation).
  /// It provides contents for the add record list box. As soon as an item is selected, an event
  /// is fired informing user of the selection.
  /// </summary>
  /// <typeparam name="T">Type of items to show (NfcMessageTypes, NfcRecordContents or PeerInformation)</typeparam>
  public class NfcAddRecordModel<T> : INotifyPropertyChanged
  {
    /// <summary>
    /// Keys are the selectable values; the page binds the list to this dictionary and uses Key as
    /// the selected value.
    /// </summary>
    public Dictionary<T, ImageTextItem> AddRecordItems { get; set; }

    private T _selectedAddRecordItem;

    public T SelectedAddRecordItem
    {
      get { return _selectedAddRecordItem; }
      // Every assignment raises ItemSelectedEvent, even when the same value is set again; this is
      // what the page uses to leave once a choice is made.
      set
      {
        _selectedAddRecordItem = value;
        OnItemSelectedEvent(new NfcSelectedItem() { SelectedType = _selectedAddRecordItem});
      }
    }

    public class NfcSelectedItem : EventArgs
    {
      public T SelectedType { get; set; }
    }

    public event EventHandler<NfcSelectedItem> ItemSelectedEvent;


    public void OnItemSelectedEvent(NfcSelectedItem e)
    {
      // Copied to a local first so a handler removed on another thread between the check and the
      // call cannot cause a null call.
      var handler = ItemSelectedEvent;
      if (handler != null) handler(this, e);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
      var handler = PropertyChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
