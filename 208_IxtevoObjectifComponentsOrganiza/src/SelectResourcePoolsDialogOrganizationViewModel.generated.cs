/*
 * Models an organization node in the resource pool selection tree. It holds a name and stereotype
 * data, plus two child collections: nested organizations of this same type, and resource pools.
 * CopyFromViewData first loads the scalar fields through internal setters, which raise events only
 * on change, then syncs both collections from the view data. AddChild routes framework-attached
 * children into the matching collection by property name, and GetChildren lists them back out in
 * the same order. No setter runs validation.
 */
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>View model for SelectResourcePoolsDialogOrganizationViewData</summary>
    [ViewModel( typeof( SelectResourcePoolsDialogOrganizationViewData ) )]
    public partial class SelectResourcePoolsDialogOrganizationViewModel : ViewModel
    {
        #region Properties

        private string _name;
        private string _stereoTypeName;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

        private string _stereoTypeHierarchy;


        #region Properties with ViewData counterparts

        /// <inheritdoc cref = "SelectResourcePoolsDialogOrganizationViewData"/>
        public string Name
        {
            get
            {
                return _name;
            }
            
            internal set
            {
                // Ordinal string comparison, so equal values, including null to null, raise no
                // event.
                if ( _name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <inheritdoc cref = "SelectResourcePoolsDialogOrganizationViewData"/>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            
            internal set
            {
                if ( _stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <inheritdoc cref = "SelectResourcePoolsDialogOrganizationViewData"/>
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            
            internal set
            {
                // Stores the new reference first, then decides whether to notify. For example, old
                // id A and new id A at another version compare equal under EqualsIgnoreVersion, so
                // no event fires even though the field is updated. A change between null and
                // non-null always notifies.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

                bool hasOldValue = oldValue != null;
                bool hasNewValue = _stereoTypeId != null;

                bool hasChangedValue = hasOldValue != hasNewValue;

                if (!hasChangedValue && hasOldValue)
                {
                    if ( !oldValue.EqualsIgnoreVersion ( _stereoTypeId ) )
                    {
                        hasChangedValue = true;
                    }
                }

                if ( hasChangedValue )
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        #endregion Properties with ViewData counterparts

        #region Properties with ViewModel counterparts
        /// <inheritdoc cref = "SelectResourcePoolsDialogOrganizationViewData"/>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            
            internal set
            {
                if ( _stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        #endregion Properties with ViewModel counterparts
        #endregion Properties

        #region Child properties without backing field

        partial
        void InitFields();

        /// <inheritdoc />
        protected override List<ViewModel> GetChildren()
        {
            // Organizations are appended before resource pools, the same order SubElements uses.
            List<ViewModel> childViewModels = base.GetChildren();

            childViewModels.AddRange ( _childOrganizations.Cast<ViewModel>() );

            childViewModels.AddRange ( _resourcePools.Cast<ViewModel>() );

            return childViewModels;
        }

        /// <inheritdoc />
        protected override void AddChild(ViewModel childViewModel, string propertyName )
        {
            // Routes by the property name the framework supplies. A child whose type does not
            // match its collection makes the cast throw InvalidCastException.
            if ( propertyName == "ChildOrganizations")
            {
                _childOrganizations.Add ( ( SelectResourcePoolsDialogOrganizationViewModel ) childViewModel );
            }
            else if ( propertyName == "ResourcePools")
            {
                _resourcePools.Add ( ( SelectResourcePoolsDialogResourcePoolViewModel ) childViewModel );
            }
            else
            {
                base.AddChild ( childViewModel, propertyName );
            }

            // The parent is set after storing, on every branch.
            childViewModel.SetParentViewModel ( this );
        }

        #endregion Child properties without backing field

        /// <summary>
        /// Initialize a new SelectResourcePoolsDialogOrganizationViewModel instance.</summary>
        public SelectResourcePoolsDialogOrganizationViewModel()
        {
            // InitFields creates ChildOrganizations, ResourcePools and SubElements. Those
            // properties stay null until it has run.
            InitFields();
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData )
        {
            Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.SelectResourcePoolsDialogOrganizationViewData data =  ( Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.SelectResourcePoolsDialogOrganizationViewData ) viewData;
            this.Name = data.Name;

            this.StereoTypeName = data.StereoTypeName;

            this.StereoTypeId = data.StereoTypeId;

            this.StereoTypeHierarchy = data.StereoTypeHierarchy;

            // Scalars are set first, then organizations, then pools. This model is passed as owner
            // for the synced entries.
            this._childOrganizations.CopyFromViewDataCollection ( this, data.ChildOrganizations );

            this._resourcePools.CopyFromViewDataCollection ( this, data.ResourcePools );
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this model's id and then the stereotype id, each only when non-null.
            if ( this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if ( StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
