/*
 * Tests for compositions leaving and entering the composer: saved to and loaded from storage,
 * pinned as a tile that publishes on launch, opened from shared NDEF files or a compose link. A
 * last test checks the rating reminder after ten tag operations. ComposerTests.Compose starts each
 * composition; type 18 gives the text record whose bytes the pushes are compared to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PhoneHost;
using Xunit;

namespace NfcInteractor.Tests
{
    public class ComposerLaunchTests
    {
        [Fact]
        public void CompositionIsSavedListedLoadedBackAndDeleted()
        {
            PhoneEngine phone = ComposerTests.Compose(18);
            // The first save opens the save page; the second, after a title is typed, stores the
            // message.
            Assert.Contains("page /FileHandling/SaveTagPage.xaml", phone.Run("appbar save"));
            phone.Run("type SaveTagTitle My text");
            Assert.Contains("messagebox Saved: The tag was saved. -> OK", phone.Run("appbar save"));
            // Removing the record empties the composer, so a size of 21 after loading shows the
            // saved text record came back.
            phone.Run("appbar remove");
            phone.Run("appbar load");
            Assert.StartsWith("  FileSelector[0] \"My text | ", phone.Run("show").Last());
            Assert.Contains("page /MainPage.xaml", phone.Run("pick FileSelector 0"));
            Assert.Equal(21, ComposerTests.Size(phone));
            phone.Run("appbar load");
            phone.Run("hold \"My text\"");
            phone.Run("tap \"delete\"");
            // Deleting the only saved tag leaves the load page showing its no-saved-tags message.
            Assert.Contains("  BusyText TextBlock \"Error: no saved tags.\"", phone.Run("show"));
        }

        [Fact]
        public void PinnedTileOpensTheAppThatSendsItsCompositionToAPhone()
        {
            PhoneEngine phone = ComposerTests.Compose(18);
            phone.Run("appbar pin");
            phone.Run("type LiveTileTitle My tile");
            phone.Run("tap LiveTileModeDevice");
            // The pinned line is split on spaces; its third field is the tile's launch link, which
            // carries the mode and the icon number.
            string pinned = phone.Run("appbar pin").Single(l => l.StartsWith("tile pinned "));
            Assert.EndsWith("&mode=SendToDevice&icon=2 IconImage=/Assets/Tiles/NfcTile-002.png SmallIconImage=/Assets/Tiles/NfcTileSmall-002.png WideContent1=My tile WideContent2=NFC INTERACTOR Count=0 Title=My tile", pinned);
            phone.Run("restart");
            // Opening that link after a restart lands on the publish page in send mode. The tile
            // alone is then enough to push the stored composition to a nearby phone.
            Assert.Contains("page /Pages/PublishPage.xaml?publishMode=SendToDevice&iconNumber=2", phone.Run("open " + pinned.Split(' ')[2]));
            Assert.Contains("pushed NDEF D101115402656E4E464320696E7465726163746F72", phone.Run("peer"));
        }

        [Fact]
        public void NdefFileSharedByAnotherAppFillsTheComposerAsHexTextOrBytes()
        {
            // Files in the folder the host was started in, as another app shares them; the app runs in its own.
            string hex = "shared-hex.ndef", binary = "shared-bytes.ndef";
            // One file holds the Uri tag as hex text and the other holds raw bytes. The composer
            // shows a 19-byte Uri record for the first and a 21-byte text record for the second.
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, hex), InfoLogTests.UriTag);
            File.WriteAllBytes(Path.Combine(AppContext.BaseDirectory, binary), Convert.FromHexString("D101115402656E4E464320696E7465726163746F72"));
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            // The running app opens the hex file. The binary file is opened by starting a new app
            // with the file as its launch argument, which the log reports.
            phone.Run("open " + hex);
            Assert.Equal("  MainPivot[1] \"composer | size (bytes): | 19 | Uri | URI | http://nfcapp.example\"", ComposerTests.Composer(phone));
            phone = new PhoneEngine("NfcInteractor", binary);
            Assert.Contains("| Launched from file |", InfoLogTests.Log(phone));
            Assert.Equal("  MainPivot[1] \"composer | size (bytes): | 21 | Text | NFC interactor | Language | en\"", ComposerTests.Composer(phone));
        }

        [Fact]
        public void TenthReadOrWriteBringsTheRatingReminder()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            // Nine reads, each followed by untag, make nine tag operations, and waiting 3.5
            // seconds shows no reminder yet.
            for (int i = 0; i < 9; i++)
            {
                phone.Run("tag " + InfoLogTests.UriTag);
                phone.Run("untag");
            }
            Assert.DoesNotContain(phone.Run("wait 3500"), l => l.StartsWith("messagebox"));
            // The tenth is a write: a logged tag cloned to a blank one.
            phone.Run("hold NfcInfoListBox[4].InfoItem");
            phone.Run("tap \"clone to tag\"");
            // A blank tag of the default size receives the clone. This tenth operation brings the
            // reminder and the store's review task after the wait.
            phone.Run("tag -");
            List<string> reminded = phone.Run("wait 3500");
            Assert.Contains("messagebox Rate the app: Do you like the app? Please rate it in the store. -> OK", reminded);
            Assert.Contains("task MarketplaceReviewTask", reminded);
        }

        [Fact]
        public void ComposeLinkFromAnotherAppOpensTheComposer()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor", "nfcinteractor:compose");
            List<string> shown = phone.Run("show");
            // The compose link starts the app on pivot 1, the composer.
            Assert.Contains("  MainPivot Pivot selected=1 items=2", shown);
            Assert.Contains("| Launched protocol composer", InfoLogTests.Log(phone));
        }
    }
}
