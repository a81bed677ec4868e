/*
 * Holds a span of characters as a start index and a length, both settable after construction; the
 * parameterless constructor leaves both zero.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.SignatureEditor
{
    public class CharacterRange
    {
        public CharacterRange()
        {
            
        }

        public CharacterRange(int start, int length)
        {
            this.Start = start;
            this.Length = length;
        }

        public int Start { get; set; }

        public int Length { get; set; }
    }
}
