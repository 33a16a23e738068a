/*
 * Holds the bindable state shared by every overlay view model: a name, a size, a translated label,
 * a value and a visual state. Each setter stores its field and then raises PropertyChanged through
 * OnPropertyChanged, which subclasses also call for their own properties. Width and height fall
 * back to fixed defaults when zero, and the label is title-cased when read.
 */
using System.ComponentModel;
using System.Globalization;

namespace BrivoRa
{
	public class BaseOverlayUI : INotifyPropertyChanged
	{
		private string _optionName;
		private int _optionWidth;
		private int _optionHeight;
		private string _optionTranslationString;
		private string _optionValue;
		private OverlayVisualState _overlayVisualState;

		public const int			DefaultOverlayWidth = 160;
		public const int			DefaultOverlayHeight = 112;

		public const string			ContextAwareTask = "changetoolvalue";
		public const string			GlobalPluginGUID = "9ce6ef53-2501-4ecc-93fe-06a076b1695e";

		public event PropertyChangedEventHandler PropertyChanged;

		public string OptionName
		{
			get { return _optionName; }
			set
			{
				_optionName = value;
				OnPropertyChanged(this, "OptionName");
			}
		}

		public int OptionWidth
		{
			get
			{
				// A zero width, including that of an instance never given one, is replaced by 160
				// and stored; this substitution raises no PropertyChanged.
				if( _optionWidth == 0 )
				{
					_optionWidth = DefaultOverlayWidth;
				}

				return _optionWidth;
			}
			set 
			{
				_optionWidth = value;
				OnPropertyChanged(this, "OptionWidth");
			}
		}

		public int OptionHeight
		{
			get 
			{
				if( _optionHeight == 0 )
				{
					_optionHeight = DefaultOverlayHeight;
				}

				return _optionHeight;
			}
			set
			{
				_optionHeight = value;
				OnPropertyChanged(this, "OptionHeight");
			}
		}
		
		public string OptionTranslationString
		{
			get 
			{
				// Null or whitespace text is returned unchanged; other text is title-cased in the
				// current culture, so "fast mode" reads as "Fast Mode".
				if( string.IsNullOrWhiteSpace(_optionTranslationString) )
				{
					return _optionTranslationString;
				}
				else
				{
					return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_optionTranslationString);
				}
			}
			set
			{
				_optionTranslationString = value;
				OnPropertyChanged(this, "OptionTranslationString");
			}
		}

		public string OptionValue
		{
			get { return _optionValue; }
			set
			{
				_optionValue = value;
				OnPropertyChanged(this, "OptionValue");
				// HasValue is computed from _optionValue, so its listeners must be told it may
				// have changed too.
				OnPropertyChanged(this, "HasValue");
			}
		}

		public bool HasValue
		{
			get { return !string.IsNullOrEmpty(_optionValue); }
		}

		/// <summary>
		/// Until it is assigned, this holds 0, which matches no named OverlayVisualState member.
		/// </summary>
		public OverlayVisualState OverlayVisualState
		{
			get { return _overlayVisualState; }
			set
			{
				_overlayVisualState = value;
				OnPropertyChanged(this, "OverlayVisualState");
			}
		}

		protected void OnPropertyChanged(object sender, string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
