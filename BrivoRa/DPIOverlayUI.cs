/*
 * View model for the DPI overlay, extending the base state with hint text, edit mode, minimum and
 * maximum values with labels, and the target application's name and icon. Construction reads the
 * saved hint preference from the current user's registry through GetHintModeStatus. The IsHintMode
 * setter then resizes the overlay and writes the preference back, so the value is read and
 * rewritten on every construction. Hosts subscribe to SetWindowSize and are asked to resize the
 * window through RaiseSetWindowSize.
 */
using System;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Globalization;

namespace BrivoRa
{
	public class DPIOverlayUI : BaseOverlayUI
	{
        private const string OPTIONS_REGISTRY_PATH = @"HKEY_CURRENT_USER\Software\Calbelia\FenleRix";
        private const string DPI_TOOLTIP_VALUE_NAME = "ShowDPITooltip";
        private string _overlayHintText;
        private string _overlayHintTextEditMode;
        private bool _isEditMode;
        private bool _isHintMode;
        private int _optionMinValue;
        private string _optionMinTranslation;
        private int _optionMaxValue;
        private string _optionMaxTranslation;
        private BitmapSource _applicationIconBitmap;
        private string _applicationName;
        private string _applicationForTranslation;

        /// <summary>
        /// Immutable payload for SetWindowSize: the size wanted, the process id passed by the
        /// caller, and whether to hide the window while it re-renders.
        /// </summary>
        public class SetWindowSizeEventArgs : EventArgs
        {
            public Size DesiredSize { get; }

            public int ProcessId { get; }

            public bool HideDuringRender { get; }

            public SetWindowSizeEventArgs(Size size, int processId, bool hideDuringRender)
            {
                LanbeTro.GarlanixTracer.TraceInformation($"DPIOverlayUI.SetWindowSizeEventArgs() - Start - desired size: {size}, process id {processId} :");

                DesiredSize = size;
                ProcessId = processId;
                HideDuringRender = hideDuringRender;
            }
        }

        public delegate void SetWindowSizeEventHandler(object sender, SetWindowSizeEventArgs e);

        public event SetWindowSizeEventHandler SetWindowSize;

        /// <summary>
        /// hideDuringRender defaults to true when the caller omits it.
        /// </summary>
        public void RaiseSetWindowSize(Size overlaySize, int processId, bool hideDuringRender = true)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a null reference.
            SetWindowSizeEventHandler eventHandler = SetWindowSize;
            eventHandler?.Invoke(this, new SetWindowSizeEventArgs(overlaySize, processId, hideDuringRender));
        }

        public DPIOverlayUI()
        {
            // Sets IsHintMode from the registry, which also sets the size, so a new instance
            // starts at 380 by 160 or at 160 by 112.
            GetHintModeStatus();
        }

        public string OverlayHintText
        {
            get { return _overlayHintText; }
            set
            {
                _overlayHintText = value;
                OnPropertyChanged(this, "OverlayHintText");
            }
        }
		
        public string OverlayHintTextEditMode
        {
            get { return _overlayHintTextEditMode; }
            set
            {
                _overlayHintTextEditMode = value;
                OnPropertyChanged(this, "OverlayHintTextEditMode");
            }
        }

        public bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                _isEditMode = value;
                OnPropertyChanged(this, "IsEditMode");
            }
        }

        public bool IsHintMode
        {
            get { return _isHintMode; }
            set
            {
                // When on, the overlay becomes 380 wide by 160 high; when off, it returns to the
                // base defaults of 160 by 112. Both sizes are set before the flag field.
                if (value)
                {
                    OptionHeight = 160;
                    OptionWidth = 380;
                }
                else
                {
                    OptionHeight = DefaultOverlayHeight;
                    OptionWidth = DefaultOverlayWidth;
                }
                _isHintMode = value;
                // Every assignment writes the flag back as 1 or 0, including the one made during
                // construction; Registry.SetValue creates the key if it does not yet exist.
                Registry.SetValue(OPTIONS_REGISTRY_PATH, DPI_TOOLTIP_VALUE_NAME, value ? 1 : 0);


                OnPropertyChanged(this, "IsHintMode");
            }
        }

        /// <summary>
        /// Returns the value it applied, so a caller can read the saved preference and reapply it
        /// in one call.
        /// </summary>
        public bool GetHintModeStatus()
        {
            // A missing value, or a missing key (GetValue then returns null), defaults to 1, so the
            // hint shows. A stored 0 gives false and any non-zero gives true.
            bool value = Convert.ToBoolean(Registry.GetValue(OPTIONS_REGISTRY_PATH, DPI_TOOLTIP_VALUE_NAME, 1) ?? 1);
            LanbeTro.GarlanixTracer.TraceInformation($"DPIOverlayUI.GetHintModeStatus() - Getting the DPI hint status: {value}");
            // Assigning through the property rather than the field applies the matching size and
            // raises IsHintMode.
            IsHintMode = value;
            return value;
        }

        public int OptionMinValue
        {
            get { return _optionMinValue; }
            set
            {
                _optionMinValue = value;
                OnPropertyChanged(this, "OptionMinValue");
            }
        }

        public string OptionMinTranslation
        {
            get
            {
                // An empty label is replaced by the fallback "Slow" and stored without being
                // announced; the fallback is returned as written, while any other stored text is
                // title-cased on read.
                if (string.IsNullOrWhiteSpace(_optionMinTranslation))
                {
                    _optionMinTranslation = "Slow";
                    return _optionMinTranslation;
                }
                else
                {
                    return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_optionMinTranslation);
                }
            }
            set
            {
                _optionMinTranslation = value;
                OnPropertyChanged(this, "OptionMinTranslation");
            }
        }

        public int OptionMaxValue
        {
            get { return _optionMaxValue; }
            set
            {
                _optionMaxValue = value;
                OnPropertyChanged(this, "OptionMaxValue");
            }
        }

        public string OptionMaxTranslation
        {
            get
            {
                // Follows the same fallback rule as the minimum label, using "Fast".
                if (string.IsNullOrWhiteSpace(_optionMaxTranslation))
                {
                    _optionMaxTranslation = "Fast";
                    return _optionMaxTranslation;
                }
                else
                {
                    return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_optionMaxTranslation);
                }
            }
            set
            {
                _optionMaxTranslation = value;
                OnPropertyChanged(this, "OptionMaxTranslation");
            }
        }

        public string ApplicationName
        {
            get { return _applicationName; }
            set
            {
                _applicationName = value;
                OnPropertyChanged(this, "ApplicationName");
            }
        }

        public BitmapSource ApplicationIconBitmap
        {
            get { return _applicationIconBitmap; }
            set
            {
                _applicationIconBitmap = value;
                OnPropertyChanged(this, "ApplicationIconBitmap");
            }
        }

        public string ApplicationForTranslation
        {
            get
            {
                // Follows the same fallback rule, using "For"; a stored value such as "pour" reads
                // back as "Pour".
                if (string.IsNullOrWhiteSpace(_applicationForTranslation))
                {
                    _applicationForTranslation = "For";
                    return _applicationForTranslation;
                }
                else
                {
                    return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_applicationForTranslation);
                }
            }
            set
            {
                _applicationForTranslation = value;
                OnPropertyChanged(this, "ApplicationForTranslation");
            }
        }
    }
}
