/*
 * Checks the robot screen. Once the camera is ready, its flash is on. A nearing tag starts a focus
 * and turns the screen white with black text, and the tag leaving cancels the focus and restores
 * white on black.
 */
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NFCLegoRobot.Tests
{
    public class RobotScreenTests
    {
        [Fact]
        public void CameraInitializedTurnsFlashOnAndAttachesNfc()
        {
            PhoneEngine phone = new PhoneEngine("NFCLegoRobot");
            Assert.Contains("camera flash On", phone.Lines);
            // A focus line when the tag comes near shows the NFC handler is in place after
            // start-up.
            Assert.Contains("camera focus", phone.Run("tag -"));
        }

        [Fact]
        public void NearTagFocusesAndShowsBlackOnWhiteLeavingShowsWhiteOnBlack()
        {
            PhoneEngine phone = new PhoneEngine("NFCLegoRobot");
            Assert.Contains("camera focus", phone.Run("tag -"));
            var shown = phone.Run("show");
            Assert.Contains("  LayoutRoot Grid background=#FFFFFFFF", shown);
            Assert.Contains("  T1 TextBlock \"NFC ROBOT\" foreground=#FF000000", shown);
            Assert.Contains("  T2 TextBlock \"touch a tag\" foreground=#FF000000", shown);
            Assert.Contains("camera cancel focus", phone.Run("untag"));
            shown = phone.Run("show");
            Assert.Contains("  LayoutRoot Grid background=#FF000000", shown);
            Assert.Contains("  T1 TextBlock \"NFC ROBOT\" foreground=#FFFFFFFF", shown);
        }
    }
}
