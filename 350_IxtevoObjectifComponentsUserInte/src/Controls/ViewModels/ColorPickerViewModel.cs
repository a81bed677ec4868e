/*
 * Holds the state of a colour picker for data binding and reports each change through
 * PropertyChanged. Setting CurrentColor keeps the incoming colour as the base and stores an
 * adjusted copy. Brightness is added to each RGB channel of that copy and clamped to 0–255.
 * Changing Brightness re-runs that step from the stored base, so brightness changes do not add up.
 * A selection point is also kept as separate X and Y values.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls.ViewModels
{
    internal class ColorPickerViewModel : INotifyPropertyChanged
    {
        #region Fields
        public event PropertyChangedEventHandler PropertyChanged; // Required by implementing INotifyPropertyChanged

        protected void NotifyPropertyChanged(String property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Adds an offset to a channel and clamps the result to 0–255. The sum is worked out as an
        /// int, so it cannot wrap around. For example, 250 + 10 gives 255, and 5 − 10 gives 0.
        /// </summary>
        private byte ClampToByte(byte toChange, int changeValue)
        {
            if (toChange + changeValue < 0)
            {
                return 0;
            }
            else if (toChange + changeValue > 255)
            {
                return 255;
            }

            return (byte)(toChange + changeValue);
        }

        /// <summary>
        /// Base colour from the last CurrentColor assignment, before the Brightness offset.
        /// Brightness changes are always applied to this value.
        /// </summary>
        private Color _original;
        private byte _red;
        private byte _green;
        private byte _blue;

        private SolidColorBrush _currentColor;
        private SolidColorBrush _selectedColor;

        private int _brightness;
        private double _selectX;
        private double _selectY;
        #endregion

        #region Properties
        public byte RgbRed
        {
            get { return _red; }
            // This notifies on every assignment, even when the value is unchanged, unlike SelectX
            // and SelectY.
            set { _red = value; NotifyPropertyChanged("RgbRed"); }
        }

        public byte RgbGreen
        {
            get { return _green; }
            set { _green = value; NotifyPropertyChanged("RgbGreen"); }
        }

        public byte RgbBlue
        {
            get { return _blue; }
            set { _blue = value; NotifyPropertyChanged("RgbBlue"); }
        }

        public SolidColorBrush CurrentColor
        {
            get { return _currentColor; }
            set
            {
                // The value must not be null, because its Color is read here. The alpha of this
                // colour is kept only in _original. The stored brush is built with Color.FromRgb
                // and is therefore always opaque.
                _original = value.Color;
                RgbRed = ClampToByte(_original.R, Brightness);
                RgbGreen = ClampToByte(_original.G, Brightness);
                RgbBlue = ClampToByte(_original.B, Brightness);

                // The stored brush is a new instance built from the clamped channels, not the
                // brush that was assigned.
                _currentColor = new SolidColorBrush(Color.FromRgb(RgbRed, RgbGreen, RgbBlue));
                NotifyPropertyChanged("CurrentColor");
            }
        }

        public SolidColorBrush SelectedColor
        {
            get { return _selectedColor; }
            set { _selectedColor = value; NotifyPropertyChanged("SelectedColor"); }
        }

        public int Brightness
        {
            get { return _brightness; }
            set
            {
                if (_brightness != value)
                {
                    _brightness = value;
                    NotifyPropertyChanged("Brightness");

                    // Re-assigning the base colour through CurrentColor recomputes the channels
                    // with the new offset. For example, a base R of 200 with Brightness 30 becomes
                    // 230. Setting Brightness back to 0 restores 200.
                    CurrentColor = new SolidColorBrush(_original);
                }
            }
        }

        public double SelectX
        {
            get { return _selectX; }
            set { if (_selectX != value) { _selectX = value; NotifyPropertyChanged("SelectX"); } }
        }

        public double SelectY
        {
            get { return _selectY; }
            set { if (_selectY != value) { _selectY = value; NotifyPropertyChanged("SelectY"); } }
        }

        public Point SelectedPoint
        {
            get { return new Point(SelectX, SelectY); }
            // This sets the two parts one after the other. A change is reported under the names
            // SelectX and SelectY, each only if that coordinate actually changed.
            set { SelectX = value.X; SelectY = value.Y; }
        }
        #endregion

        #region Methods
        private bool _updateOriginalColors = true;
        #endregion
    }
}
