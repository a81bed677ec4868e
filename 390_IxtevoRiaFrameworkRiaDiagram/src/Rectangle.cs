/*
 * Stores a rectangle as a left-top corner plus width and height, raising PropertyChanged for each
 * stored value that really changes, and derives Right and Bottom from them. The containment and
 * intersection tests compare those edges, and the strict flag decides whether touching edges
 * count.
 */
using System.ComponentModel;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// An axis-parallel rectangle in diagram coordinates; the selection rectangle of a diagram is
    /// one, so its changes are notified. The strict flag of the tests makes a shared border count
    /// as outside.
    /// </summary>
    public class Rectangle : INotifyPropertyChanged
    {
        private double _x;
        private double _y;
        private double _width;
        private double _height;
        private bool _isVisible;

        public Rectangle()
        {
        }

        /// <summary>
        /// Fields are written directly, so construction raises no change events.
        /// </summary>
        public Rectangle(double x, double y, double width, double height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double X { get => _x; set => Set(ref _x, value, nameof(X)); }

        public double Y { get => _y; set => Set(ref _y, value, nameof(Y)); }

        public double Width { get => _width; set => Set(ref _width, value, nameof(Width)); }

        public double Height { get => _height; set => Set(ref _height, value, nameof(Height)); }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible == value)
                    return;
                _isVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
            }
        }

        /// <summary>
        /// Computed on each read; a change of X or Width notifies only under its own name, not as
        /// Right.
        /// </summary>
        public double Right => X + Width;

        public double Bottom => Y + Height;

        public bool Contains(Position position, bool strict)
        {
            if (position == null)
                return false;
            // Example with (0, 0, 10, 10): the point (10, 5) lies on the right edge, so the result
            // is true when not strict and false when strict. With a negative width, Right lies
            // left of X and no point passes.
            return strict
                ? position.X > X && position.X < Right && position.Y > Y && position.Y < Bottom
                : position.X >= X && position.X <= Right && position.Y >= Y && position.Y <= Bottom;
        }

        public bool Contains(Rectangle rectangle, bool strict)
        {
            if (rectangle == null)
                return false;
            // All four edges of the other rectangle must lie within these edges; a rectangle
            // contains itself only when not strict.
            return strict
                ? rectangle.X > X && rectangle.Right < Right && rectangle.Y > Y && rectangle.Bottom < Bottom
                : rectangle.X >= X && rectangle.Right <= Right && rectangle.Y >= Y && rectangle.Bottom <= Bottom;
        }

        public bool IntersectsWith(Rectangle rectangle, bool strict)
        {
            if (rectangle == null)
                return false;
            // Two rectangles overlap when each starts before the other ends on both axes. Example:
            // (0, 0, 10, 10) and (10, 0, 5, 5) share only the line X = 10, which counts when not
            // strict and does not count when strict.
            return strict
                ? rectangle.X < Right && rectangle.Right > X && rectangle.Y < Bottom && rectangle.Bottom > Y
                : rectangle.X <= Right && rectangle.Right >= X && rectangle.Y <= Bottom && rectangle.Bottom >= Y;
        }

        public override string ToString()
        {
            // string.Format uses the current culture, so the decimal separator follows it.
            return string.Format("X={0}, Y={1}, Width={2}, Height={3}", X, Y, Width, Height);
        }

        private void Set(ref double field, double value, string propertyName)
        {
            if (field == value)
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
