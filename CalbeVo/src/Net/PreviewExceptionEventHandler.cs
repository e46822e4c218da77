/*
 * Event handler signature taking a sender and PreviewExceptionEventArgs.
 */
namespace CalbeVo.Net
{
    public delegate void PreviewExceptionEventHandler(object sender, PreviewExceptionEventArgs e);
}
