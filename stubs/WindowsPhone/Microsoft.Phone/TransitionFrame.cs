// Stand-in of the Windows Phone Toolkit's TransitionFrame (Microsoft.Phone.Controls): a phone frame whose page changes would be animated; here it navigates as the plain frame does.
namespace Microsoft.Phone.Controls
{
    public class TransitionFrame : PhoneApplicationFrame
    {
    }
}
