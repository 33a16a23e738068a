/*
 * View model for the crown tool overlay, adding an active flag, rotate-left and rotate-right
 * labels and images, a main image and a null image, and which of these the overlay shows. Bindable
 * properties store their value and raise PropertyChanged through the base class; the rotate labels
 * are title-cased on read.
 */
using System.Globalization;

namespace BrivoRa
{
	public class OverlayUI : BaseOverlayUI
    {
		private bool _isActive;
		private string _overlayImageName;
		private OverlayDataStates _overlayDataState;
		private string _rotateRightImageName;
		private string _rotateRightTranslation;
		private string _rotateLeftImageName;
		private string _rotateLeftTranslation;
		private string _nullImageName;

		/// <summary>
		/// These three auto-properties raise no PropertyChanged, so a change made after binding is
		/// not pushed to the view.
		/// </summary>
		public string RotateLeftText { get; set; }

		public string RotateRightText { get; set; }

		public bool UpdateOverlayOnValueChange { get; set; }

		public bool IsActive 
		{
			get { return _isActive; }
			set
			{
				_isActive = value;
				OnPropertyChanged(this, "IsActive");
			}
		}
		
		public string RotateLeftTranslation
		{
			get 
			{
				// Null or whitespace is returned unchanged, and anything else is title-cased,
				// unlike RotateLeftText, which is returned exactly as set.
				if( string.IsNullOrWhiteSpace(_rotateLeftTranslation) )
				{
					return _rotateLeftTranslation;
				}

				return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_rotateLeftTranslation);
			}
            set
            {
				_rotateLeftTranslation = value;
                OnPropertyChanged(this, "RotateLeftTranslation");
            }
		}

		public string RotateLeftImageName
        {
            get { return _rotateLeftImageName; }
            set
            {
                _rotateLeftImageName = value;
                OnPropertyChanged(this, "RotateLeftImageName");
            }
        }

		public string RotateRightTranslation
        {
            get
            {
                // Follows the same rule as the left label.
                if (string.IsNullOrWhiteSpace(_rotateRightTranslation))
                {
                    return _rotateRightTranslation;
                }

                return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_rotateRightTranslation);
            }
            set
            {
                _rotateRightTranslation = value;
                OnPropertyChanged(this, "RotateRightTranslation");
            }
        }

		public string RotateRightImageName
        {
            get { return _rotateRightImageName; }
			set
            {
				_rotateRightImageName = value;
                OnPropertyChanged(this, "RotateRightImageName");
            }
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

		public string NullImageName
        {
            get { return _nullImageName; }
            set
            {
                _nullImageName = value;
                OnPropertyChanged(this, "NullImageName");
            }
        }

		/// <summary>
		/// A new instance starts at ICON, the enum's zero value.
		/// </summary>
		public OverlayDataStates OverlayDataState
        {
			get { return _overlayDataState; }
            set
            {
				_overlayDataState = value;
                OnPropertyChanged(this, "OverlayDataState");
            }
        }
	}
}
