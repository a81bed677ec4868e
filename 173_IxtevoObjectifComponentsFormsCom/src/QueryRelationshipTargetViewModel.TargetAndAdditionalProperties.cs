/*
 * Holds the bindable state of one relationship target in a query view: target, relationship, state
 * and stereotype ids, names, icons, a position, flags, and three child collections of additional
 * property, enum property and relationship view models. Every setter stores the value, runs
 * Validate, then raises a property change; each per-property Validate method sets a null error.
 * Children enter the collections through the Create methods, through AddChild when they arrive by
 * property name, or through the Set methods that replace a whole collection, and GetChildren
 * reports all three. Static checks on the target's type decide whether Open and Go to definition
 * are allowed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;

namespace  Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	public partial class QueryRelationshipTargetViewModel : ValidatingViewModel, IQueryPropertyValue, IPrioritizedCommandExecutionViewModel
    {
        #region Special Implementations
        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // Strings compare by value, so an equal string skips both validation and the
                // change event.
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    // Validate runs before the event, so a listener reacting to the change already
                    // sees recomputed errors.
                    Validate();

                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            // Always records a null error, whatever the value.
            SetValidationError("StereoTypeHierarchy", error);
        }

        private EntityId _targetEntityId;
        public EntityId TargetEntityId
        {
            get { return _targetEntityId; }
            set
            {
                // Entity id setters always store and revalidate, but raise a change only when the
                // id differs ignoring version; a version-only change updates the value silently.
                var oldValue = _targetEntityId;
                _targetEntityId = value;
                // Validation runs on every assignment, even when the new id equals the old one.
                Validate();

                // Setting null over a non-null id does notify, since EqualsIgnoreVersion is called
                // on the old value with null.
                if (oldValue == null && _targetEntityId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_targetEntityId))
                {
                    FirePropertyChanged("TargetEntityId");
                }
            }
        }

        private void ValidateTargetEntityId()
        {
            string error = null;
            SetValidationError("TargetEntityId", error);
        }

        private bool _isRemoved;
        public bool IsRemoved
        {
            get { return _isRemoved; }
            set
            {
                // Only a real flip of the flag validates and notifies; setting the same value does
                // nothing.
                if (_isRemoved != value)
                {
                    var oldValue = _isRemoved;
                    _isRemoved = value;
                    Validate();

                    FirePropertyChanged("IsRemoved");
                }
            }
        }

        private void ValidateIsRemoved()
        {
            string error = null;
            SetValidationError("IsRemoved", error);
        }

        private bool _isCreated;
        public bool IsCreated
        {
            get { return _isCreated; }
            set
            {
                if (_isCreated != value)
                {
                    var oldValue = _isCreated;
                    _isCreated = value;
                    // As with IsRemoved, the flag notifies only when it actually changes.
                    Validate();

                    FirePropertyChanged("IsCreated");
                }
            }
        }

        private void ValidateCurrentStateId()
        {
            string error = null;
            SetValidationError("CurrentStateId", error);
        }

        private void ValidateIsCreated()
        {
            string error = null;
            SetValidationError("IsCreated", error);
        }

        private EntityId _relationshipEntityId;
        public EntityId RelationshipEntityId
        {
            get { return _relationshipEntityId; }
            set
            {
                // No early return here: the id is stored and validated even when unchanged.
                var oldValue = _relationshipEntityId;
                _relationshipEntityId = value;
                Validate();

                // Same rule as TargetEntityId: null to null raises nothing, null to an id raises,
                // and the same id with another version is stored without an event.
                if (oldValue == null && _relationshipEntityId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_relationshipEntityId))
                {
                    FirePropertyChanged("RelationshipEntityId");
                }
            }
        }

        private void ValidateRelationshipEntityId()
        {
            string error = null;
            SetValidationError("RelationshipEntityId", error);
        }

        /// <summary>
        /// Compared ignoring version, like the other EntityId properties.
        /// </summary>
        private EntityId _currentStateId;
        public EntityId CurrentStateId
        {
            get { return _currentStateId; }
            set
            {
                var oldValue = _currentStateId;
                _currentStateId = value;
                Validate();

                // Identical rule for the state id; a version-only change still reruns Validate.
                if (oldValue == null && _currentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))
                {
                    FirePropertyChanged("CurrentStateId");
                }
            }
        }

        private byte[] _currentStateIcon;
        public byte[] CurrentStateIcon
        {
            get { return _currentStateIcon; }
            set
            {
                // Icons compare by array reference, so a new array with the same bytes still
                // raises a change.
                if (_currentStateIcon != value)
                {
                    var oldValue = _currentStateIcon;
                    _currentStateIcon = value;
                    Validate();

                    FirePropertyChanged("CurrentStateIcon");
                }
            }
        }

        private string _currentStateName;
        public string CurrentStateName
        {
            get { return _currentStateName; }
            set
            {
                // The name compares by value like StereoTypeHierarchy, unlike the icon above.
                if (_currentStateName != value)
                {
                    var oldValue = _currentStateName;
                    _currentStateName = value;
                    Validate();

                    FirePropertyChanged("CurrentStateName");
                }
            }
        }

        private void ValidateCurrentStateIcon()
        {
            string error = null;
            SetValidationError("CurrentStateIcon", error);
        }

        private void ValidateCurrentStateName()
        {
            string error = null;
            SetValidationError("CurrentStateName", error);
        }

		#region ChildCollections

		/// <summary>
		/// Read-only view for binding; every change goes through the backing _additionalProperties.
		/// </summary>
		public ReadOnlyObservableCollection<QueryPropertyViewModel> AdditionalProperties { get; private set; }

		/// <summary>
		/// With local initialization the item is built here and initialised against this entity id;
		/// otherwise the view model service creates it with this as parent.
		/// </summary>
		public QueryPropertyViewModel CreateItemInAdditionalProperties(bool localInitialization)
		{
			// The new item is added before it is returned, so callers get an item already in
			// AdditionalProperties.
			QueryPropertyViewModel item;
			if (localInitialization)
			{
				item = new QueryPropertyViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<QueryPropertyViewModel>(this);
			}
			// Added through the overload that also takes this view model, unlike the
			// single-argument Add used in AddChild and the Set methods.
			_additionalProperties.Add(this, item);
			return item;
		}

		public void RemoveItemFromAdditionalProperties(QueryPropertyViewModel item)
		{
			_additionalProperties.Remove(item);
		}

		/// <summary>
		/// Read-only view over _additionalEnumProperties, changed through the same kinds of paths
		/// as AdditionalProperties.
		/// </summary>
		public ReadOnlyObservableCollection<QueryEnumPropertyViewModel> AdditionalEnumProperties { get; private set; }

		/// <summary>
		/// Works like CreateItemInAdditionalProperties for enum property view models.
		/// </summary>
		public QueryEnumPropertyViewModel CreateItemInAdditionalEnumProperties(bool localInitialization)
		{
			QueryEnumPropertyViewModel item;
			if (localInitialization)
			{
				item = new QueryEnumPropertyViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<QueryEnumPropertyViewModel>(this);
			}
			_additionalEnumProperties.Add(this, item);
			return item;
		}

		public void RemoveItemFromAdditionalEnumProperties(QueryEnumPropertyViewModel item)
		{
			_additionalEnumProperties.Remove(item);
		}

		private void ValidateAdditionalProperties()
		{
			string error = null;
			// Like the other collection validators, always sets a null error for the collection.
			SetValidationError("AdditionalProperties", error);
		}

		private void ValidateAdditionalEnumProperties()
		{
			string error = null;
			SetValidationError("AdditionalEnumProperties", error);
		}

		protected override List<ViewModel> GetChildren()
		{
			// Base children come first, then additional properties, enum properties and
			// relationships, in that order.
			var children = base.GetChildren();
			children.AddRange(_additionalProperties.Cast<ViewModel>());
			children.AddRange(_additionalEnumProperties.Cast<ViewModel>());
			children.AddRange(_additionalRelationships.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Children arriving by property name go to the matching collection; unknown names fall
		/// through to the base. The parent is set in every case.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Property names are compared exactly, so a differently cased name falls through to
			// the base.
			if(propertyName == "AdditionalProperties")
			{
				// A child of another type under this name makes the cast throw
				// InvalidCastException before it is added.
				_additionalProperties.Add((QueryPropertyViewModel)childViewModel);
			}
			else if(propertyName == "AdditionalEnumProperties")
			{
				// Enum property children are cast to QueryEnumPropertyViewModel the same way.
				_additionalEnumProperties.Add((QueryEnumPropertyViewModel)childViewModel);
			}
			else if (propertyName == "AdditionalRelationships")
			{
				// Relationship children go to _additionalRelationships under the
				// AdditionalRelationships name.
				_additionalRelationships.Add((QueryRelationshipPropertyViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs after every branch, the base fallback included.
			childViewModel.SetParentViewModel(this);
		}

		#endregion

		#region Properties Mocked

		/// <summary>
		/// Readonly and exposed through a getter only, so the mapper instance cannot be replaced
		/// once the object is constructed.
		/// </summary>
		private readonly RelationshipPropertySourceMapper _properties;
		public RelationshipPropertySourceMapper Properties
		{
			get { return _properties; }
		}

		#endregion

		#region Mock methods
		/// <summary>
		/// Unlike the Set methods, this does not set the parent of the added property.
		/// </summary>
		public void AddAdditionalProperty(QueryPropertyViewModel property)
		{
			_additionalProperties.Add(property);
			// Raises one change per added property, even when several are added in a row.
			FirePropertyChanged("AdditionalProperties");
		}

		/// <summary>
		/// A null sequence leaves the current items untouched; an empty one clears them. One change
		/// is raised after all items are added.
		/// </summary>
		public void SetAdditionalProperties(IEnumerable<QueryPropertyViewModel> properties)
		{
			if (properties == null) return;
			// Items are cleared before the loop, so if enumerating the sequence throws, the
			// collection keeps only the items added before the failure.
			_additionalProperties.Clear();
			foreach (var property in properties)
			{
				_additionalProperties.Add(property);
				// Each item's parent is set right after it is added.
				property.SetParentViewModel(this);
			}
			FirePropertyChanged("AdditionalProperties");
		}

		/// <summary>
		/// Same null and empty rules as SetAdditionalProperties.
		/// </summary>
		public void SetAdditionalEnumProperties(IEnumerable<QueryEnumPropertyViewModel> enumProperties)
		{
			if (enumProperties == null) return;
			// Enum properties are cleared only once a non-null sequence has been passed.
			_additionalEnumProperties.Clear();
			foreach (var enumProperty in enumProperties)
			{
				_additionalEnumProperties.Add(enumProperty);
				// Each enum property gets this view model as parent.
				enumProperty.SetParentViewModel(this);
			}
			FirePropertyChanged("AdditionalEnumProperties");
		}

		/// <summary>
		/// Same null and empty rules as SetAdditionalProperties.
		/// </summary>
		public void SetAdditionalRelationships(IEnumerable<QueryRelationshipPropertyViewModel> rshipProperties)
		{
			if (rshipProperties == null) return;
			// Same clear-then-fill order as the other Set methods.
			_additionalRelationships.Clear();
			foreach (var rshipProperty in rshipProperties)
			{
				_additionalRelationships.Add(rshipProperty);
				rshipProperty.SetParentViewModel(this);
			}
			// The change is raised after all relationships are in place, so a listener sees the
			// full new set.
			FirePropertyChanged("AdditionalRelationships");
		}
		#endregion

		private byte[] _stereoTypeIcon;
		public byte[] StereoTypeIcon
		{
			get { return _stereoTypeIcon; }
			set
			{
				// Array reference compare, as with CurrentStateIcon.
				if (_stereoTypeIcon != value)
				{
					var oldValue = _stereoTypeIcon;
					_stereoTypeIcon = value;
					Validate();

					FirePropertyChanged("StereoTypeIcon");
				}
			}
		}

		private void ValidateStereoTypeIcon()
		{
			string error = null;
			SetValidationError("StereoTypeIcon", error);
		}

        #region Special Implementations

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Runs on every assignment, like the other id setters.
                Validate();

                // Same version-ignoring rule as the other id setters: replacing an id with the
                // same entity at a newer version validates but stays silent.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        #endregion // Special Implementations

        #region Deviance

        /// <summary>
        /// Holds the target even when it is null, giving a list with one null entry.
        /// </summary>
        public override IEnumerable<EntityId> DevianceCommandContextEntityIds
        {
            get { return new List<EntityId> { TargetEntityId }; }
        }

        #endregion

        /// <summary>
        /// Nullable, so no position is distinct from position 0.
        /// </summary>
        private long? _position;
		public long? Position
		{
			get { return _position; }
			set
			{
				// Nullable compare: null to 0 counts as a change, and null to null does not.
				if (_position != value)
				{
					var oldValue = _position;
					_position = value;
					Validate();

					FirePropertyChanged("Position");
				}
			}
		}

		private void ValidatePosition()
		{
			string error = null;
			SetValidationError("Position", error);
		}

        #region ChildCollections

        /// <summary>
        /// Read-only view over _additionalRelationships; changes go through the Create, Remove,
        /// AddChild and SetAdditionalRelationships paths.
        /// </summary>
        public ReadOnlyObservableCollection<QueryRelationshipPropertyViewModel> AdditionalRelationships { get; private set; }

        public QueryRelationshipPropertyViewModel CreateItemInAdditionalRelationships(bool localInitialization)
        {
            QueryRelationshipPropertyViewModel item;
            if (localInitialization)
            {
                item = new QueryRelationshipPropertyViewModel();
                // A local item is initialised as new against this view model's entity id, with
                // this as its parent.
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<QueryRelationshipPropertyViewModel>(this);
            }
            // Uses the same two-argument Add as the other collections.
            _additionalRelationships.Add(this, item);
            return item;
        }

        public void RemoveItemFromAdditionalRelationships(QueryRelationshipPropertyViewModel item)
        {
            _additionalRelationships.Remove(item);
        }

        private void ValidateAdditionalRelationships()
        {
            string error = null;
            SetValidationError("AdditionalRelationships", error);
        }

        #endregion // ChildCollections

        private bool _isReadOnlyContextRelationship;
        public bool IsReadOnlyContextRelationship
        {
            get { return _isReadOnlyContextRelationship; }
            set
            {
                // Same store, validate, notify order as the other flag setters.
                if (_isReadOnlyContextRelationship != value)
                {
                    var oldValue = _isReadOnlyContextRelationship;
                    _isReadOnlyContextRelationship = value;
                    Validate();

                    FirePropertyChanged("IsReadOnlyContextRelationship");
                }
            }
        }

        private void ValidateIsReadOnlyContextRelationship()
        {
            string error = null;
            SetValidationError("IsReadOnlyContextRelationship", error);
        }

        #endregion
        #region IPrefferedExecutionViewModel

        /// <summary>
        /// Returns the relationship if it is an artifact relationship, otherwise null.
        /// </summary>
        public EntityId PrioritizedEntityId
        {
            get
            {
                // The null-conditional makes a missing relationship id return null instead of
                // throwing.
                if (this.RelationshipEntityId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship")
                {
                    // The id is returned as stored, version included.
                    return this.RelationshipEntityId;
                }
                return null;
            }
        }
        #endregion // IPrefferedExecutionViewModel

        public bool CanGoToDefinition()
        {
            // Applies the static rule to the current target id.
            return CanGoToDefinition(TargetEntityId);
        }

        /// <summary>
        /// False for a null id and for project user entities or their revisions; every other type
        /// is allowed.
        /// </summary>
        public static bool CanGoToDefinition(EntityId targetEntityId)
        {
            // A null id fails before its type is read.
            if (targetEntityId == null)
            {
                return false;
            }

            // The check is an exact, case-sensitive string compare on the type id.
            var entityTypeId = targetEntityId.EntityTypeId;
            if (entityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser" ||
                entityTypeId == "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision")
            {
                // Project users and their revisions are excluded; for example a
                // ProjectUserRevision target returns false while any other type id returns true.
                return false;
            }

            // Any type id not listed above, including unknown ones, is allowed.
            return true;
        }

        public bool CanOpen()
        {
            // Applies the static CanOpen rule to the current target.
            return CanOpen(TargetEntityId);
        }

        /// <summary>
        /// Uses the same rules as CanGoToDefinition, so today both always agree and the combined
        /// check equals either one.
        /// </summary>
        public static bool CanOpen(EntityId targetEntityId)
        {
            if (targetEntityId == null)
            {
                // A null target cannot be opened.
                return false;
            }

            // The same two type ids as in CanGoToDefinition are refused.
            var entityTypeId = targetEntityId.EntityTypeId;
            if (entityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser" ||
                entityTypeId == "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision")
            {
                return false;
            }

            return true;
        }

        public bool CanOpenOrGoToDefinition()
        {
            return CanOpenOrGoToDefinition(TargetEntityId);
        }

        public static bool CanOpenOrGoToDefinition(EntityId targetEntityId)
        {
            // Short-circuits: CanGoToDefinition runs only when CanOpen is false.
            return CanOpen(targetEntityId) || CanGoToDefinition(targetEntityId);
        }
    }
}
