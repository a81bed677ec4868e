/*
 * Clipboard operations for activities; two members combine assignment with copy or move.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ClipboardExtensions
{
    enum ActivityClipboardAction
    {
        Copy,
        Move,
        Assign,
        CopyAndAssign,
        MoveAndAssign
    }
}
