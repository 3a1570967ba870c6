using Microsoft.Phone.Tasks;
using NdefLibrary.Ndef;
using NfcInteractor.Composer;
using NfcInteractor.Resources;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Phone.Storage.SharedAccess;
using Windows.Storage.Streams;
using Windows.Storage;

namespace NfcInteractor.Nfc
{
  /// <summary>
  /// Helpers for moving an NDEF message out of the app by email and into the app from a file shared
  /// by another app.
  /// </summary>
  public static class ShareNdefMessage
  {
    /// <summary>
    /// Share the currently displayed message via email
    /// </summary>
    /// <param name="msg">Message to share</param>
    /// <param name="appLogic">NfcAppLogic instance to use</param>
    public static async Task ShareMessageViaEmail(NdefMessage msg, NfcAppLogic appLogic)
    {
      EmailComposeTask emailComposeTask = new EmailComposeTask()
      {
        Subject = AppResources.ShareEmailSubject
      };
      var parser = new NdefParser();
      var result = await parser.ParseNdefMessage(msg, logAnalytics:false);
      var ndefAsHumanString = result;
      // Hex form of the raw bytes; the second argument set to true below yields the text form
      // instead.
      var ndefHex = appLogic.ConvertToRawByteString(msg,
          false,
          false
            );
      var ndefText = appLogic.ConvertToRawByteString(msg,
          true,
          false
            );

      // The body format string takes three placeholders in this order: readable parse result, text
      // form, hex form.
      emailComposeTask.Body = string.Format(AppResources.ShareEmailBodyText, ndefAsHumanString, ndefText, ndefHex);

      emailComposeTask.Show();
    }

    public static async Task<NdefMessage> ReadNdefFromFile(String fileId)
    {
      byte[] buffer = null;

      StorageFile sharedStorageAccessFile = null;
      NdefMessage reVal;

      // The shared file is copied into local storage under a fixed name, replacing any earlier
      // copy, because it can only be read through a local StorageFile.
      sharedStorageAccessFile = await SharedStorageAccessManager.CopySharedFileAsync(
        ApplicationData.Current.LocalFolder, "userNfcFile.ndef", NameCollisionOption.ReplaceExisting, fileId
      );
      using (IRandomAccessStreamWithContentType inStream = await sharedStorageAccessFile.OpenReadAsync())
      {
        using (DataReader dr = new DataReader(inStream))
        {
          // The whole file is read into memory at once; the cast assumes the file is smaller than
          // 2 GB.
          buffer = new byte[(int)inStream.Size];
          await dr.LoadAsync((uint)inStream.Size);
          dr.ReadBytes(buffer);

          reVal = CreateNdefFromData(buffer);
          buffer = null;
        }
      }
      // The local copy is deleted only after the message has been built, so a parse failure leaves
      // the copy in place.
      await sharedStorageAccessFile.DeleteAsync();

      return reVal;
    }

    /// <summary>
    /// Try to interpret the raw data as an encoded hex string and convert it into an NdefMessage. If an exception occurs,
    /// convert the raw data directly into the NdefMessage.
    /// </summary>
    /// <param name="rawMsg">The raw data (either real bytes or contaminated byte array containing an encoded byte array)</param>
    /// <returns>The message created from the data</returns>
    private static NdefMessage CreateNdefFromData(byte[] rawMsg)
    {
      try
      {
        // Files may hold the message as UTF-8 hex text; this path is tried first, and any
        // exception falls back to reading the bytes as a binary NDEF message.
        return NdefMessage.FromByteArray(NfcRecordModelToNdef.HexStringToByteArray(Encoding.UTF8.GetString(rawMsg, 0, rawMsg.Length)));
      }
      catch (Exception)
      {
        // may fail if rawMsg is already the decoded bytearray. Fail then and sorry...
        return NdefMessage.FromByteArray(rawMsg);
      }
    }
  }
}
