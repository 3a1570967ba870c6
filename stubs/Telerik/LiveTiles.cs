// Stand-in of Telerik's live tile helper: pinning a flip tile to Start prints it as a `tile` line with its link and images.
using System;
using PhoneStandIn;

namespace Telerik.Windows.Controls
{
    public class RadFlipTileData
    {
        public Uri BackgroundImage { get; set; }
        public Uri SmallBackgroundImage { get; set; }
        public Uri WideBackgroundImage { get; set; }
        public string WideBackContent { get; set; }
    }

    public static class LiveTileHelper
    {
        public static void CreateOrUpdateTile(RadFlipTileData data, Uri navigationUri, bool supportsWideTile)
        {
            Handset.Print("tile", navigationUri + " image=" + data.BackgroundImage
                + (data.SmallBackgroundImage != null ? " small=" + data.SmallBackgroundImage : "")
                + (supportsWideTile && data.WideBackgroundImage != null ? " wide=" + data.WideBackgroundImage : ""));
        }
    }
}
