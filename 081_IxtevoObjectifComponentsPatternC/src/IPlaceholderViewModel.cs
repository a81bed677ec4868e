/*
 * Exposes a placeholder's name and whether it can be edited.
 */
using System;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    public interface IPlaceholderViewModel
    {
        String Name { get; }
        bool IsEditable { get; }
    }

}
