/*
 * Contract for a pattern selection dialog: the context element's access kind, stereotype hierarchy
 * and variations; the available packages; the displayed child and selected element; whether the
 * selected pattern is valid; and an UpdatePatterns operation.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Interfaces
{
    public interface ISelectPatternDialogModel
    {
        AccessKind ContextElementAccessKind { get; set; }
        String ContextElementStereoTypeHierarchy { get; set; }
        ReadOnlyObservableCollection<PatternVariationViewModel> ContextElementVariations { get; }
        ViewModel DisplayedChildViewModel { get; set; }
        Int64 InstanceId { get; }
        Boolean IsSelectedPatternValid { get; }
        ReadOnlyObservableCollection<PackageViewModel> Packages { get; }
        ViewModel SelectedElement { get; set; }

        void UpdatePatterns();
    }
}
