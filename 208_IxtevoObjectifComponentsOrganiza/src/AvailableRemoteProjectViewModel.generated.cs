/*
 * Holds the fields of one remote project that can be offered for selection, fills them from an
 * AvailableRemoteProjectViewData, and raises change notifications for binding. Each public setter
 * that receives a different value stores it, reruns the whole Validate pass, and only then raises
 * its property-changed event. CopyFromViewData assigns through those setters, so each field that
 * really changes costs one validation pass and one event. Every per-property validator passes a
 * null error for its own property name. CopyToViewData writes property values back into a view
 * data of the same type, and GetObservedEntityIds tells the framework which entity this model
 * follows.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>View model for AvailableRemoteProjectViewData</summary>
    [ViewModel( typeof( AvailableRemoteProjectViewData ) )]
    public partial class AvailableRemoteProjectViewModel : ValidatingViewModel
    {
        #region Properties

        /// <summary>
        /// Backing fields start as null, Guid.Empty and false. They change only through the
        /// properties below, which CopyFromViewData also uses.
        /// </summary>
        private string _name;
        private System.Guid _remoteProjectUuid;
        private bool _isSelected;
        private string _stereoTypeHierarchy;
        private string _parentOrganizationName;
        private string _geographicalRegionName;
        private string _projectShortName;


        #region Properties with ViewData counterparts

        /// <inheritdoc cref = "AvailableRemoteProjectViewData"/>
        public string Name
        {
            get
            {
                return _name;
            }
            
            set
            {
                // String inequality is an ordinal value comparison, and null equals null.
                // Assigning the current value therefore skips both validation and the change
                // event.
                if ( _name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    // Validate runs before the event, so a listener that reacts to the change
                    // already sees the refreshed validation state of every property.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <inheritdoc cref = "AvailableRemoteProjectViewData"/>
        public System.Guid RemoteProjectUuid
        {
            get
            {
                return _remoteProjectUuid;
            }
            
            set
            {
                // Guid compares by value, so assigning an equal Guid raises no event.
                if ( _remoteProjectUuid != value)
                {
                    System.Guid oldValue = _remoteProjectUuid;
                    _remoteProjectUuid = value;
                    Validate();
                    FirePropertyChanged("RemoteProjectUuid");
                }
            }
        }

        /// <inheritdoc cref = "AvailableRemoteProjectViewData"/>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            
            set
            {
                if ( _isSelected != value)
                {
                    bool oldValue = _isSelected;
                    _isSelected = value;
                    Validate();
                    FirePropertyChanged("IsSelected");
                }
            }
        }

        /// <inheritdoc cref = "AvailableRemoteProjectViewData"/>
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

        /// <inheritdoc cref = "AvailableRemoteProjectViewData"/>
        public string ParentOrganizationName
        {
            get
            {
                return _parentOrganizationName;
            }
            
            set
            {
                if ( _parentOrganizationName != value)
                {
                    string oldValue = _parentOrganizationName;
                    _parentOrganizationName = value;
                    Validate();
                    FirePropertyChanged("ParentOrganizationName");
                }
            }
        }

        /// <inheritdoc cref = "AvailableRemoteProjectViewData"/>
        public string GeographicalRegionName
        {
            get
            {
                return _geographicalRegionName;
            }
            
            set
            {
                if ( _geographicalRegionName != value)
                {
                    string oldValue = _geographicalRegionName;
                    _geographicalRegionName = value;
                    Validate();
                    FirePropertyChanged("GeographicalRegionName");
                }
            }
        }

        /// <inheritdoc cref = "AvailableRemoteProjectViewData"/>
        public string ProjectShortName
        {
            get
            {
                return _projectShortName;
            }
            
            set
            {
                if ( _projectShortName != value)
                {
                    string oldValue = _projectShortName;
                    _projectShortName = value;
                    Validate();
                    FirePropertyChanged("ProjectShortName");
                }
            }
        }

        #endregion Properties with ViewData counterparts

        #endregion Properties

        #region Validation
        /// <summary>
        /// Validates the view model.</summary>
        protected override void Validate()
        {
            // Runs every per-property validator in a fixed order. Each one calls
            // SetValidationError for its own property name, so a full pass touches all seven names
            // every time any property changes.
            ValidateName();
            ValidateRemoteProjectUuid();
            ValidateIsSelected();
            ValidateStereoTypeHierarchy();
            ValidateParentOrganizationName();
            ValidateGeographicalRegionName();
            ValidateProjectShortName();
        }
        #endregion Validation

        private void ValidateName()
        {
            // Null is passed as the error for Name. The call is still made on every pass, so
            // whatever is recorded under Name is overwritten with null.
            string validationError = null;
            
            this.SetValidationError ( "Name", validationError );
        }

        private void ValidateRemoteProjectUuid()
        {
            string validationError = null;
            
            this.SetValidationError ( "RemoteProjectUuid", validationError );
        }

        private void ValidateIsSelected()
        {
            string validationError = null;

            this.SetValidationError ( "IsSelected", validationError );
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            
            this.SetValidationError ( "StereoTypeHierarchy", validationError );
        }

        private void ValidateParentOrganizationName()
        {
            string validationError = null;
            
            this.SetValidationError ( "ParentOrganizationName", validationError );
        }

        private void ValidateGeographicalRegionName()
        {
            string validationError = null;
            
            this.SetValidationError ( "GeographicalRegionName", validationError );
        }

        private void ValidateProjectShortName()
        {
            string validationError = null;
            
            this.SetValidationError ( "ProjectShortName", validationError );
        }


        /// <inheritdoc />
        protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData )
        {
            // A direct cast is used, so a view data of any other type throws InvalidCastException
            // before any field is assigned.
            Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.AvailableRemoteProjectViewData data =  ( Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.AvailableRemoteProjectViewData ) viewData;
            // Each assignment goes through the public setter. Only fields whose value differs
            // trigger Validate and a change event.
            this.Name = data.Name;

            this.RemoteProjectUuid = data.RemoteProjectUuid;

            this.IsSelected = data.IsSelected;

            this.StereoTypeHierarchy = data.StereoTypeHierarchy;

            this.ParentOrganizationName = data.ParentOrganizationName;

            this.GeographicalRegionName = data.GeographicalRegionName;
            
            // A null or empty region from the view data is replaced with the localized text for
            // key ProjectDialog_GeographicalRegionName_Placeholder. Because this second assignment
            // also goes through the setter, it runs Validate and raises a change event again.
            if (string.IsNullOrEmpty(this.GeographicalRegionName))
            {
                this.GeographicalRegionName = LocalizationService.Localize("ProjectDialog_GeographicalRegionName_Placeholder").ToString();
            }
        }

        /// <inheritdoc />
        protected override void CopyToViewData(RiaFramework.RiaViewData.ViewData viewData )
        {
            // Same cast as in CopyFromViewData. A view data of another type throws
            // InvalidCastException before anything is written.
            Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.AvailableRemoteProjectViewData data =  ( Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.AvailableRemoteProjectViewData ) viewData;
            data.Name = Name;
            data.RemoteProjectUuid = RemoteProjectUuid;
            data.IsSelected = IsSelected;
            data.StereoTypeHierarchy = StereoTypeHierarchy;
            data.ParentOrganizationName = ParentOrganizationName;
            data.GeographicalRegionName = GeographicalRegionName;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The iterator is lazy and runs only when the caller enumerates. It yields nothing
            // when the model has no entity id, and exactly that one id otherwise.
            if ( this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}
