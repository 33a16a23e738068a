/*
 * View model for a notification overlay: an image name, a main text title-cased on read, and an
 * extra text returned as stored, each announced through PropertyChanged.
 */
using System.Globalization;

namespace BrivoRa
{
	public  class NotificationOverlayUI : BaseOverlayUI
    {
		private string _overlayImageName;
		private string _text;
        private string _additionalText;

		public NotificationOverlayUI()
		{
			// Overrides the base default width of 160; the height keeps its default of 112.
			OptionWidth = 172;
		}

        public string OverlayImageName
        {
            get { return _overlayImageName; }
            set
            {
                _overlayImageName = value;
                OnPropertyChanged(this, "OverlayImageName");
            }
        }

        public string Text
        {
            get
            {
                // Null or whitespace is returned as is; otherwise "low battery" reads as "Low
                // Battery".
                if (string.IsNullOrWhiteSpace(_text))
                {
                    return _text;
                }
                else
                {
                    return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_text);
                }
            }
            set
            {
                _text = value;
                OnPropertyChanged(this, "Text");
            }
        }
        
        public string AdditionalText
        {
            get {
                return _additionalText;
            }
            set
            {
                _additionalText = value;
                OnPropertyChanged(this, "AdditionalText");
            }
        }
	}
}
