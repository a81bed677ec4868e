/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Ixtevo.Objectif.Components.WordComponent.WordXaml.Dialogs
{
    class Dummy
    {
    }
}
