namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    using System;
    using System.Collections;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaOrthogonalRouting;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
    using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
    
    /// <summary> View model for an interested stakeholder.</summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.InterestedStakeholderViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class InterestedStakeholderViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel
    {
        private long _weight;
        private string _stakeholderName;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stakeholderId;
        private string _stakeholderIdentifier;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _targetElementId;
        
        /// <summary> Initializes a new instance of the <see cref="InterestedStakeholderViewModel"/> class.</summary>
        public InterestedStakeholderViewModel()
        {
        }
        
        /// <summary> Gets or sets the weight.</summary>
        public long Weight
        {
            get { return _weight; }
            internal set
            {
                if (_weight != value)
                {
                    _weight = value;
                    FirePropertyChanged(nameof(Weight));
                }
            }
        }

        /// <summary> Gets or sets the stakeholder name.</summary>
        public string StakeholderName
        {
            get { return _stakeholderName; }
            internal set
            {
                if (_stakeholderName != value)
                {
                    _stakeholderName = value;
                    FirePropertyChanged(nameof(StakeholderName));
                }
            }
        }   
        
        /// <summary> Gets or sets the stakeholder id.</summary>
        public EntityId StakeholderId
        {
            get { return _stakeholderId; }
            internal set
            {
                // The field is assigned before the comparison, so the new value is stored even
                // when no notification follows, for example when only the version part of the id
                // differs.
                EntityId oldStakeholderId = _stakeholderId;
                _stakeholderId = value;
                
                // Ids are compared ignoring version: a newer version of the same entity raises no
                // PropertyChanged. Going from an id to null does raise it, through the second
                // branch, since EqualsIgnoreVersion(null) is false; null to null raises nothing.
                if ((oldStakeholderId == null && _stakeholderId != null) ||
                    (oldStakeholderId != null && oldStakeholderId.EqualsIgnoreVersion(_stakeholderId) == false))
                {
                    FirePropertyChanged(nameof(StakeholderId));
                }                
            }
        }

        /// <summary> Copies properties from view data.</summary>
        /// <param name="viewData"> The view data to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework passes view data of another
            // type; the ViewModel attribute is what ties this class to
            // InterestedStakeholderViewData.
            var interestedStakeholderViewData = (Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.InterestedStakeholderViewData)viewData;
            // The setters here are internal and fire PropertyChanged only on a real change, so a
            // reload with unchanged data raises no notifications.
            Weight = interestedStakeholderViewData.Weight;
            StakeholderName = interestedStakeholderViewData.StakeholderName;
            StakeholderId = interestedStakeholderViewData.StakeholderId;
            TargetElementId = interestedStakeholderViewData.TargetElementId;
            StakeholderIdentifier = interestedStakeholderViewData.StakeholderIdentifier;
            StakeholderStereoTypeName = interestedStakeholderViewData.StakeholderStereoTypeName;
            StakeholderStereoTypeId = interestedStakeholderViewData.StakeholderStereoTypeId;
            StakeholderStereoTypeHierarchy = interestedStakeholderViewData.StakeholderStereoTypeHierarchy;
        }

        /// <summary> When overridden in a sub class, gets the entity ids to observe. (Id of root object not necessary to include.)</summary>
        /// <returns> The entity ids to observe.</returns>        
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped because the observed set must hold only real entity ids; a new,
            // unsaved view model yields fewer ids rather than nulls.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StakeholderId != null)
            {
                yield return StakeholderId;
            }
            
            if (TargetElementId != null)
            {
                yield return TargetElementId;
            }
            
            if (StakeholderStereoTypeId != null)
            {
                yield return StakeholderStereoTypeId;
            }
        }
        
        /// <summary> Gets or sets the target element id.</summary>
        public EntityId TargetElementId
        {
            get { return _targetElementId; }
            internal set
            {
                EntityId oldTargetElementId = _targetElementId;
                _targetElementId = value;
                
                if ((oldTargetElementId == null && _targetElementId != null) ||
                    (oldTargetElementId != null && oldTargetElementId.EqualsIgnoreVersion(_targetElementId) == false))
                {
                    FirePropertyChanged(nameof(TargetElementId));
                }                
            }
        }
        
        /// <summary> Gets or sets the stakeholder identifier.</summary>
        public string StakeholderIdentifier
        {
            get { return _stakeholderIdentifier; }
            internal set
            {
                if (_stakeholderIdentifier != value)
                {
                    _stakeholderIdentifier = value;
                    FirePropertyChanged(nameof(StakeholderIdentifier));
                }
            }
        }
        
        private bool _isDeleted;
        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                // Unlike the other setters, this one always raises PropertyChanged, even when the
                // value is unchanged.
                _isDeleted = value;
                FirePropertyChanged(nameof(IsDeleted));
            }
        }        
        
        /// <summary> Sets owner entity id. Only owned view models has this method. Very useful to create new view model from outside.</summary>
        /// <param name="entityId">Owner entity id.</param>
        public void SetOwnerEntityId(EntityId entityId)
        {
            // The owner may be set only once; a second call throws even when the same id is
            // passed, and passing null leaves the owner unset so a later call is still allowed.
            if (OwnerEntityId != null)
            {
                throw new System.InvalidOperationException("EntityId is not null");
            }
            
            OwnerEntityId = entityId;
        }
        
        private string _stakeholderStereoTypeName;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stakeholderStereoTypeId;
        private string _stakeholderStereoTypeHierarchy;

        /// <summary> Gets or sets the stakeholder stereo type name.</summary>
        public string StakeholderStereoTypeName
        {
            get { return _stakeholderStereoTypeName; }
            internal set
            {
                if (_stakeholderStereoTypeName != value)
                {
                    _stakeholderStereoTypeName = value;
                    FirePropertyChanged(nameof(StakeholderStereoTypeName));
                }
            }
        }             
        
        /// <summary> Gets or sets the stakeholder stereo type id.</summary>
        public EntityId StakeholderStereoTypeId
        {
            get { return _stakeholderStereoTypeId; }
            internal set
            {
                EntityId oldStakeholderStereoTypeId = _stakeholderStereoTypeId;
                _stakeholderStereoTypeId = value;
                
                if ((oldStakeholderStereoTypeId == null && _stakeholderStereoTypeId != null) ||
                    (oldStakeholderStereoTypeId != null && oldStakeholderStereoTypeId.EqualsIgnoreVersion(_stakeholderStereoTypeId) == false))
                {
                    FirePropertyChanged(nameof(StakeholderStereoTypeId));
                }                
            }
        }
        
        /// <summary> Gets or sets the stakeholder stereo type hierarchy.</summary>
        public string StakeholderStereoTypeHierarchy
        {
            get { return _stakeholderStereoTypeHierarchy; }
            internal set
            {
                if (_stakeholderStereoTypeHierarchy != value)
                {
                    _stakeholderStereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StakeholderStereoTypeHierarchy));
                }
            }
        }  
        
        /// <summary> When overridden in a sub class, gets the entity ids to use when resolving entity specific variation points.</summary>
        /// <returns> The entity ids.</returns>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Unlike GetObservedEntityIds, this yields StakeholderId even when it is null, so
            // callers receive one element that may be null.
            yield return StakeholderId;
        }    
    }
    
    /// <summary> View model for an interesting requirement.</summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.InterestingRequirementViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class InterestingRequirementViewModel : ValidatingViewModel
    {
        private long _weight;
        private EntityId _clientElementId;
        private string _targetElementName;
        private EntityId _targetElementId;
        
        /// <summary> Initializes a new instance of the <see cref="InterestingRequirementViewModel"/> class.</summary>
        public InterestingRequirementViewModel()
        {
        }
        
        /// <summary> Gets or sets the weight.</summary>
        public long Weight
        {
            get { return _weight; }
            set
            {
                if (_weight != value)
                {
                    // oldValue is captured but not read afterwards.
                    var oldValue = _weight;
                    _weight = value;
                    // Validation runs before the notification, so listeners that react to
                    // PropertyChanged already see the updated error state for Weight.
                    Validate();
                    FirePropertyChanged(nameof(Weight));
                }
            }
        }
        
        /// <summary> Validates the view model.</summary>
        protected override void Validate()
        {
            // Every setter that validates runs the whole set, so one property change refreshes the
            // errors of all properties. Only Weight can produce an error; the others always clear
            // theirs.
            ValidateWeight(); 
            ValidateClientElementId(); 
            ValidateTargetElementName(); 
            ValidateTargetElementId(); 
            ValidateTargetElementStereoTypeName(); 
            ValidateTargetElementStereoTypeId();
            ValidateTargetElementStereoTypeHierarchy();
        }
        
        /// <summary>Validates the Weight property.</summary>
        private void ValidateWeight()
        {
            // Zero is a valid weight; only negative values, for example -1, get the localized
            // error, and setting the weight back to 0 or above clears it.
            if (_weight < 0)
            {
                SetValidationError(nameof(Weight), LocalizationService.Localize("ValidationError_Weight"));
            }
            else
            {
                SetValidationError(nameof(Weight), null);
            }
        }

        /// <summary> Copies properties from view data.</summary>
        /// <param name="viewData"> The view data to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var interestingRequirementViewData = (Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.InterestingRequirementViewData)viewData;
            // Weight is assigned through its public setter, so loading a negative weight from view
            // data marks the view model invalid at once.
            Weight = interestingRequirementViewData.Weight;
            ClientElementId = interestingRequirementViewData.ClientElementId;
            TargetElementName = interestingRequirementViewData.TargetElementName;
            TargetElementId = interestingRequirementViewData.TargetElementId;
            TargetElementStereoTypeName = interestingRequirementViewData.TargetElementStereoTypeName;
            TargetElementStereoTypeId = interestingRequirementViewData.TargetElementStereoTypeId;
            TargetElementStereoTypeHierarchy = interestingRequirementViewData.TargetElementStereoTypeHierarchy;
        }

        /// <summary>Copies the view model to a view data.</summary>
        /// <param name="viewData">The view data to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only weight, client element id, target element name and target element id go back to
            // the view data; the stereotype name, id and hierarchy are read-only here and are
            // never copied back.
            var interestingRequirementViewData = (Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.InterestingRequirementViewData)viewData;
            interestingRequirementViewData.Weight = Weight;
            interestingRequirementViewData.ClientElementId = ClientElementId;
            interestingRequirementViewData.TargetElementName = TargetElementName;
            interestingRequirementViewData.TargetElementId = TargetElementId;
        }

        /// <summary> When overridden in a sub class, gets the entity ids to observe. (Id of root object not necessary to include.)</summary>
        /// <returns> The entity ids to observe.</returns>        
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // The client element is observed as well, so changes to either end of the link reach
            // this view model.
            if (ClientElementId != null)
            {
                yield return ClientElementId;
            }
            
            if (TargetElementId != null)
            {
                yield return TargetElementId;
            }
            
            if (TargetElementStereoTypeId != null)
            {
                yield return TargetElementStereoTypeId;
            }
        }
        
        /// <summary> Sets the requirement name.</summary>
        /// <param name="name"> The new name.</param>
        internal void SetRequirementName(string name)
        {
            TargetElementName = name;
        }
        
        /// <summary> Sets the stereotype name.</summary>
        /// <param name="stereotypeName">  The new stereotype name.</param>
        internal void SetStereotypeName(string stereotypeName)
        {
            TargetElementStereoTypeName = stereotypeName;
        }   
        
        /// <summary>Validates the ClientElementId property.</summary>
        private void ValidateClientElementId()
        {
            SetValidationError(nameof(ClientElementId), null);
        }
        
        /// <summary> Gets or sets the client element id.</summary>
        public EntityId ClientElementId
        {
            get { return _clientElementId; }
            set
            {
                EntityId oldClientElementId = _clientElementId;
                _clientElementId = value;
                // Validate runs on every assignment, even when the id is unchanged, while
                // PropertyChanged follows the version-ignoring comparison below.
                Validate();
                
                if ((oldClientElementId == null && _clientElementId != null) ||
                    (oldClientElementId != null && oldClientElementId.EqualsIgnoreVersion(_clientElementId) == false))
                {
                    FirePropertyChanged(nameof(ClientElementId));
                }                
            }
        }
        
        /// <summary>Validates the TargetElementName property.</summary>
        private void ValidateTargetElementName()
        {
            SetValidationError(nameof(TargetElementName), null);
        }
        
        /// <summary>Validates the TargetElementId property.</summary>
        private void ValidateTargetElementId()
        {
            SetValidationError(nameof(TargetElementId), null);
        }
        
        /// <summary> Gets or sets the target element name.</summary>
        public string TargetElementName
        {
            get { return _targetElementName; }
            set
            {
                if (_targetElementName != value)
                {
                    var oldValue = _targetElementName;
                    _targetElementName = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetElementName));
                }
            }
        }
        
        /// <summary> Gets or sets the target element id.</summary>
        public EntityId TargetElementId
        {
            get { return _targetElementId; }
            set
            {
                EntityId oldTargetElementId = _targetElementId;
                _targetElementId = value;
                Validate();
                
                if ((oldTargetElementId == null && _targetElementId != null) ||
                    (oldTargetElementId != null && oldTargetElementId.EqualsIgnoreVersion(_targetElementId) == false))
                {
                    FirePropertyChanged(nameof(TargetElementId));
                }                
            }
        }
        
        private string _targetElementStereoTypeName;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _targetElementStereoTypeId;
        private string _targetElementStereoTypeHierarchy;

        /// <summary> Gets or sets the target element stereo type name.</summary>
        public string TargetElementStereoTypeName
        {
            get { return _targetElementStereoTypeName; }
            internal set
            {
                if (_targetElementStereoTypeName != value)
                {
                    _targetElementStereoTypeName = value;
                    FirePropertyChanged(nameof(TargetElementStereoTypeName));
                }
            }
        }             
        
        /// <summary> Gets or sets the target element stereo type id.</summary>
        public EntityId TargetElementStereoTypeId
        {
            get { return _targetElementStereoTypeId; }
            internal set
            {
                EntityId oldTargetElementStereoTypeId = _targetElementStereoTypeId;
                _targetElementStereoTypeId = value;
                
                if ((oldTargetElementStereoTypeId == null && _targetElementStereoTypeId != null) ||
                    (oldTargetElementStereoTypeId != null && oldTargetElementStereoTypeId.EqualsIgnoreVersion(_targetElementStereoTypeId) == false))
                {
                    FirePropertyChanged(nameof(TargetElementStereoTypeId));
                }                
            }
        }
        
        /// <summary>Validates the TargetElementStereoTypeName property.</summary>
        private void ValidateTargetElementStereoTypeName()
        {
            SetValidationError(nameof(TargetElementStereoTypeName), null);
        }        
        
        /// <summary>Validates the TargetElementStereoTypeId property.</summary>
        private void ValidateTargetElementStereoTypeId()
        {
            SetValidationError(nameof(TargetElementStereoTypeId), null);
        }        
        
        /// <summary> Gets or sets the target element stereo type hierarchy.</summary>
        public string TargetElementStereoTypeHierarchy
        {
            get { return _targetElementStereoTypeHierarchy; }
            set
            {
                if (_targetElementStereoTypeHierarchy != value)
                {
                    var oldValue = _targetElementStereoTypeHierarchy;
                    _targetElementStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetElementStereoTypeHierarchy));
                }
            }
        }        
        
        /// <summary>Validates the TargetElementStereoTypeHierarchy property.</summary>
        private void ValidateTargetElementStereoTypeHierarchy()
        {
            SetValidationError(nameof(TargetElementStereoTypeHierarchy), null);
        }
        
        /// <summary> When overridden in a sub class, gets the entity ids to use when resolving entity specific variation points.</summary>
        /// <returns> The entity ids.</returns>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // TargetElementId is yielded even when it is null.
            yield return TargetElementId;
        }    
    }
    
    /// <summary> View model for an owned goal.</summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.OwnedGoalViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class OwnedGoalViewModel : ValidatingViewModel
    {
        private long _weight;
        private string _targetGoalName;
        private EntityId _targetGoalId;
        
        /// <summary> Initializes a new instance of the <see cref="OwnedGoalViewModel"/> class.</summary>
        public OwnedGoalViewModel()
        {
        }
        
        /// <summary> Gets or sets the weight.</summary>
        public long Weight
        {
            get { return _weight; }
            set
            {
                if (_weight != value)
                {
                    var oldValue = _weight;
                    _weight = value;
                    // Validation comes before the notification so bindings read the error state
                    // that matches the new weight; a negative value such as -5 sets the localized
                    // Weight error.
                    Validate();
                    FirePropertyChanged(nameof(Weight));
                }
            }
        }
        
        /// <summary> Gets or sets the target goal name.</summary>
        public string TargetGoalName
        {
            get { return _targetGoalName; }
            set
            {
                if (_targetGoalName != value)
                {
                    var oldValue = _targetGoalName;
                    _targetGoalName = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetGoalName));
                }
            }
        }
        
        /// <summary> Gets or sets the target goal id.</summary>
        public EntityId TargetGoalId
        {
            get { return _targetGoalId; }
            set
            {
                EntityId oldTargetGoalId = _targetGoalId;
                _targetGoalId = value;
                Validate();
                
                if ((oldTargetGoalId == null && _targetGoalId != null) ||
                    (oldTargetGoalId != null && oldTargetGoalId.EqualsIgnoreVersion(_targetGoalId) == false))
                {
                    FirePropertyChanged(nameof(TargetGoalId));
                }                
            }
        }

        /// <summary>Validates the view model.</summary>
        protected override void Validate()
        {
            ValidateWeight(); 
            ValidateTargetGoalName(); 
            ValidateTargetGoalId(); 
            ValidateTargetGoalStereoTypeName(); 
            ValidateTargetGoalStereoTypeId(); 
            ValidateTargetGoalStereoTypeHierarchy();
        }

        /// <summary>Validates the Weight property.</summary>
        private void ValidateWeight()
        {
            // The same rule as for requirements: zero and above are valid and only negative
            // weights are flagged.
            if (_weight < 0)
            {
                SetValidationError(nameof(Weight), LocalizationService.Localize("ValidationError_Weight"));
            }
            else
            {
                SetValidationError(nameof(Weight), null);
            }
        }

        /// <summary>Validates the TargetGoalName property.</summary>
        private void ValidateTargetGoalName()
        {
            SetValidationError(nameof(TargetGoalName), null);
        }

        /// <summary>Validates the TargetGoalId property.</summary>
        private void ValidateTargetGoalId()
        {
            SetValidationError(nameof(TargetGoalId), null);
        }

        /// <summary> Copies properties from view data.</summary>
        /// <param name="viewData"> The view data to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var ownedGoalViewData = (Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.OwnedGoalViewData)viewData;
            Weight = ownedGoalViewData.Weight;
            TargetGoalName = ownedGoalViewData.TargetGoalName;
            TargetGoalId = ownedGoalViewData.TargetGoalId;
            TargetGoalStereoTypeName = ownedGoalViewData.TargetGoalStereoTypeName;
            TargetGoalStereoTypeId = ownedGoalViewData.TargetGoalStereoTypeId;
            TargetGoalStereoTypeHierarchy = ownedGoalViewData.TargetGoalStereoTypeHierarchy;
        }

        /// <summary>Copies the view model to a view data.</summary>
        /// <param name="viewData">The view data to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only weight, goal name and goal id are written back; the stereotype fields flow one
            // way, from the view data into this view model.
            var ownedGoalViewData = (Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.OwnedGoalViewData)viewData;
            ownedGoalViewData.Weight = Weight;
            ownedGoalViewData.TargetGoalName = TargetGoalName;
            ownedGoalViewData.TargetGoalId = TargetGoalId;
        }
        
        private string _targetGoalStereoTypeName;

        /// <summary> Gets or sets the target goal stereo type name.</summary>
        public string TargetGoalStereoTypeName
        {
            get { return _targetGoalStereoTypeName; }
            internal set
            {
                if (_targetGoalStereoTypeName != value)
                {
                    _targetGoalStereoTypeName = value;
                    FirePropertyChanged(nameof(TargetGoalStereoTypeName));
                }
            }
        }        

        /// <summary> When overridden in a sub class, gets the entity ids to observe. (Id of root object not necessary to include.)</summary>
        /// <returns> The entity ids to observe.</returns>        
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (TargetGoalId != null)
            {
                yield return TargetGoalId;
            }
            
            // The stereotype is observed so that renaming it elsewhere can update the displayed
            // stereotype name.
            if (TargetGoalStereoTypeId != null)
            {
                yield return TargetGoalStereoTypeId;
            }
        }        
        
        private Ixtevo.RiaFramework.RiaViewData.EntityId _targetGoalStereoTypeId;

        /// <summary> Gets or sets the target goal stereo type id.</summary>
        public EntityId TargetGoalStereoTypeId
        {
            get { return _targetGoalStereoTypeId; }
            internal set
            {
                EntityId oldTargetGoalStereoTypeId = _targetGoalStereoTypeId;
                _targetGoalStereoTypeId = value;
                
                if ((oldTargetGoalStereoTypeId == null && _targetGoalStereoTypeId != null) ||
                    (oldTargetGoalStereoTypeId != null && oldTargetGoalStereoTypeId.EqualsIgnoreVersion(_targetGoalStereoTypeId) == false))
                {
                    FirePropertyChanged(nameof(TargetGoalStereoTypeId));
                }                
            }
        }
        
        /// <summary>Validates the TargetGoalStereoTypeName property.</summary>
        private void ValidateTargetGoalStereoTypeName()
        {
            SetValidationError(nameof(TargetGoalStereoTypeName), null);
        }
        
        /// <summary>Validates the TargetGoalStereoTypeId property.</summary>
        private void ValidateTargetGoalStereoTypeId()
        {
            SetValidationError(nameof(TargetGoalStereoTypeId), null);
        }
        
        /// <summary> Sets the new stereotype name.</summary>
        /// <param name="stereotypeName"> The new stereotype name.</param>
        public void SetTargetGoalStereoTypeName(string stereotypeName)
        {
            // This public method exposes the internal setter, so callers outside the assembly can
            // change the name and still get the change check and notification.
            this.TargetGoalStereoTypeName = stereotypeName;
        }
        
        private string _targetGoalStereoTypeHierarchy;

        /// <summary> Gets or sets the target goal stereo type hierarchy.</summary>
        public string TargetGoalStereoTypeHierarchy
        {
            get { return _targetGoalStereoTypeHierarchy; }
            set
            {
                if (_targetGoalStereoTypeHierarchy != value)
                {
                    var oldValue = _targetGoalStereoTypeHierarchy;
                    _targetGoalStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetGoalStereoTypeHierarchy));
                }
            }
        }
        
        /// <summary>Validates the TargetGoalStereoTypeHierarchy property.</summary>
        private void ValidateTargetGoalStereoTypeHierarchy()
        {
            SetValidationError(nameof(TargetGoalStereoTypeHierarchy), null);
        }
        
        /// <summary> When overridden in a sub class, gets the entity ids to use when resolving entity specific variation points.</summary>
        /// <returns> The entity ids.</returns>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // TargetGoalId is yielded without a null check, unlike the observed ids above.
            yield return TargetGoalId;
        }    
    }
    
    /// <summary> View model for a reference to a goal diagram.</summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramReferenceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class GoalDiagramReferenceViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _goalDiagramId;
        private EntityId _stereoTypeId;
        
        /// <summary> Initializes a new instance of the <see cref="GoalDiagramReferenceViewModel"/> class.</summary>
        public GoalDiagramReferenceViewModel()
        {
        }
        
        /// <summary> Gets or sets the reference name.</summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        
        /// <summary> Gets or sets the stereotype name.</summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }   
        
        /// <summary> Gets or sets the goal diagram id.</summary>
        public EntityId GoalDiagramId
        {
            get { return _goalDiagramId; }
            set
            {
                EntityId oldGoalDiagramId = _goalDiagramId;
                _goalDiagramId = value;
                // Validation comes before the change check, so it runs even when the new id
                // differs only in version and no PropertyChanged is raised.
                Validate();
                
                if ((oldGoalDiagramId == null && _goalDiagramId != null) ||
                    (oldGoalDiagramId != null && oldGoalDiagramId.EqualsIgnoreVersion(_goalDiagramId) == false))
                {
                    FirePropertyChanged(nameof(GoalDiagramId));
                }                
            }
        }
        
        /// <summary> Gets or sets the stereotype id.</summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                
                if ((oldStereoTypeId == null && _stereoTypeId != null) ||
                    (oldStereoTypeId != null && oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId) == false))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }                
            }
        }

        /// <summary>Validates the view model.</summary>
        protected override void Validate()
        {
            ValidateName(); 
            ValidateStereoTypeName(); 
            ValidateGoalDiagramId(); 
            ValidateStereoTypeId(); 
            ValidateStereoTypeHierarchy();
        }

        /// <summary>Validates the Name property.</summary>
        private void ValidateName()
        {
            SetValidationError(nameof(Name), null);
        }

        /// <summary>Validates the StereoTypeName property.</summary>
        private void ValidateStereoTypeName()
        {
            SetValidationError(nameof(StereoTypeName), null);
        }

        /// <summary>Validates the GoalDiagramId property.</summary>
        private void ValidateGoalDiagramId()
        {
            SetValidationError(nameof(GoalDiagramId), null);
        }

        /// <summary>Validates the StereoTypeId property.</summary>
        private void ValidateStereoTypeId()
        {
            SetValidationError(nameof(StereoTypeId), null);
        }

        /// <summary> Copies properties from view data.</summary>
        /// <param name="viewData"> The view data to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var goalDiagramReferenceViewData = (Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramReferenceViewData)viewData;
            Name = goalDiagramReferenceViewData.Name;
            StereoTypeName = goalDiagramReferenceViewData.StereoTypeName;
            GoalDiagramId = goalDiagramReferenceViewData.GoalDiagramId;
            StereoTypeId = goalDiagramReferenceViewData.StereoTypeId;
            StereoTypeHierarchy = goalDiagramReferenceViewData.StereoTypeHierarchy;
        }

        /// <summary>Copies the view model to a view data.</summary>
        /// <param name="viewData">The view data to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only the two ids are written back; Name, StereoTypeName and StereoTypeHierarchy are
            // filled from the view data and never returned.
            var goalDiagramReferenceViewData = (Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramReferenceViewData)viewData;
            goalDiagramReferenceViewData.GoalDiagramId = GoalDiagramId;
            goalDiagramReferenceViewData.StereoTypeId = StereoTypeId;
        }

        /// <summary> When overridden in a sub class, gets the entity ids to observe. (Id of root object not necessary to include.)</summary>
        /// <returns> The entity ids to observe.</returns>        
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // The linked diagram and its stereotype are observed so that a rename or a stereotype
            // change elsewhere reaches this reference.
            if (GoalDiagramId != null)
            {
                yield return GoalDiagramId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        
        /// <summary>Validates the StereoTypeHierarchy property.</summary>
        private void ValidateStereoTypeHierarchy()
        {
            SetValidationError(nameof(StereoTypeHierarchy), null);
        }
        
        private string _stereoTypeHierarchy;

        /// <summary> Gets or sets the stereotype hierarchy.</summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }
        
        /// <summary> When overridden in a sub class, gets the entity ids to use when resolving entity specific variation points.</summary>
        /// <returns> The entity ids.</returns>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // GoalDiagramId is yielded even when it is null.
            yield return GoalDiagramId;
        }
        
        /// <summary> Gets a value indicating whether this view model is a reference view model.</summary>
        public override bool IsReferenceViewModel { get { return true; } }
    }
}
