/*
 * Represents one resource that can be assigned to an activity: its name, several identifying ids,
 * daily available working time, pattern and inactive flags, the resource requests it belongs to,
 * and a child collection of project group memberships. Scalar values arrive from
 * AvailableActivityResourceViewData through their setters and go back in CopyToViewData.
 * Memberships live in a private ViewModelCollection that callers see only through a read-only
 * wrapper and that is filled by CopyFromViewDataCollection, CreateItemInMemberOfProjectGroups or
 * AddChild. Each applied change reruns Validate, whose checks all leave their errors null.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    
    [ViewModelAttribute(typeof(AvailableActivityResourceViewData))]
    public class AvailableActivityResourceViewModel : ValidatingViewModel
    {

        private string _name;

        private EntityId _projectUserId;

        private EntityId _projectGroupId;

        private EntityId _resourceRequestId;

        private EntityId _projectId;

        private bool _isPatternResource;

        private long _availableWorkingTimePerDay;

        private List<EntityId> _memberOfResourceRequestIds;

        private bool _isInactive;
        
        /// <summary>
        /// Property for property Name.
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                // Strings compare by value, so assigning an equal name does nothing at all.
                if (_name != value)
                {
                    this.OnPropertyChanging("Name");
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }

            }
        }
        
        /// <summary>
        /// Property for property ProjectUserId
        /// </summary>
        public EntityId ProjectUserId
        {
            get
            {
                return this._projectUserId;
            }

            // EntityId setters differ from the others: they always store the value and revalidate,
            // they raise no OnPropertyChanging, and they fire a notice only when the id goes from
            // null to non-null or oldValue.EqualsIgnoreVersion reports a different id.
            set
            {
                //Get oldValue for check if something is different later on.
                EntityId oldValue = this._projectUserId;
                
                //Set new value for later call of validate
                this._projectUserId = value;

                this.Validate();
                
                // Example: replacing null with an id fires, and replacing null with null stays
                // silent. An id replaced by one that EqualsIgnoreVersion treats as equal is stored
                // without a notice.
                if( (oldValue == null && this._projectUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._projectUserId)))
                {
                    this.FirePropertyChanged("ProjectUserId");
                }
            }
        }
        
        /// <summary>
        /// Property for property ProjectGroupId
        /// </summary>
        public EntityId ProjectGroupId
        {
            get
            {
                return this._projectGroupId;
            }

            // Same pattern as ProjectUserId: the store and Validate are unconditional, and the
            // notice depends on the null and EqualsIgnoreVersion test.
            set
            {
                //Get oldValue for check if something is different later on.
                EntityId oldValue = this._projectGroupId;
                
                //Set new value for later call of validate
                this._projectGroupId = value;

                this.Validate();
                
                if( (oldValue == null && this._projectGroupId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._projectGroupId)))
                {
                    this.FirePropertyChanged("ProjectGroupId");
                }
            }
        }
        
        /// <summary>
        /// Property for property ResourceRequestId
        /// </summary>
        public EntityId ResourceRequestId
        {
            get
            {
                return this._resourceRequestId;
            }

            // Same pattern as ProjectUserId, applied to the resource request id.
            set
            {
                //Get oldValue for check if something is different later on.
                EntityId oldValue = this._resourceRequestId;
                
                //Set new value for later call of validate
                this._resourceRequestId = value;

                this.Validate();
                
                if( (oldValue == null && this._resourceRequestId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._resourceRequestId)))
                {
                    this.FirePropertyChanged("ResourceRequestId");
                }
            }
        }
        
        /// <summary>
        /// Runs ten checks: one for each of the nine scalar properties plus one for the
        /// MemberOfProjectGroups collection. None sets a message, so each call clears every entry.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateName();
            this.ValidateProjectUserId();
            this.ValidateProjectGroupId();
            this.ValidateResourceRequestId();
            this.ValidateProjectId();
            this.ValidateAvailableWorkingTimePerDay();
            this.ValidateIsPatternResource();
            this.ValidateMemberOfResourceRequestIds();
            this.ValidateMemberOfProjectGroups();
            this.ValidateIsInactive();
        }
        
        private void ValidateName()
        {
            string validationError = null;

            this.SetValidationError("Name", validationError);
        }
        
        private void ValidateProjectUserId()
        {
            string validationError = null;

            this.SetValidationError("ProjectUserId", validationError);
        }
        
        private void ValidateProjectGroupId()
        {
            string validationError = null;

            this.SetValidationError("ProjectGroupId", validationError);
        }
        
        private void ValidateResourceRequestId()
        {
            string validationError = null;

            this.SetValidationError("ResourceRequestId", validationError);
        }
        
        /// <summary>
        /// Scalars pass through their setters, so each differing value revalidates and notifies.
        /// The membership collection is synced last from data.MemberOfProjectGroups, with this
        /// model passed as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (AvailableActivityResourceViewData)viewData;
            Name = data.Name;
            ProjectUserId = data.ProjectUserId;
            ProjectGroupId = data.ProjectGroupId;
            ResourceRequestId = data.ResourceRequestId;
            ProjectId = data.ProjectId;
            AvailableWorkingTimePerDay = data.AvailableWorkingTimePerDay;
            IsPatternResource = data.IsPatternResource;
            MemberOfResourceRequestIds = data.MemberOfResourceRequestIds;
            IsInactive = data.IsInactive;
            _memberOfProjectGroups.CopyFromViewDataCollection<AvailableActivityResourceProjectGroupMemberViewData>(this, data.MemberOfProjectGroups);
        }
        
        /// <summary>
        /// Writes every scalar back and replaces data.MemberOfProjectGroups with a collection built
        /// from the current child models, so memberships created or removed locally reach the view
        /// data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (AvailableActivityResourceViewData)viewData;
            data.Name = Name;
            data.ProjectUserId = ProjectUserId;
            data.ProjectGroupId = ProjectGroupId;
            data.ResourceRequestId = ResourceRequestId;
			data.ProjectId = ProjectId;
            data.AvailableWorkingTimePerDay = AvailableWorkingTimePerDay;
			data.IsPatternResource = IsPatternResource;
			data.MemberOfResourceRequestIds = MemberOfResourceRequestIds;
			data.IsInactive = IsInactive;
			data.MemberOfProjectGroups = _memberOfProjectGroups.GetViewDataCollection<AvailableActivityResourceProjectGroupMemberViewData>();
        }
        
        /// <summary>
        /// Yields EntityId, ProjectUserId, ProjectGroupId, ResourceRequestId and ProjectId in that
        /// order, skipping nulls. Ids inside MemberOfResourceRequestIds are not observed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if ( EntityId != null )
            {
                yield return EntityId;
            }

            if ( ProjectUserId != null)
            {
                yield return ProjectUserId;
            }

            if ( ProjectGroupId != null)
            {
                yield return ProjectGroupId;
            }

            if ( ResourceRequestId != null)
            {
                yield return ResourceRequestId;
            }

			if ( ProjectId != null)
            {
                yield return ProjectId;
            }
        }

        /// <summary>
        /// Backing store for the memberships. It is initialized at its declaration, so it already
        /// exists when the constructor wraps it.
        /// </summary>
        private readonly ViewModelCollection<AvailableActivityResourceProjectGroupMemberViewModel> _memberOfProjectGroups = new ViewModelCollection<AvailableActivityResourceProjectGroupMemberViewModel>();

        public AvailableActivityResourceViewModel()
        {
            // The wrapper lets callers read and observe the memberships but not change them.
            // Additions and removals go through the methods below and AddChild.
            MemberOfProjectGroups = new ReadOnlyObservableCollection<AvailableActivityResourceProjectGroupMemberViewModel>(_memberOfProjectGroups);
        }
        
        /// <summary>
        /// Property for property ProjectId.
        /// </summary>
        public EntityId ProjectId
        {
            get
            {
                return this._projectId;
            }

            // Same EntityId pattern as ProjectUserId: the id is stored and validated every time,
            // with a notice only on a real id change.
            set
            {
                //Get oldValue for check if something is different later on.
                EntityId oldValue = this._projectId;
                
                //Set new value for later call of validate
                this._projectId = value;

                this.Validate();
                
                if( (oldValue == null && this._projectId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._projectId)))
                {
                    this.FirePropertyChanged("ProjectId");
                }
            }
        }
        private void ValidateProjectId()
        {
            string validationError = null;

            this.SetValidationError("ProjectId", validationError);
        }
        
        /// <summary>
        /// Property for property AvailableWorkingTimePerDay
        /// </summary>
        public long AvailableWorkingTimePerDay
        {
            get
            {
                return this._availableWorkingTimePerDay;
            }

            set
            {
                // Longs compare by value; for example, assigning the current amount again returns
                // early without validation or notice.
                if (_availableWorkingTimePerDay != value)
                {
                    this.OnPropertyChanging("AvailableWorkingTimePerDay");
                    this._availableWorkingTimePerDay = value;
                    this.Validate();
                    this.FirePropertyChanged("AvailableWorkingTimePerDay");
                }

            }
        }
        
        /// <summary>
        /// Property for property IsPatternResource. This property is only used for readout. If IsPatternResource is true, then the resource represents a pattern resource in Ixtevo.Scheduling.
        /// </summary>
        public bool IsPatternResource
        {
            get
            {
                return this._isPatternResource;
            }

            set
            {
                if (_isPatternResource != value)
                {
                    this.OnPropertyChanging("IsPatternResource");
                    this._isPatternResource = value;
                    this.Validate();
                    this.FirePropertyChanged("IsPatternResource");
                }

            }
        }
        
        private void ValidateAvailableWorkingTimePerDay()
        {
            string validationError = null;

            this.SetValidationError("AvailableWorkingTimePerDay", validationError);
        }
        
        private void ValidateIsPatternResource()
        {
            string validationError = null;

			this.SetValidationError("IsPatternResource", validationError);
        }
        
        /// <summary>
        /// Property for property MemberOfResourceRequestIds. Contains all resource requests of the activity in which the resource is a member.
        /// </summary>
        public List<EntityId> MemberOfResourceRequestIds
        {
            get
            {
                return this._memberOfResourceRequestIds;
            }

            set
            {
                // Reference comparison: changing the contents of the held list raises no notice,
                // and only assigning a different list instance does.
                if (this._memberOfResourceRequestIds != value)
                {
                    this.OnPropertyChanging("MemberOfResourceRequestIds");
                    this._memberOfResourceRequestIds = value;
                    this.Validate();
                    this.FirePropertyChanged("MemberOfResourceRequestIds");
                }

            }
        }
        
        private void ValidateMemberOfResourceRequestIds()
        {
            string validationError = null;

			this.SetValidationError("MemberOfResourceRequestIds", validationError);
        }
        
        public ReadOnlyObservableCollection<AvailableActivityResourceProjectGroupMemberViewModel> MemberOfProjectGroups
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Use to create new ViewModel instances the ViewModel and the ViewData will not be initialized from database. This will cause all/most attributes to have default values or be null. Especially mandatory attributes might not be present and should be set afterwards.
        /// </summary>
        /// <returns>A new instance for the collection.</returns>
        public AvailableActivityResourceProjectGroupMemberViewModel CreateItemInMemberOfProjectGroups(bool localInitialization)
        {
            AvailableActivityResourceProjectGroupMemberViewModel item;

            // When true, the item is built in memory and InitNew receives this model's EntityId
            // and the model itself. When false, ViewModelService.InitViewModel creates it with
            // this model and 0 as arguments.
            if ( localInitialization )
            {
                item = new AvailableActivityResourceProjectGroupMemberViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<AvailableActivityResourceProjectGroupMemberViewModel>(this, 0);
            }

            // Both branches add the item with this model as owner before returning it, so the
            // caller gets an item that MemberOfProjectGroups already lists.
            this._memberOfProjectGroups.Add(this, item);
            return item;
        }
        
        public void RemoveItemFromMemberOfProjectGroups(AvailableActivityResourceProjectGroupMemberViewModel item)
        {
            // Removes the item from the private store only; the read-only wrapper reflects the
            // removal.
            this._memberOfProjectGroups.Remove(item);
        }
        
        private void ValidateMemberOfProjectGroups()
        {
            string validationError = null;

            this.SetValidationError("MemberOfProjectGroups", validationError);
        }
        
        /// <summary>
        /// Appends every membership item to the base children, so callers of GetChildren see the
        /// memberships along with the base class's children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_memberOfProjectGroups.Cast<ViewModel>());
			return children;
		}
        
        /// <summary>
        /// Property for property IsInactive
        /// </summary>
        public bool IsInactive
        {
            get
            {
                return this._isInactive;
            }

            set
            {
                if (_isInactive != value)
                {
                    this.OnPropertyChanging("IsInactive");
                    this._isInactive = value;
                    this.Validate();
                    this.FirePropertyChanged("IsInactive");
                }

            }
        }
        
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
	        // A child announced for "MemberOfProjectGroups" goes into the membership store, and
	        // any other property name goes to the base class. In both cases the child's parent is
	        // then set to this model.
	        if (propertyName == "MemberOfProjectGroups")
	        {
	            _memberOfProjectGroups.Add((AvailableActivityResourceProjectGroupMemberViewModel)childViewModel);
	        }
	        else
	        {
                base.AddChild(childViewModel, propertyName);
	        }

            childViewModel.SetParentViewModel(this);
        }
        private void ValidateIsInactive()
        {
            string validationError = null;

            this.SetValidationError("IsInactive", validationError);
        }

    }
}
