/*
 * Exposes a use-case derived slice as bindable values filled from view data. CopyFromViewData
 * copies the name, stereotype name, requirement id, stereotype id and stereotype hierarchy through
 * internal setters, each of which notifies only on a real change. Entity ids count as changed only
 * when the entity differs, ignoring version. The observed ids are the own id, the requirement id
 * and the stereotype id, and the deviance command context is the requirement id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(UseCaseDerivedSliceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic)]
    public class UseCaseDerivedSliceViewModel : ViewModel
    {
        #region Fields

        private string _name;
        private string _stereoTypeName;
        private EntityId _requirementId;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        #endregion

        #region Properties

        public String Name
        {
            get
            {
                return this._name;
            }
            internal set
            {
                // String inequality compares by value, so copying an equal string fires nothing.
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId RequirementId
        {
            get
            {
                return this._requirementId;
            }
            internal set
            {
                EntityId oldValue = this._requirementId;
                this._requirementId = value;
                // Notifies for null to id, or for a different entity. A new version of the same
                // entity is stored but fires nothing, and null to null fires nothing.
                if( ( oldValue == null && this._requirementId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion( this._requirementId )))
                {
                    this.FirePropertyChanged("RequirementId");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            internal set
            {
                EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                // Same rule as RequirementId: a version-only change updates the field silently.
                if ((oldValue == null && this._stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get
            {
                return this._stereoTypeHierarchy;
            }
            internal set
            {
                if (this._stereoTypeHierarchy != value)
                {
                    this._stereoTypeHierarchy = value;
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        #endregion

        #region Constructors

        public UseCaseDerivedSliceViewModel()
            : base()
        {
        }

        #endregion

        #region ViewModel

        /// <summary>
        /// There is no validation because the base is ViewModel, so each assignment only fires its
        /// own event when the value differs.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            UseCaseDerivedSliceViewData view = (UseCaseDerivedSliceViewData)viewData;
            this.Name = view.Name;
            this.StereoTypeName = view.StereoTypeName;
            this.RequirementId = view.RequirementId;
            this.StereoTypeId = view.StereoTypeId;
            this.StereoTypeHierarchy = view.StereoTypeHierarchy;
        }

        /// <summary>
        /// Yields up to three ids in a fixed order, skipping each one that is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (RequirementId != null)
                yield return RequirementId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Always yields exactly one element, which is null if no requirement id has been
            // copied in.
            yield return RequirementId;
        }

        #endregion
    }
}
