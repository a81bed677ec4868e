/*
 * Describes a browser whose selection is checked against accepted view model types. Types are
 * registered either by Type or by full type name, and the browser reports validity, the selected
 * element and the valid selections.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    public interface IBrowserWithSelectionValidation
    {
        bool SelectionIsValid { get; }
        ViewModel SelectedElement { get; }
        bool IsResetDisabled { get; set; }

        void AddValidViewModelType(Type viewModelType);

        void AddValidViewModelTypeByFullName(string viewModelTypeFullName);

        IEnumerable<ViewModel> GetValidSelectedViewModels();
    }
}
