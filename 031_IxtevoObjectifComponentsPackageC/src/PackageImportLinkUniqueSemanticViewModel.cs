/*
 * Holds the semantic side of a package-import link, which the unique-part view model owns as its
 * PackageImport child. Its data are the name, import kind, stereotype, and exported and importing
 * package ids. CopyFromViewData loads these from PackageImportLinkUniqueSemanticViewData through
 * the setters, and CopyToViewData writes back everything except StereoTypeName. Public setters
 * store the value, rerun Validate over every property, then notify. The id properties detect
 * change with EqualsIgnoreVersion.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    //! Non-abstract specialization of the ValidatingViewModel class
    [ViewModel(typeof(PackageImportLinkUniqueSemanticViewData))]
    public class PackageImportLinkUniqueSemanticViewModel 
            :
                ValidatingViewModel
        
    {

        private string _stereoTypeName;
        
        #region StereoTypeName

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Internal, and it does not revalidate. A change only raises the notification.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        #endregion
        
        private EntityId _stereoTypeId;
        
        #region StereoTypeId

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            // Unlike the stereotype id on the single-semantic model, this setter is public and
            // calls Validate on every assignment, changed or not.
            set
            {
                var oldValue = _stereoTypeId; 
                _stereoTypeId = value;
                Validate();
                // Null replacing null is silent. An id that EqualsIgnoreVersion treats as equal
                // still replaces the stored one, but without a notification.
                if (oldValue == null && _stereoTypeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                { 
                    FirePropertyChanged("StereoTypeId"); 
                }
            }
        }

        #endregion
        protected override void CopyFromViewData(ViewData viewData)
        {
            PackageImportLinkUniqueSemanticViewData structuredViewData = (PackageImportLinkUniqueSemanticViewData)viewData;

            // Loading in this order runs Validate three to five times. The three id setters always
            // call it, while Name and Kind call it only when their value changes. StereoTypeName
            // never does.
            Name = structuredViewData.Name;
            StereoTypeName = structuredViewData.StereoTypeName;
            StereoTypeId = structuredViewData.StereoTypeId;
            Kind = structuredViewData.Kind;
            ExportedPackageId = structuredViewData.ExportedPackageId;
            PackageImportingPackageId = structuredViewData.PackageImportingPackageId;
        }

        /// <summary>
        /// Lazily yields EntityId, then the stereotype, exported-package and importing-package ids,
        /// skipping nulls. With all four null, the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (ExportedPackageId != null)
            {
                yield return ExportedPackageId;
            }
            if (PackageImportingPackageId != null)
            {
                yield return PackageImportingPackageId;
            }
            
        }
        /// <summary>
        /// Runs six checks, one for each property except the ones shown below without a caller.
        /// Every public setter calls this method, so one change rechecks the whole model.
        /// </summary>
        protected override void Validate()
        { 
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateKind();
            ValidateName();
            ValidateExportedPackageId();
            ValidatePackageImportingPackageId();
        }
        private void ValidateStereoTypeName()
        {
            string validationMessage = null;
            SetValidationError("StereoTypeName", validationMessage);
        }

        private void ValidateStereoTypeId()
        {
            string validationMessage = null;
            SetValidationError("StereoTypeId", validationMessage);
        }

        /// <summary>
        /// Writes back five values, including StereoTypeId. StereoTypeName stays as it was on the
        /// view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            PackageImportLinkUniqueSemanticViewData scriptingViewData = (PackageImportLinkUniqueSemanticViewData)viewData;

            scriptingViewData.Name = Name;
            scriptingViewData.StereoTypeId = StereoTypeId;
            scriptingViewData.Kind = Kind;
            scriptingViewData.ExportedPackageId = ExportedPackageId;
            scriptingViewData.PackageImportingPackageId = PackageImportingPackageId;
        }

		private EntityId _exportedPackageId;
		
		#region ExportedPackageId

		public EntityId ExportedPackageId
		{
			get { return _exportedPackageId; }
			set
			{
                var oldValue = _exportedPackageId; 
				_exportedPackageId = value;
				// Validation precedes the change test, so it runs even when the id is judged
				// equal.
				Validate();
                if (oldValue == null && _exportedPackageId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_exportedPackageId))
                { 
                    FirePropertyChanged("ExportedPackageId"); 
                }
			}
		}

		#endregion

        /// <summary>
        /// Records a null message under the key PackageImportName.
        /// </summary>
        private void ValidatePackageImportName()
        {
            string validationMessage = null;
            SetValidationError("PackageImportName", validationMessage);
        }

		private EntityId _packageImportingPackageId;
		
		#region PackageImportingPackageId

		public EntityId PackageImportingPackageId
		{
			get { return _packageImportingPackageId; }
			set
			{
                var oldValue = _packageImportingPackageId; 
				_packageImportingPackageId = value;
				Validate();
                // Notifies on a null-to-id change or on any id the old one is not
                // EqualsIgnoreVersion to.
                if (oldValue == null && _packageImportingPackageId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_packageImportingPackageId))
                { 
                    FirePropertyChanged("PackageImportingPackageId"); 
                }
			}
		}

		#endregion

        private void ValidateExportedPackageId()
        {
            string validationMessage = null;
            SetValidationError("ExportedPackageId", validationMessage);
        }

		#region Kind

        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind _kind;
        
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind Kind
		{
            get { return _kind; }
			set
			{
                // The enum values are compared directly, so only a different ImportKind
                // revalidates and notifies.
                if (_kind != value)
                {
                    _kind = value;
					Validate();
					FirePropertyChanged("Kind");
				}
			}
		}

		#endregion

        private void ValidatePackageImportingPackageId()
        {
            string validationMessage = null;
            SetValidationError("PackageImportingPackageId", validationMessage);
        }

        private void ValidateKind()
        {
            string validationMessage = null;
            SetValidationError("Kind", validationMessage);
        }

        private string _name;
        
        #region Name

        public string Name
        {
            get { return _name; }
            set 
            { 
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        #endregion
        /// <summary>
        /// Records a null message under Name, so no condition is placed on the name.
        /// </summary>
        private void ValidateName()
        {
            string validationMessage = null;
            SetValidationError("Name", validationMessage);
        }
    }
}
