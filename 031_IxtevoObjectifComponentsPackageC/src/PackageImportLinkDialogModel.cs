using System.Collections.Generic;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// Dialog model for a package import link; it holds the import dialog model as its semantic
    /// element.
    /// </summary>
    [ViewModel(typeof(PackageImportLinkDialogData))]
    public class PackageImportLinkDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public PackageImportLinkDialogModel()
        {
        }

        /// <summary>
        /// Semantic element of the link
        /// </summary>
        public PackageImportDialogModel SemanticElement
        {
            get => _semanticElement;
            set
            {
                if (_semanticElement != value)
                {
                    _semanticElement = value;
                    // A null value clears the element without setting a parent; a non-null value
                    // is made a child of this link.
                    if (_semanticElement != null)
                    {
                        _semanticElement.SetParentViewModel(this);
                    }
                    // Validation runs before the notice, so listeners see the refreshed error
                    // state.
                    Validate();
                    FirePropertyChanged(nameof(SemanticElement));
                }
            }
        }

        /// <summary>
        /// Validate the ViewModel
        /// </summary>
        protected override void Validate()
        {
            ValidateSemanticElement(); // property name: SemanticElement
        }

        private void ValidateSemanticElement()
        {
            string message = null;

            SetValidationError(nameof(SemanticElement), message);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // The element is added even when it is null.
            children.Add(_semanticElement);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(SemanticElement):
                    // The field is set directly here, so neither validation nor PropertyChanged
                    // runs; the parent is set after the switch.
                    _semanticElement = (PackageImportDialogModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copy data from view data
        /// </summary>
        /// <param name="viewData">The source view data</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (PackageImportLinkDialogData)viewData;
            // GetOrCreate is used only for view data that is present; a missing element becomes
            // null.
            SemanticElement = (vd.SemanticElement == null) ? null : this.GetOrCreate<PackageImportDialogModel>(vd.SemanticElement);
        }

        /// <summary>
        /// Copy data to view data
        /// </summary>
        /// <param name="viewData">The target view data</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (PackageImportLinkDialogData)viewData;
            // The element's view data is written back only when an element is set; otherwise the
            // link's view data gets null.
            vd.SemanticElement = (SemanticElement == null) ? null : SemanticElement.GetViewData<PackageImportDialogData>();
        }

        /// <summary>
        /// Retrieve all objects the view model depends of
        /// </summary>
        /// <returns>List of objects contents of which view model depends(could empty but never null)</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private PackageImportDialogModel _semanticElement;
    }
}
