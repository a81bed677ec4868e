/*
 * Holds the state of a colour picker for binding: a base colour, a brightness and a picked point,
 * each raising PropertyChanged when set. Changing the base colour or the brightness recomputes
 * CurrentColor, lightening toward white or darkening toward black around a brightness of 0.5.
 * SetPickerValuesWithoutCalculatingCurrentColor restores the base colour and brightness while
 * leaving CurrentColor as it was.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;


namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls.ViewModels
{
    internal class ColorDialogViewModel : INotifyPropertyChanged
    {
        private SolidColorBrush _startColor;

        private Color _currentColorUnlit;
        private SolidColorBrush _currentColor;
        private double _brightness;

        private Point _selectedPoint;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        public ColorDialogViewModel()
        {
            CurrentColorUnlit = Colors.Black;
            // The brush is set explicitly after the base colour, so CurrentColor is black from the
            // start.
            CurrentColor = new SolidColorBrush(CurrentColorUnlit);
        }

        private void UpdateCurrentColor()
        {
            byte newR, newG, newB;
            // Maps brightness 0..1 onto b in -1..1; 0.5 leaves the colour unchanged, and values
            // within 0..1 keep every channel within 0 to 255.
            var b = Brightness * 2 - 1;
            if (b > 0)
            {
                // Above the midpoint each channel moves toward 255 by the fraction b: R 100 at
                // brightness 0.75 (b 0.5) gives 100 + 155 × 0.5 = 177.5, rounded to 178.
                newR = (byte) Math.Round(CurrentColorUnlit.R + (255 - CurrentColorUnlit.R) * b, 0);
                newG = (byte) Math.Round(CurrentColorUnlit.G + (255 - CurrentColorUnlit.G) * b, 0);
                newB = (byte) Math.Round(CurrentColorUnlit.B + (255 - CurrentColorUnlit.B) * b, 0);
            }
            else
            {
                // At or below the midpoint each channel shrinks toward 0: R 100 at brightness 0.25
                // (b -0.5) gives 50, and brightness 0 gives black.
                newR = (byte) Math.Round(CurrentColorUnlit.R + CurrentColorUnlit.R * b, 0);
                newG = (byte) Math.Round(CurrentColorUnlit.G + CurrentColorUnlit.G * b, 0);
                newB = (byte) Math.Round(CurrentColorUnlit.B + CurrentColorUnlit.B * b, 0);
            }

            // FromRgb builds an opaque colour, so the base colour's alpha is not carried over.
            CurrentColor = new SolidColorBrush(Color.FromRgb(newR, newG, newB));
        }

        #region properties

        public SolidColorBrush StartColor
        {
            get => _startColor;
            set
            {
                // Brushes are compared by reference, so a new brush of the same colour still
                // notifies.
                if (_startColor != value)
                {
                    _startColor = value;
                    NotifyPropertyChanged(nameof(StartColor));
                }
            }
        }

        public Color CurrentColorUnlit
        {
            get => _currentColorUnlit;
            set
            {
                if (_currentColorUnlit != value)
                {
                    _currentColorUnlit = value;
                    NotifyPropertyChanged(nameof(CurrentColorUnlit));
                    // Notify first, then recompute, so listeners also receive the new
                    // CurrentColor.
                    UpdateCurrentColor();
                }
            }
        }

        public SolidColorBrush CurrentColor
        {
            get => _currentColor;
            set
            {
                // Always notifies, even when the same brush is assigned again.
                _currentColor = value;
                NotifyPropertyChanged(nameof(CurrentColor));
            }
        }

        public double Brightness
        {
            // Readable only inside this class; outside callers and bindings only write it.
            private get => _brightness;
            set
            {
                if (_brightness != value)
                {
                    _brightness = value;
                    NotifyPropertyChanged(nameof(Brightness));
                    UpdateCurrentColor();
                }
            }
        }

        public Point SelectedPoint
        {
            get => _selectedPoint;
            set
            {
                _selectedPoint = value;
                // Notifies the two coordinate properties derived from the point rather than
                // SelectedPoint itself.
                NotifyPropertyChanged(nameof(SelectX));
                NotifyPropertyChanged(nameof(SelectY));
            }
        }

        public double SelectX => SelectedPoint.X;

        public double SelectY => SelectedPoint.Y;

        #endregion properties

        #region public methods

        public void SetPickerValuesWithoutCalculatingCurrentColor(Color currentColorUnlit, double brightness)
        {
            // Writes the fields directly so neither setter runs UpdateCurrentColor; CurrentColor
            // keeps its previous brush while bindings still see the new values.
            _currentColorUnlit = currentColorUnlit;
            NotifyPropertyChanged(nameof(CurrentColorUnlit));

            _brightness = brightness;
            NotifyPropertyChanged(nameof(Brightness));
        }

        #endregion public methods
    }
}
