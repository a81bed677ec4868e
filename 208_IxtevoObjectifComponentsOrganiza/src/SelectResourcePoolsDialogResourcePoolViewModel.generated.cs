/*
 * Models a resource pool leaf in the selection tree, holding a name, a stereotype name, a
 * stereotype id and a stereotype hierarchy, all filled from a
 * SelectResourcePoolsDialogResourcePoolViewData. Every setter is internal and raises a
 * property-changed event only when the value actually changes. The stereotype id is compared while
 * ignoring version. The type declares no child collections and overrides neither GetChildren nor
 * AddChild, so child handling falls to the base ViewModel.
 */
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>View model for SelectResourcePoolsDialogResourcePoolViewData</summary>
    [ViewModel( typeof( SelectResourcePoolsDialogResourcePoolViewData ) )]
    public partial class SelectResourcePoolsDialogResourcePoolViewModel : ViewModel
    {
        #region Properties

        private string _name;
        private string _stereoTypeName;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

        private string _stereoTypeHierarchy;


        #region Properties with ViewData counterparts

        /// <inheritdoc cref = "SelectResourcePoolsDialogResourcePoolViewData"/>
        public string Name
        {
            get
            {
                return _name;
            }
            
            internal set
            {
                // Ordinal string comparison, so assigning an equal value, including null to null,
                // raises no event.
                if ( _name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <inheritdoc cref = "SelectResourcePoolsDialogResourcePoolViewData"/>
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

        /// <inheritdoc cref = "SelectResourcePoolsDialogResourcePoolViewData"/>
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            
            internal set
            {
                // The new id is always stored. An event fires only when presence changes (null
                // versus non-null), or when both are set and EqualsIgnoreVersion reports a
                // difference. The same id at a newer version updates the field silently.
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
        /// <inheritdoc cref = "SelectResourcePoolsDialogResourcePoolViewData"/>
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

        /// <summary>
        /// A partial method that no declaration of the class gives a body is removed together with
        /// its calls. The constructor call then does nothing.
        /// </summary>
        partial
        void InitFields();

        /// <summary>
        /// Initialize a new SelectResourcePoolsDialogResourcePoolViewModel instance.</summary>
        public SelectResourcePoolsDialogResourcePoolViewModel()
        {
            InitFields();
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData )
        {
            // A view data of any other type makes this cast throw InvalidCastException before
            // anything is assigned.
            Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.SelectResourcePoolsDialogResourcePoolViewData data =  ( Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.SelectResourcePoolsDialogResourcePoolViewData ) viewData;
            this.Name = data.Name;

            this.StereoTypeName = data.StereoTypeName;

            this.StereoTypeId = data.StereoTypeId;

            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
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
