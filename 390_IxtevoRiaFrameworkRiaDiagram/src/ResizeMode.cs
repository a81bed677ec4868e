using System.Diagnostics.CodeAnalysis;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// A <see cref="ResizeMode"/> represents the direction values of four of eight "resizing handles" that are used to resize a
    /// graph object in an user interface (all except from the four at the center of the top, bottom, left, right sides).
    /// It is also used to translate mouse movements into resize operations.
    /// It is essentially an enum, however it also has some convenience properties that encode the resizing behaviour.
    /// </summary>
    public class ResizeMode
    {
        /// <summary>
        /// Top left resize handle.
        /// </summary>
        public static readonly ResizeMode TopLeft = new ResizeMode("TopLeft", 1, 1, -1, -1);

        /// <summary>
        /// Top resize handle.
        /// </summary>
        public static readonly ResizeMode Top = new ResizeMode("Top", 0, 1, 0, -1);

        /// <summary>
        /// Top right resize handle.
        /// </summary>
        public static readonly ResizeMode TopRight = new ResizeMode("TopRight", 0, 1, 1, -1);

        /// <summary>
        /// Left resize handle.
        /// </summary>
        public static readonly ResizeMode Left = new ResizeMode("Left", 1, 0, -1, 0);

        /// <summary>
        /// Simple move instead of resize.
        /// </summary>
        public static readonly ResizeMode SimpleMove = new ResizeMode("SimpleMove", 1, 1, 0, 0);

        /// <summary>
        /// Right resize handle.
        /// </summary>
        public static readonly ResizeMode Right = new ResizeMode("Right", 0, 0, 1, 0);

        /// <summary>
        /// Bottom left resize handle.
        /// </summary>
        public static readonly ResizeMode BottomLeft = new ResizeMode("BottomLeft", 1, 0, -1, 1);

        /// <summary>
        /// Bottom resize handle.
        /// </summary>
        public static readonly ResizeMode Bottom = new ResizeMode("Bottom", 0, 0, 0, 1);

        /// <summary>
        /// Bottom right resize handle.
        /// </summary>
        public static readonly ResizeMode BottomRight = new ResizeMode("BottomRight", 0, 0, 1, 1);
        /// <summary>
        /// The four signs are fixed per instance. For TopLeft they read 1, 1, -1, -1 and for
        /// BottomRight 0, 0, 1, 1, so a sign of zero leaves that quantity untouched by the handle.
        /// </summary>
        private readonly int _signDX;
        private readonly int _signDY;
        private readonly int _signDWidth;
        private readonly int _signDHeight;
        /// <summary>
        /// Only the constructor assigns the name, and every constant passes its own field name, so
        /// Name matches the field it is read from.
        /// </summary>
        private readonly string _name = string.Empty;

        /// <summary>
        /// Instances are created as constants only.
        /// </summary>
        /// <param name="name">Human-readable name.</param>
        /// <param name="signX">Translator for mouse movements in X diretion</param>
        /// <param name="signY">Translator for mouse movements in Y diretion</param>
        /// <param name="signDX">Translator for mouse movements in X diretion</param>
        /// <param name="signDY">Translator for mouse movements in Y diretion</param>
        private ResizeMode(string name, int signX, int signY, int signDX, int signDY)
        {
            // Arguments are stored by position: the second and third go to SignDX and SignDY, the
            // fourth and fifth to SignDWidth and SignDHeight.
            _name = name;
            // SimpleMove stores 1, 1 here and 0, 0 for the size signs, so it shifts the position
            // on both axes without changing width or height.
            _signDX = signX;
            _signDY = signY;
            // The left and top handles carry -1 for the size signs while Right, Bottom and
            // BottomRight carry +1, so the two sides of a shape get opposite width and height
            // signs.
            _signDWidth = signDX;
            _signDHeight = signDY;
        }

        /// <summary>
        /// Human readable type name (rather not for use in UI)
        /// </summary>
        [SuppressMessage("ReSharper", "ConvertToAutoProperty")]
        public string Name => _name;

        /// <summary>
        /// Translator for mouse movements in X diretion
        /// </summary>
        [SuppressMessage("ReSharper", "ConvertToAutoProperty")]
        public int SignDX => _signDX;

        /// <summary>
        /// Translator for mouse movements in Y diretion
        /// </summary>
        [SuppressMessage("ReSharper", "ConvertToAutoProperty")]
        public int SignDY => _signDY;

        /// <summary>
        /// Translator for mouse movements in diretion of the x-axis.
        /// </summary>
        [SuppressMessage("ReSharper", "ConvertToAutoProperty")]
        public int SignDWidth => _signDWidth;

        /// <summary>
        /// Translator for mouse movements in diretion of the y-axis.
        /// </summary>
        [SuppressMessage("ReSharper", "ConvertToAutoProperty")]
        public int SignDHeight => _signDHeight;

        /// <summary>
        /// True for resize modes that start at corners of the X and Y axes ranges (TopLeft, TopRight, BottomLeft, BottomRight).
        /// False for the resize modes that start at edges (Top, Right, Bottom, Left).
        /// For resize modes that start at corners, two tools have to be derived each.
        /// (For example: TopLeft has to be broken down into Left and Top).
        /// </summary>
        public bool IsCompositeResize => this == TopLeft || this == TopRight || this == BottomLeft || this == BottomRight;

        /// <summary>
        /// True for resize modes that consist of a two-dimensional movement that takes sign by both axes into account
        /// (TopLeft, Left, BottomLeft).
        /// </summary>
        public bool IsComplexResizeOfX => this == TopLeft || this == Left || this == BottomLeft;

        /// <summary>
        /// True for resize modes that consist of a two-dimensional movement that takes sign by both axes into account
        /// (TopLeft, Top, TopRight).
        /// </summary>
        public bool IsComplexResizeOfY => this == TopLeft || this == Top || this == TopRight;
    }
}
