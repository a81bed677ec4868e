using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// View model for a reference to a package diagram; it shows the diagram's name and stereotype
    /// but owns neither, so only the two ids are written back to view data.
    /// </summary>
    [ViewModel(typeof(PackageDiagramReferenceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class PackageDiagramReferenceViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public PackageDiagramReferenceViewModel()
        {
        }

        public ObservableCompositeList SubElements { get; } = new ObservableCompositeList();

        /// <summary>
        /// Criteria for sorting tree view
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;

            set
            {
                // Only a real change raises PropertyChanged, so setting the same criteria again
                // causes no refresh.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        #region Properties Name

        /// <summary>
        /// Name of the diagram
        /// </summary>
        public string Name
        {
            get => _name;
            // Name is set internally, normally from view data, and is never copied back to view
            // data.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Name of the Stereotype
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            // Like Name, the stereotype name is display data that is read from view data and never
            // written back.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        #endregion

        /// <summary>
        /// Id of the diagram
        /// </summary>
        public EntityId PackageDiagramId
        {
            get => _packageDiagramId;
            set
            {
                // The old id is kept so the change test below can compare it with the new value
                // after the field has been replaced.
                var old = _packageDiagramId;
                _packageDiagramId = value;
                // Validation runs on every assignment, even when the id is unchanged, so the
                // validation errors are refreshed before any change notice.
                Validate();
                // Ids that differ only in version count as the same and raise no notice. Going
                // from a value back to null still notifies, because EqualsIgnoreVersion is called
                // with null, while null to null never notifies.
                if (((old == null) && (_packageDiagramId != null)) ||
                    ((old != null) && !old.EqualsIgnoreVersion(_packageDiagramId)))
                {
                    FirePropertyChanged(nameof(PackageDiagramId));
                }
            }
        }

        /// <summary>
        /// Id of the stereotype
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                // Same rule as PackageDiagramId: the change test ignores the version, and
                // validation always runs first.
                var old = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (((old == null) && (_stereoTypeId != null)) ||
                    ((old != null) && !old.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Validate the ViewModel
        /// </summary>
        protected override void Validate()
        {
            // Each validator clears the error for its property by passing a null message; the
            // trailing comments give the property name each one covers.
            ValidateName(); // property name: Name
            ValidateStereoTypeName(); // property name: StereoTypeName
            ValidatePackageDiagramId(); // property name: PackageDiagramId
            ValidateStereoTypeId(); // property name: StereoTypeId
            ValidateSubElementsSortCriteria();
            ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// This method is never called from Validate, which uses ValidateName for the Name property
        /// instead.
        /// </summary>
        private void ValidatePackageDiagramName()
        {
            string message = null;

            SetValidationError("PackageDiagramName", message);
        }

        private void ValidateStereoTypeName()
        {
            string message = null;

            SetValidationError(nameof(StereoTypeName), message);
        }

        private void ValidatePackageDiagramId()
        {
            string message = null;

            SetValidationError(nameof(PackageDiagramId), message);
        }

        private void ValidateStereoTypeId()
        {
            string message = null;

            SetValidationError(nameof(StereoTypeId), message);
        }

        /// <summary>
        /// Copy data from view data
        /// </summary>
        /// <param name="viewData">The source view data</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (PackageDiagramReferenceViewData)viewData;
            // Name and StereoTypeName are set before the ids, and every id setter calls Validate,
            // so each validation pass already sees the current display strings.
            Name = vd.Name;
            StereoTypeName = vd.StereoTypeName;
            PackageDiagramId = vd.PackageDiagramId;
            StereoTypeId = vd.StereoTypeId;
            // The hierarchy is copied last; its setter validates again only when the value has
            // changed.
            StereoTypeHierarchy = vd.StereoTypeHierarchy;
        }

        /// <summary>
        /// Copy data to view data
        /// </summary>
        /// <param name="viewData">The target view data</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (PackageDiagramReferenceViewData)viewData;
            // Only the ids are written back; the names and the hierarchy are display data and stay
            // one-way.
            vd.PackageDiagramId = PackageDiagramId;
            vd.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Retrieve all objects the view model depends of
        /// </summary>
        /// <returns>List of objects contents of which view model depends(could empty but never null)</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, so the sequence can be empty but is never null and never holds
            // a null entry.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (PackageDiagramId != null)
            {
                yield return PackageDiagramId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            yield break;
        }

        private void ValidateName()
        {
            string message = null;

            SetValidationError(nameof(Name), message);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string message = null;

            SetValidationError(nameof(SubElementsSortCriteria), message);
        }

        /// <summary>
        /// Hierarchy of the stereotypes
        /// </summary>
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                // The string comparison is ordinal, so a change in letter case counts as a change
                // and triggers validation and a notice.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }
        private void ValidateStereoTypeHierarchy()
        {
            string message = null;

            SetValidationError(nameof(StereoTypeHierarchy), message);
        }
        /// <summary>
        /// Unlike GetObservedEntityIds, this yields PackageDiagramId even when it is null, and it
        /// is the only id given as deviance command context.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return PackageDiagramId;
        }

        /// <summary>
        ///  Gets if the ViewModel is a reference view model.
        ///  Reference view models references other core semantics and are not the owners of the any core semantic nor their diagram presentations.
        /// </summary>
        public override bool IsReferenceViewModel => true;

        #region Fields

        #region Object scalar fields

        /// <summary>
        /// Interne Feldvariable für die Eigenschaft <see cref="Name"/>.
        /// </summary>
        private string _name;

        /// <summary>
        /// Interne Feldvariable für die Eigenschaft <see cref="StereoTypeName"/>.
        /// </summary>
        private string _stereoTypeName;
        #endregion

        #region Scalar fields

        /// <summary>
        /// Interne Feldvariable für die Eigenschaft <see cref="PackageDiagramId"/>.
        /// </summary>
        private EntityId _packageDiagramId;

        /// <summary>
        /// Interne Feldvariable für die Eigenschaft <see cref="StereoTypeId"/>.
        /// </summary>
        private EntityId _stereoTypeId;
        #endregion

        /// <summary>
        /// Interne Feldvariable für die Eigenschaft <see cref="SubElementsSortCriteria"/>.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria;

        /// <summary>
        /// Interne Feldvariable für die Eigenschaft <see cref="StereoTypeHierarchy"/>.
        /// </summary>
        private string _stereoTypeHierarchy;
        #endregion Fields
    }
}
