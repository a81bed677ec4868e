namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public enum PulseAnimation
    {
        /// <summary>
        /// Fade is 0, the default, and the only member with no scale or translate note. Members are
        /// numbered by position, so reordering changes the numbers of those after it.
        /// </summary>
        Fade,
        /// <summary>
        /// Scale animation.
        /// </summary>
        Pulse,
        /// <summary>
        /// Scale animation.
        /// </summary>
        ShrinkAndGrow,
        /// <summary>
        /// Scale animation.
        /// </summary>
        OverGrow,
        /// <summary>
        /// Translate animation.
        /// </summary>
        UpUp,
        /// <summary>
        /// Translate animation.
        /// </summary>
        DownDown,
        /// <summary>
        /// Translate animation.
        /// </summary>
        DownUp,
        /// <summary>
        /// Translate animation.
        /// </summary>
        UpDown,
        /// <summary>
        /// Translate animation.
        /// </summary>
        RightLeft,
        /// <summary>
        /// Translate animation.
        /// </summary>
        LeftRight
    }
}
