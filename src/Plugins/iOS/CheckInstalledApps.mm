// The native side of CheckInstalledApps.isFBInstalled ([DllImport("__Internal")]): the engine links
// this plug-in into the iPhone app. It is not built on these machines.
#import <UIKit/UIKit.h>

extern "C"
{
    /// 1 when the device can open the Facebook app's fb:// address, else 0.
    int isFBInstalled()
    {
        NSURL *url = [NSURL URLWithString:@"fb://"];
        return [[UIApplication sharedApplication] canOpenURL:url] ? 1 : 0;
    }
}
