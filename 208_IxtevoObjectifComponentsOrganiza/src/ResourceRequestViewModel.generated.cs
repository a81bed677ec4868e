/*
 * Represents a resource request with a name, a stereotype name, a stereotype id and a stereotype
 * hierarchy, filled from a ResourceRequestViewData. Name and StereoTypeHierarchy have public
 * setters that rerun the whole Validate pass before raising their change events. StereoTypeName
 * and StereoTypeId can be set only inside the assembly and do not validate. The model gives the
 * framework both its own entity id and the stereotype id to observe, and reports itself as a
 * reference view model.
 */
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>View model for ResourceRequestViewData</summary>
    [ViewModel( typeof( ResourceRequestViewData ) )]
    public partial class ResourceRequestViewModel : ValidatingViewModel
    {
        #region Properties

        private string _name;
        private string _stereoTypeName;
        /// <summary>
        /// Held as an EntityId reference. Its setter decides whether it changed by comparing ids
        /// while ignoring version.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

        private string _stereoTypeHierarchy;


        #region Properties with ViewData counterparts

        /// <inheritdoc cref = "ResourceRequestViewData"/>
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

        /// <inheritdoc cref = "ResourceRequestViewData"/>
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            
            internal set
            {
                // The new value is always stored, even when no event follows, so the field ends up
                // holding the latest reference along with its version.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

                bool hasOldValue = oldValue != null;
                bool hasNewValue = _stereoTypeId != null;

                // Worked cases: null to an id, or an id to null, differ in presence and notify.
                // Null to null does not notify. An id to an id notifies only when
                // EqualsIgnoreVersion is false, so the same entity at another version is stored
                // silently.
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
        /// <inheritdoc cref = "ResourceRequestViewData"/>
        public string Name
        {
            get
            {
                return _name;
            }
            
            set
            {
                if ( _name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    // Validate runs before the event, so listeners see fresh validation results.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <inheritdoc cref = "ResourceRequestViewData"/>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            
            set
            {
                if ( _stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        #endregion Properties with ViewModel counterparts
        #endregion Properties

        #region Validation
        /// <summary>
        /// Validates the view model.</summary>
        protected override void Validate()
        {
            // Each validator passes null as the error for its own property name. The call order
            // has no visible effect while none of them reports an error.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }
        #endregion Validation

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            
            this.SetValidationError ( "StereoTypeName", validationError );
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            
            this.SetValidationError ( "StereoTypeId", validationError );
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            
            this.SetValidationError ( "StereoTypeHierarchy", validationError );
        }

        private void ValidateName()
        {
            string validationError = null;

            this.SetValidationError ( "Name", validationError );
        }


        /// <inheritdoc />
        protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData )
        {
            Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ResourceRequestViewData data =  ( Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ResourceRequestViewData ) viewData;
            // Name and StereoTypeHierarchy go through validating setters, so one load can run
            // Validate up to twice. The two stereotype fields in between use internal setters that
            // do not validate.
            this.Name = data.Name;

            this.StereoTypeName = data.StereoTypeName;

            this.StereoTypeId = data.StereoTypeId;

            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <inheritdoc />
        protected override void CopyToViewData(RiaFramework.RiaViewData.ViewData viewData )
        {
            // The cast throws InvalidCastException when given a view data of another type.
            Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ResourceRequestViewData data =  ( Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ResourceRequestViewData ) viewData;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this model's id and then the stereotype id, each only when non-null. The
            // framework therefore receives zero, one or two ids to observe.
            if ( this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if ( StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <inheritdoc />
        public override bool IsReferenceViewModel => true;
    }
}
