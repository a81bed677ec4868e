/*
 * Immutable pairing of a brush with a description; the constructor freezes the brush, making it
 * read-only and usable across threads.
 */
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls
{
    public class ColorInfo
    {
        public Brush Color { get; private set; }

        public string Description { get; private set; }

        public ColorInfo(Brush color, string description)
        {
            Color = color;
            Description = description;
            Color.Freeze();
        }
    }
}
