/*
 * Mirrors the semantic data of a single package-import link for binding: name, import kind,
 * query-only flag, stereotype, and the exported and importing package ids. It keeps these in step
 * with a PackageImportLinkSingleSemanticViewData. CopyFromViewData pushes incoming view data
 * through the property setters, so each changed value raises its own notification. CopyToViewData
 * writes the editable values back out. The public setters rerun Validate before they notify, and
 * GetObservedEntityIds reports the ids the model depends on.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    //! Non-abstract specialization of the ValidatingViewModel class
    [ViewModel(typeof(PackageImportLinkSingleSemanticViewData))]
    public class PackageImportLinkSingleSemanticViewModel 
            :
                ValidatingViewModel
        
    {
        private string _stereoTypeName;

        #region StereoTypeName

        /// <summary>
        /// Only code inside this assembly can set it. The value is filled from view data by
        /// CopyFromViewData and is never written back by CopyToViewData.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                // A notification fires only on a real difference, so reloading the same string is
                // silent. Unlike the public setters further down, this one does not call Validate.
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
            internal set
            {
                // The old id is kept so it can be compared after the field is overwritten. The
                // field always takes the new value, even when no notification follows.
                var oldValue = _stereoTypeId; 
                _stereoTypeId = value;
                // A notification fires when an id appears where there was none, or when the old id
                // is not EqualsIgnoreVersion to the new one. Null replacing null is silent. An id
                // that EqualsIgnoreVersion treats as equal still replaces the stored one, but
                // without a notification.
                if (oldValue == null && _stereoTypeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                { 
                    FirePropertyChanged("StereoTypeId"); 
                }
            }
        }

        #endregion
        /// <summary>
        /// The cast throws InvalidCastException if a different ViewData type is passed. Every value
        /// goes through its setter, so each one that changes raises a notification, and the public
        /// ones also revalidate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            PackageImportLinkSingleSemanticViewData structuredViewData = (PackageImportLinkSingleSemanticViewData)viewData;

            StereoTypeName = structuredViewData.StereoTypeName;
            StereoTypeId = structuredViewData.StereoTypeId;
            Name = structuredViewData.Name;
            Kind = structuredViewData.Kind;
            IsQueryOnly = structuredViewData.IsQueryOnly;
            ExportedPackageId = structuredViewData.ExportedPackageId;
            PackageImportingPackageId = structuredViewData.PackageImportingPackageId;
        }

        /// <summary>
        /// This is a lazy iterator. It yields the model's own EntityId, then the stereotype,
        /// exported-package and importing-package ids, skipping any that are null. With all four
        /// null, the sequence is empty.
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
        /// Rebuilds the error state of every property in turn. Each public setter calls this after
        /// storing its value, so changing one property rechecks all seven.
        /// </summary>
        protected override void Validate()
        { 
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateKind();
            ValidateName();
            ValidateIsQueryOnly();
            ValidateExportedPackageId();
            ValidatePackageImportingPackageId();
        }
        /// <summary>
        /// Each per-property check in this class passes a null message under the property's name.
        /// As written, none of them places a condition on the value.
        /// </summary>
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
        /// Writes back the five publicly settable values. The stereotype name and id on the view
        /// data are left as they were.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            PackageImportLinkSingleSemanticViewData scriptingViewData = (PackageImportLinkSingleSemanticViewData)viewData;

            scriptingViewData.Name = Name;
            scriptingViewData.Kind = Kind;
            scriptingViewData.ExportedPackageId = ExportedPackageId;
            scriptingViewData.PackageImportingPackageId = PackageImportingPackageId;
            scriptingViewData.IsQueryOnly = IsQueryOnly;
        }
		
		#region Kind

        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind _kind;
        
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind Kind
		{
            get { return _kind; }
			set
			{
                if (_kind != value)
                {
                    _kind = value;
					// Validation runs before the notification, so listeners reacting to Kind
					// already see validation state that reflects the new value.
					Validate();
					FirePropertyChanged("Kind");
				}
			}
		}

		#endregion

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

        private void ValidateName()
        {
            string validationMessage = null;
            SetValidationError("Name", validationMessage);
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
                // Validate runs on every assignment here, even when the new id is judged equal and
                // no notification fires.
                Validate();
                if (oldValue == null && _exportedPackageId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_exportedPackageId))
                { 
                    FirePropertyChanged("ExportedPackageId"); 
                }
            }
        }

        #endregion
        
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
                if (oldValue == null && _packageImportingPackageId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_packageImportingPackageId))
                { 
                    FirePropertyChanged("PackageImportingPackageId"); 
                }
            }
        }

        #endregion

        private bool _isQueryOnly;
        
        #region IsQueryOnly

        public bool IsQueryOnly
        {
            get { return _isQueryOnly; }
            set 
            { 
                // Only an actual flip of the flag revalidates and notifies. Setting true over true
                // does nothing.
                if (_isQueryOnly != value)
                {
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        #endregion
        /// <summary>
        /// Same pattern as the other checks: a null message recorded under ExportedPackageId.
        /// </summary>
        private void ValidateExportedPackageId()
        {
            string validationMessage = null;
            SetValidationError("ExportedPackageId", validationMessage);
        }

        private void ValidatePackageImportingPackageId()
        {
            string validationMessage = null;
            SetValidationError("PackageImportingPackageId", validationMessage);
        }

        private void ValidateIsQueryOnly()
        {
            string validationMessage = null;
            SetValidationError("IsQueryOnly", validationMessage);
        }
    }

}
