// Stand-in of the WPFMediaKit video control (DirectShow, Windows only): it takes the video and the
// play commands, and plays nothing.
using System;
using System.Windows;

namespace WPFMediaKit.DirectShow.Controls
{
    public class MediaUriElement : FrameworkElement
    {
        Uri _source;

        public event RoutedEventHandler MediaOpened;

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// Length and position, in 100-nanosecond ticks.
        /// </summary>
        public long MediaDuration { get; private set; }
        public long MediaPosition { get; set; }

        /// <summary>
        /// The video; it opens at once, with no length known.
        /// </summary>
        public Uri Source
        {
            get => _source;
            set
            {
                _source = value;
                MediaOpened?.Invoke(this, new RoutedEventArgs());
            }
        }

        public void Play()
        {
            IsPlaying = true;
        }

        public void Stop()
        {
            IsPlaying = false;
        }
    }
}
