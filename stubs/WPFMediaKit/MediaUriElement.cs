// Stand-in of the WPFMediaKit video control (DirectShow, Windows only): the element the video
// pages place; it plays nothing.
using System.Windows;

namespace WPFMediaKit.DirectShow.Controls
{
    public class MediaUriElement : FrameworkElement
    {
    }
}
