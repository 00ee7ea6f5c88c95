/*
 * Four states; btecStateUnknown, as value zero, is the default.
 */
namespace Telveren.Gui.Controls
{
    public enum BtecState
    {
        btecStateUnknown,
        btecStateChanged,
        btecStateDownloaded,
        btecStateUploaded
    }
}
