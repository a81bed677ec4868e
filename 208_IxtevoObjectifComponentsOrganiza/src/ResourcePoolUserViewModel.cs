using System.Collections.Generic;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>
    /// Represents a view of a resource user in a resource pool in an organization
    /// </summary>
    [ViewModel(typeof(ResourcePoolUserViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ResourcePoolUserViewModel : ViewModel
    {

        /// <summary>
        /// Default constructor for data binding
        /// </summary>
        public ResourcePoolUserViewModel() { }

        private string _stereoTypeName;

        /// <summary>
        /// StereoTypeName
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private EntityId _stereoTypeId;

        /// <summary>
        /// StereoTypeId
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // Use version independent equals. StereoTypeId can be referred to with different versions
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                // Only notifies on a real change, ignoring version. Going from a value to null
                // still notifies, while null to null does not.
                if ((oldStereoTypeId == null && _stereoTypeId != null) || (oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Copies the data from a ViewData
        /// </summary>
        /// <param name="viewData">ViewData object</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ResourcePoolUserViewData)viewData;

            this.StereoTypeName = data.StereoTypeName;
            // StereoTypeId and UserId are both watched ids, so they must be set here for
            // GetObservedEntityIds to report them.
            this.StereoTypeId = data.StereoTypeId;
            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
            this.Name = data.Name;
            this.UserId = data.UserId;
        }

        /// <summary>
        /// Returns a list of entity id's observed by this view model
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The list is filled before the first yield. For example, with all three ids set the
            // sequence holds EntityId, then StereoTypeId, then UserId; null ids are left out.
            var observedEntityIds = new List<EntityId>();

            if (EntityId != null)
            {
                observedEntityIds.Add(EntityId);
            }
            if (StereoTypeId != null)
            {
                observedEntityIds.Add(StereoTypeId);
            }
            if (UserId != null)
            {
                observedEntityIds.Add(UserId);
            }

            foreach (EntityId observedEntityId in observedEntityIds)
            {
                yield return observedEntityId;
            }
        }

        private string _stereoTypeHierarchy;

        /// <summary>
        /// StereoTypeHierarchy
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private string _name;

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        private EntityId _userId;

        /// <summary>
        /// UserId
        /// </summary>
        public EntityId UserId
        {
            get
            {
                return _userId;
            }
            internal set
            {
                // Use version independent equals. UserId can be referred to with different versions
                var oldUserId = _userId;
                _userId = value;
                // Only notifies on a real change, ignoring version, so a user id that differs only
                // in version raises nothing.
                if ((oldUserId == null && _userId != null) || (oldUserId != null && !oldUserId.EqualsIgnoreVersion(_userId)))
                {
                    FirePropertyChanged("UserId");
                }
            }
        }

        /// <summary>
        /// Collect all EntityId members of this view model that point to other entities.
        /// </summary>
        /// <returns>List of entity id objects</returns>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields UserId even when it is null, unlike GetObservedEntityIds, which skips null
            // ids.
            yield return UserId;
        }

        /// <summary>
        /// A flag indicating whether this view model is a reference object that points to a persistent entity.
        /// </summary>
        public override bool IsReferenceViewModel
        {
            // Always true: every instance is treated as a reference to a persistent entity.
            get { return true; }
        }
    }
}
