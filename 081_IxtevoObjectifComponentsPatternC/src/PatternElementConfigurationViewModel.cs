/*
 * Holds the editable configuration of one pattern element for a dialog. It mirrors a view data
 * object field by field and works out whether a storage location can be configured and whether the
 * chosen default target element and restriction stereotype are acceptable parents. Data enters
 * through CopyFromViewData, which assigns every property through its setter and then calls
 * InitDialogData to compute IsInProject, DisplayName, CanConfigureStorageLocation and the two
 * configuration statuses; CopyToViewData writes the persisted properties back. Most setters rerun
 * Validate before raising PropertyChanged. The class also listens to its own PropertyChanged, so
 * changing the context, placeholder or selection-allowed flag recomputes
 * CanConfigureStorageLocation, and a change to that value revalidates both selections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Enums;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Extensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
	/// <summary>
	/// The attribute names the same view data type that CopyFromViewData and CopyToViewData cast
	/// to, so the two must stay in agreement.
	/// </summary>
	[ViewModel( typeof( PatternElementConfigurationViewData ) )]
	public class PatternElementConfigurationViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Localization keys, not messages: LocalizeAndSetValidationErrorForProperty turns them
		/// into text only when a default target or restriction check fails.
		/// </summary>
		private const string ValidationErrorLocalizationKey_DefaultTargetElementNotValidAsParent = "PatternDialog_Validation_DefaultTargetElementNotValidAsParent";
		/// <summary>
		/// Used when a restriction stereotype hierarchy is set and
		/// MeetsRestrictionStereoTypeConditions rejects the default target's hierarchy; this check
		/// runs before the parent-type check.
		/// </summary>
		private const string ValidationErrorLocalizationKey_DefaultTargetElementViolatedRestrictionStereotypeConditions = "PatternDialog_Validation_DefaultTargetElementViolatesRestrictionStereoTypeConditions";
		/// <summary>
		/// Reported on RestrictionStereoTypeName when the restriction stereotype would not be an
		/// allowed parent for this element.
		/// </summary>
		private const string ValidationErrorLocalizationKey_RestrictionStereoTypeNotValidAsParent = "PatternDialog_Validation_RestrictionStereoTypeNotValidAsParent";

		/// <summary>
		/// The field initializer runs before this body, so the backing collection already exists
		/// when the read-only wrapper is built around it.
		/// </summary>
		public PatternElementConfigurationViewModel()
		{
			// The wrapper exposes the live backing collection, so items added or removed through
			// the private collection appear here without reassigning the property.
			ArtifactAvailableParentTypes = new ReadOnlyObservableCollection<PatternElementConfigurationArtifactParentTypeModel>( _artifactAvailableParentTypes );
			// Subscribing to its own event lets flag changes drive
			// UpdateCanConfigureStorageLocation and revalidation; see OnPropertyChangedHandler for
			// which properties react.
			PropertyChanged += OnPropertyChangedHandler;
		}

		#region collections

		/// <summary>
		/// Read-only view for binding and iteration; changes go through AddChild,
		/// CreateItemInArtifactAvailableParentTypes and RemoveItemFromArtifactAvailableParentTypes.
		/// </summary>
		public ReadOnlyObservableCollection <PatternElementConfigurationArtifactParentTypeModel> ArtifactAvailableParentTypes { get; private set; }

		/// <summary>
		/// Child view models listing the parent types an artifact element may have, each with its
		/// root stereotypes; used by GetAvailableParentTypes, GetArtifactParentRootStereoTypes and
		/// IsArtifactParentValid.
		/// </summary>
		private readonly ViewModelCollection <PatternElementConfigurationArtifactParentTypeModel> _artifactAvailableParentTypes = new ViewModelCollection <PatternElementConfigurationArtifactParentTypeModel>();

		#endregion

		#region fields

		/// <summary>
		/// A '|'-separated list of parent entity types for elements that are not artifacts;
		/// GetAvailableParentTypes splits it, while IsParentEntityTypeValid searches it as a plain
		/// string.
		/// </summary>
		private string _availableParents;

		public string AvailableParents
		{
			get { return _availableParents; }
			set
			{
				if (_availableParents != value)
				{
					_availableParents = value;
					Validate();
					FirePropertyChanged( nameof( AvailableParents ) );
				}
			}
		}
		/// <summary>
		/// EntityId-valued properties share one setter shape: the field is always overwritten and
		/// Validate always runs, but PropertyChanged fires only when the id became non-null or
		/// differs ignoring version.
		/// </summary>
		private EntityId _boundContextArtifactRshipId;

		public EntityId BoundContextArtifactRshipId
		{
			get { return _boundContextArtifactRshipId; }
			set
			{
				// The old value is kept so the change test can compare identities with
				// EqualsIgnoreVersion; an id that differs only in version is stored without
				// raising an event.
				var oldValue = _boundContextArtifactRshipId;
				_boundContextArtifactRshipId = value;
				Validate();
				if( oldValue == null && _boundContextArtifactRshipId != null
					|| oldValue != null && !oldValue.EqualsIgnoreVersion( _boundContextArtifactRshipId ) )
				{
					FirePropertyChanged( nameof( BoundContextArtifactRshipId ) );
				}
			}
		}
		/// <summary>
		/// Derived flag written by UpdateCanConfigureStorageLocation; like the other derived and
		/// UI-only properties, its setter skips Validate and only raises PropertyChanged.
		/// </summary>
		private bool _canConfigureStorageLocation;

		public bool CanConfigureStorageLocation
		{
			get { return _canConfigureStorageLocation; }
			set
			{
				// The equality guard matters: OnPropertyChangedHandler revalidates the default
				// target and restriction only when this value actually flips.
				if (_canConfigureStorageLocation == value)
					return;
				_canConfigureStorageLocation = value;
				FirePropertyChanged( nameof( CanConfigureStorageLocation ) );
			}
		}
		private bool _canExcludeElementOnApplyPattern;

		public bool CanExcludeElementOnApplyPattern
		{
			get { return _canExcludeElementOnApplyPattern; }
			set
			{
				if( _canExcludeElementOnApplyPattern != value )
				{
					_canExcludeElementOnApplyPattern = value;
					Validate();
					FirePropertyChanged( nameof( CanExcludeElementOnApplyPattern ) );
				}
			}
		}
		private string _clientElementName;

		public string ClientElementName
		{
			get { return _clientElementName; }
			set
			{
				if (_clientElementName != value)
				{
					_clientElementName = value;
					Validate();
					FirePropertyChanged( nameof( ClientElementName ) );
				}
			}
		}
		private EntityId _configurationId;

		public EntityId ConfigurationId
		{
			get { return _configurationId; }
			set
			{
				var oldValue = _configurationId;
				_configurationId = value;
				Validate();
				if( oldValue == null && _configurationId != null
					|| oldValue != null && !oldValue.EqualsIgnoreVersion( _configurationId ) )
				{
					FirePropertyChanged( nameof( ConfigurationId ) );
				}
			}
		}
		private string _description;

		public string Description
		{
			get { return _description; }
			set
			{
				if( _description != value )
				{
					_description = value;
					Validate();
					FirePropertyChanged( nameof( Description ) );
				}
			}
		}
		/// <summary>
		/// Outcome of ValidateDefaultTargetElementData; it is computed, never copied from or to
		/// view data.
		/// </summary>
		private ConfigurationStatus _defaultTargetElementConfigurationStatus;

		public ConfigurationStatus DefaultTargetElementConfigurationStatus
		{
			get { return _defaultTargetElementConfigurationStatus; }
			set
			{
				if (_defaultTargetElementConfigurationStatus == value)
					return;
				_defaultTargetElementConfigurationStatus = value;
				FirePropertyChanged( nameof( DefaultTargetElementConfigurationStatus ) );
			}
		}
		/// <summary>
		/// Writing this through the setter does not recompute the configuration status;
		/// DefaultTargetElementChanged writes the field directly and revalidates explicitly.
		/// </summary>
		private EntityId _defaultTargetElementId;

		public EntityId DefaultTargetElementId
		{
			get { return _defaultTargetElementId; }
			set
			{
				var oldValue = _defaultTargetElementId;
				_defaultTargetElementId = value;
				Validate();
				if( oldValue == null && _defaultTargetElementId != null
					|| oldValue != null && !oldValue.EqualsIgnoreVersion( _defaultTargetElementId ) )
				{
					FirePropertyChanged( nameof( DefaultTargetElementId ) );
				}
			}
		}
		private string _defaultTargetElementName;

		public string DefaultTargetElementName
		{
			get { return _defaultTargetElementName; }
			set
			{
				if( _defaultTargetElementName != value )
				{
					_defaultTargetElementName = value;
					Validate();
					FirePropertyChanged( nameof( DefaultTargetElementName ) );
				}
			}
		}
		/// <summary>
		/// Compared against the restriction hierarchy in MeetsRestrictionStereoTypeConditions and
		/// passed to IsArtifactParentValid for artifact elements.
		/// </summary>
		private string _defaultTargetElementStereoTypeHierarchy;

		public string DefaultTargetElementStereoTypeHierarchy
		{
			get { return _defaultTargetElementStereoTypeHierarchy; }
			set
			{
				if( _defaultTargetElementStereoTypeHierarchy != value )
				{
					_defaultTargetElementStereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged( nameof( DefaultTargetElementStereoTypeHierarchy ) );
				}
			}
		}
		/// <summary>
		/// Computed in InitDialogData from Name, ClientElementName and ServerElementName; it is not
		/// recomputed when those properties change later.
		/// </summary>
		private string _displayName;

		public string DisplayName
		{
			get { return _displayName; }
			set
			{
				if (_displayName == value)
					return;
				_displayName = value;
				FirePropertyChanged( nameof( DisplayName ) );
			}
		}
		private bool _excludeElementOnApplyPattern;

		public bool ExcludeElementOnApplyPattern
		{
			get { return _excludeElementOnApplyPattern; }
			set
			{
				if( _excludeElementOnApplyPattern != value )
				{
					_excludeElementOnApplyPattern = value;
					Validate();
					FirePropertyChanged( nameof( ExcludeElementOnApplyPattern ) );
				}
			}
		}
		private string _hierarchicalStereoTypeId;

		public string HierarchicalStereoTypeId
		{
			get { return _hierarchicalStereoTypeId; }
			set
			{
				if (_hierarchicalStereoTypeId != value)
				{
					_hierarchicalStereoTypeId = value;
					Validate();
					FirePropertyChanged( nameof( HierarchicalStereoTypeId ) );
				}
			}
		}
		private bool _isDefaultTargetSelectionAllowedForEntity;

		public bool IsDefaultTargetSelectionAllowedForEntity
		{
			get { return _isDefaultTargetSelectionAllowedForEntity; }
			set
			{
				if( _isDefaultTargetSelectionAllowedForEntity != value )
				{
					_isDefaultTargetSelectionAllowedForEntity = value;
					Validate();
					FirePropertyChanged( nameof( IsDefaultTargetSelectionAllowedForEntity ) );
				}
			}
		}
		private bool _isExpanded;

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				if (_isExpanded == value)
					return;
				_isExpanded = value;
				FirePropertyChanged( nameof( IsExpanded ) );
			}
		}
		private bool _isInProject;

		public bool IsInProject
		{
			get { return _isInProject; }
			set
			{
				if(_isInProject == value)
					return;
				_isInProject = value;
				FirePropertyChanged( nameof( IsInProject ) );
			}
		}
		/// <summary>
		/// A change here reaches OnPropertyChangedHandler and recomputes
		/// CanConfigureStorageLocation, which depends on the parent dialog's pattern kind for
		/// context elements.
		/// </summary>
		private bool _isPatternContextElement;

		public bool IsPatternContextElement
		{
			get { return _isPatternContextElement; }
			set
			{
				if( _isPatternContextElement != value )
				{
					_isPatternContextElement = value;
					Validate();
					FirePropertyChanged( nameof( IsPatternContextElement ) );
				}
			}
		}
		/// <summary>
		/// Placeholders can never configure a storage location; changing this flag recomputes
		/// CanConfigureStorageLocation through the handler.
		/// </summary>
		private bool _isPlaceholder;

		public bool IsPlaceholder
		{
			get { return _isPlaceholder; }
			set
			{
				if( _isPlaceholder != value )
				{
					_isPlaceholder = value;
					Validate();
					FirePropertyChanged( nameof( IsPlaceholder ) );
				}
			}
		}
		private bool _isReadOnly;

		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set
			{
				if (_isReadOnly == value)
					return;
				_isReadOnly = value;
				FirePropertyChanged( nameof( IsReadOnly ) );
			}
		}
		/// <summary>
		/// Runs PropagateDialogValidation before reporting the base result; SelfAndChildrenAreValid
		/// reads the same base result without that step.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				PropagateDialogValidation();

				return base.IsValid;
			}
		}
		/// <summary>
		/// Outcome of ValidateRestrictionStereoTypeData, reported by the same three-state
		/// enumeration as the default target status.
		/// </summary>
		private ConfigurationStatus _restrictionStereoTypeConfigurationStatus;

		public ConfigurationStatus RestrictionStereoTypeConfigurationStatus
		{
			get { return _restrictionStereoTypeConfigurationStatus; }
			set
			{
				if (_restrictionStereoTypeConfigurationStatus == value)
					return;
				_restrictionStereoTypeConfigurationStatus = value;
				FirePropertyChanged( nameof( RestrictionStereoTypeConfigurationStatus ) );
			}
		}
		private string _label;

		public string Label
		{
			get { return _label; }
			set
			{
				if( _label != value )
				{
					_label = value;
					Validate();
					FirePropertyChanged( nameof( Label ) );
				}
			}
		}
		private string _labelWatermark;

		public string LabelWatermark
		{
			get { return _labelWatermark; }
			set
			{
				if (_labelWatermark == value) 
					return;
				_labelWatermark = value;
				FirePropertyChanged( nameof( LabelWatermark ) );
			}
		}
		/// <summary>
		/// Setting Name also derives LabelWatermark, so Name should be assigned before any code
		/// relies on the watermark.
		/// </summary>
		private string _name;

		public string Name
		{
			get { return _name; }
			set
			{
				if( _name != value )
				{
					_name = value;
					// A null or empty name leaves the previous watermark unchanged instead of
					// clearing it.
					if (!string.IsNullOrEmpty( _name ))
					{
						// Removes every brace character; for example "{Order}Handler" yields the
						// watermark "OrderHandler".
						LabelWatermark = _name.Replace( "{", string.Empty ).Replace( "}", string.Empty );
					}
					Validate();
					FirePropertyChanged( nameof( Name ) );
				}
			}
		}
		/// <summary>
		/// Must be non-null when the default target or restriction is validated, because
		/// IsDefaultTargetElementValid and IsRestrictionStereoTypeValid read its EntityTypeId
		/// directly.
		/// </summary>
		private EntityId _patternElementId;

		public EntityId PatternElementId
		{
			get { return _patternElementId; }
			set
			{
				var oldValue = _patternElementId;
				_patternElementId = value;
				Validate();
				if( oldValue == null && _patternElementId != null
					|| oldValue != null && !oldValue.EqualsIgnoreVersion( _patternElementId ) )
				{
					FirePropertyChanged( nameof( PatternElementId ) );
				}
			}
		}
		private long _position;

		public long Position
		{
			get { return _position; }
			set
			{
				if( _position != value)
				{
					_position = value;
					Validate();
					FirePropertyChanged( nameof( Position ) );
				}
			}
		}
		/// <summary>
		/// Entity type looked up for the selected restriction stereotype; IsParentEntityTypeValid
		/// checks it for elements that are not artifacts.
		/// </summary>
		private string _restrictionEntityType;

		public string RestrictionEntityType
		{
			get { return _restrictionEntityType; }
			set
			{
				if( _restrictionEntityType != value )
				{
					_restrictionEntityType = value;
					Validate();
					FirePropertyChanged( nameof( RestrictionEntityType ) );
				}
			}
		}
		private string _restrictionStereotypeHierarchicalId;

		public string RestrictionStereotypeHierarchicalId
		{
			get { return _restrictionStereotypeHierarchicalId; }
			set
			{
				if( _restrictionStereotypeHierarchicalId != value )
				{
					_restrictionStereotypeHierarchicalId = value;
					Validate();
					FirePropertyChanged( nameof( RestrictionStereotypeHierarchicalId ) );
				}
			}
		}
		/// <summary>
		/// When non-null, it narrows which default targets are accepted:
		/// MeetsRestrictionStereoTypeConditions requires the target's hierarchy to match it.
		/// </summary>
		private string _restrictionStereoTypeHierarchy;

		public string RestrictionStereoTypeHierarchy
		{
			get { return _restrictionStereoTypeHierarchy; }
			set
			{
				if( _restrictionStereoTypeHierarchy != value )
				{
					_restrictionStereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged( nameof( RestrictionStereoTypeHierarchy ) );
				}
			}
		}
		private EntityId _restrictionStereoTypeId;

		public EntityId RestrictionStereoTypeId
		{
			get { return _restrictionStereoTypeId; }
			set
			{
				var oldValue = _restrictionStereoTypeId;
				_restrictionStereoTypeId = value;
				Validate();
				if( oldValue == null && _restrictionStereoTypeId != null
					|| oldValue != null && !oldValue.EqualsIgnoreVersion( _restrictionStereoTypeId ) )
				{
					FirePropertyChanged( nameof( RestrictionStereoTypeId ) );
				}
			}
		}
		private string _restrictionStereoTypeName;

		public string RestrictionStereoTypeName
		{
			get { return _restrictionStereoTypeName; }
			set
			{
				if( _restrictionStereoTypeName != value )
				{
					_restrictionStereoTypeName = value;
					Validate();
					FirePropertyChanged( nameof( RestrictionStereoTypeName ) );
				}
			}
		}
		/// <summary>
		/// Returns the base validity without calling PropagateDialogValidation, unlike the IsValid
		/// override above.
		/// </summary>
		public bool SelfAndChildrenAreValid
		{
			get
			{
				return base.IsValid;
			}
		}
		private string _serverElementName;

		public string ServerElementName
		{
			get { return _serverElementName; }
			set
			{
				if (_serverElementName != value)
				{
					_serverElementName = value;
					Validate();
					FirePropertyChanged( nameof( ServerElementName ) );
				}
			}
		}
		private string _stereoTypeHierarchy;

		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if( _stereoTypeHierarchy != value )
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged( nameof( StereoTypeHierarchy ) );
				}
			}
		}
		private EntityId _stereoTypeId;

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if( oldValue == null && _stereoTypeId != null
					|| oldValue != null && !oldValue.EqualsIgnoreVersion( _stereoTypeId ) )
				{
					FirePropertyChanged( nameof( StereoTypeId ) );
				}
			}
		}
		private string _stereoTypeName;

		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			set
			{
				if( _stereoTypeName != value )
				{
					_stereoTypeName = value;
					Validate();
					FirePropertyChanged( nameof( StereoTypeName ) );
				}
			}
		}

		#endregion

		#region add child

		/// <summary>
		/// Routes a child arriving for the artifact parent-type collection into the private list;
		/// every other child goes to the base class. The string must match the property name
		/// exactly.
		/// </summary>
		protected override void AddChild( ViewModel childViewModel, string propertyName )
		{
			if( propertyName == "ArtifactAvailableParentTypes" )
			{
				_artifactAvailableParentTypes.Add( (PatternElementConfigurationArtifactParentTypeModel)childViewModel );
			}
			else
			{
				base.AddChild( childViewModel, propertyName );
			}

			// The parent link is set for every child, whichever branch stored it.
			childViewModel.SetParentViewModel( this );
		}

		#endregion

		#region copy members

		/// <summary>
		/// Copies the content from the given ViewData instance to this ViewModel. Usually only invoked by the framework.
		/// </summary>
		protected override void CopyFromViewData( ViewData viewData )
		{
			// The cast throws if the framework passes another view data type.
			var data = (PatternElementConfigurationViewData)viewData;

			// Each assignment goes through its setter, so Validate runs and events fire per
			// property; flag setters here also trigger UpdateCanConfigureStorageLocation through
			// the handler before all data is present.
			Name = data.Name;
			Position = data.Position;
			Label = data.Label;
			Description = data.Description;
			ConfigurationId = data.ConfigurationId;
			PatternElementId = data.PatternElementId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			IsPatternContextElement = data.IsPatternContextElement;
			BoundContextArtifactRshipId = data.BoundContextArtifactRshipId;
			ClientElementName = data.ClientElementName;
			ServerElementName = data.ServerElementName;
			ExcludeElementOnApplyPattern = data.ExcludeElementOnApplyPattern;
			CanExcludeElementOnApplyPattern = data.CanExcludeElementOnApplyPattern;
			DefaultTargetElementId = data.DefaultTargetElementId;
			DefaultTargetElementName = data.DefaultTargetElementName;
			DefaultTargetElementStereoTypeHierarchy = data.DefaultTargetElementStereoTypeHierarchy;
			RestrictionStereoTypeId = data.RestrictionStereoTypeId;
			RestrictionStereoTypeName = data.RestrictionStereoTypeName;
			RestrictionStereoTypeHierarchy = data.RestrictionStereoTypeHierarchy;
			IsPlaceholder = data.IsPlaceholder;
			IsDefaultTargetSelectionAllowedForEntity = data.IsDefaultTargetSelectionAllowedForEntity;
			// AvailableParents and the collection must be loaded before InitDialogData, because
			// the parent-type checks read both.
			AvailableParents = data.AvailableParents;
			HierarchicalStereoTypeId = data.HierarchicalStereoTypeId;
			StereoTypeId = data.StereoTypeId;
			StereoTypeName = data.StereoTypeName;
			RestrictionStereotypeHierarchicalId = data.RestrictionStereotypeHierarchicalId;
			RestrictionEntityType = data.RestrictionEntityType;

			// Copied after the scalar properties so the collection's items get this instance as
			// their parent before the dialog data is derived.
			_artifactAvailableParentTypes.CopyFromViewDataCollection( this, data.ArtifactAvailableParentTypes );
			// Runs last so IsInProject, DisplayName, CanConfigureStorageLocation and both
			// configuration statuses are computed from the complete data set.
			InitDialogData();
		}

		/// <summary>
		/// Copies the content from this ViewModel to the given ViewData instance. Usually only invoked by the framework.
		/// </summary>
		protected override void CopyToViewData( ViewData viewData )
		{
			// Only the persisted properties are written back; IsExpanded, IsReadOnly, DisplayName,
			// LabelWatermark, CanConfigureStorageLocation, IsInProject and the two statuses stay
			// in the view model.
			var data = (PatternElementConfigurationViewData)viewData;

			data.Name = Name;
			data.Position = Position;
			data.Label = Label;
			data.Description = Description;
			data.ConfigurationId = ConfigurationId;
			data.PatternElementId = PatternElementId;
			data.StereoTypeHierarchy = StereoTypeHierarchy;
			data.IsPatternContextElement = IsPatternContextElement;
			data.BoundContextArtifactRshipId = BoundContextArtifactRshipId;
			data.ClientElementName = ClientElementName;
			data.ServerElementName = ServerElementName;
			data.ExcludeElementOnApplyPattern = ExcludeElementOnApplyPattern;
			data.CanExcludeElementOnApplyPattern = CanExcludeElementOnApplyPattern;
			data.DefaultTargetElementId = DefaultTargetElementId;
			data.DefaultTargetElementName = DefaultTargetElementName;
			data.DefaultTargetElementStereoTypeHierarchy = DefaultTargetElementStereoTypeHierarchy;
			data.RestrictionStereoTypeId = RestrictionStereoTypeId;
			data.RestrictionStereoTypeName = RestrictionStereoTypeName;
			data.RestrictionStereoTypeHierarchy = RestrictionStereoTypeHierarchy;
			data.IsPlaceholder = IsPlaceholder;
			data.IsDefaultTargetSelectionAllowedForEntity = IsDefaultTargetSelectionAllowedForEntity;
			data.AvailableParents = AvailableParents;
			data.HierarchicalStereoTypeId = HierarchicalStereoTypeId;
			data.StereoTypeId = StereoTypeId;
			data.StereoTypeName = StereoTypeName;
			data.RestrictionStereotypeHierarchicalId = RestrictionStereotypeHierarchicalId;
			data.RestrictionEntityType = RestrictionEntityType;

			// Replaces the view data's collection with data produced from the current child view
			// models.
			data.ArtifactAvailableParentTypes = _artifactAvailableParentTypes.GetViewDataCollection<PatternElementConfigurationArtifactParentTypeData>();
		}

		#endregion

		#region manage children

		/// <summary>
		/// With local initialization the child is created in place, initialized with this element's
		/// EntityId and this view model as parent; otherwise the view model service creates it.
		/// Either way it is added to the collection and returned.
		/// </summary>
		public PatternElementConfigurationArtifactParentTypeModel CreateItemInArtifactAvailableParentTypes( bool localInitialization )
		{
			PatternElementConfigurationArtifactParentTypeModel newViewModel;
			if( localInitialization )
			{
				newViewModel = new PatternElementConfigurationArtifactParentTypeModel();
				newViewModel.InitNew(EntityId, this );
			}
			else
			{
				newViewModel = ViewModelService.InitViewModel <PatternElementConfigurationArtifactParentTypeModel>(this );
			}

			// The overload taking this also ties the new child to this view model while adding it.
			_artifactAvailableParentTypes.Add( this, newViewModel );

			return newViewModel;
		}

		/// <summary>
		/// Appending the artifact parent-type items makes framework-wide traversals, such as
		/// validation and copying, reach them as children.
		/// </summary>
		protected override List <ViewModel> GetChildren()
		{
			var list = base.GetChildren();
			list.AddRange( _artifactAvailableParentTypes.Cast <ViewModel>() );
			return list;
		}

		/// <summary>
		/// Removes only from the collection; it does not reset the item's parent link.
		/// </summary>
		public void RemoveItemFromArtifactAvailableParentTypes( PatternElementConfigurationArtifactParentTypeModel item )
		{
			_artifactAvailableParentTypes.Remove( item );
		}

		#endregion

		#region validate

		/// <summary>
		/// An iterator that yields each non-null id in a fixed order, starting with the element's
		/// own EntityId; null ids are skipped rather than yielded.
		/// </summary>
		protected override IEnumerable <EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (ConfigurationId != null)
			{
				yield return ConfigurationId;
			}
			if (PatternElementId != null)
			{
				yield return PatternElementId;
			}
			if (BoundContextArtifactRshipId != null)
			{
				yield return BoundContextArtifactRshipId;
			}
			if (DefaultTargetElementId != null)
			{
				yield return DefaultTargetElementId;
			}
			if (RestrictionStereoTypeId != null)
			{
				yield return RestrictionStereoTypeId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		/// <summary>
		/// Sets a null error for every property, including the ones the default target and
		/// restriction checks report on. A later Validate from any setter therefore replaces their
		/// localized errors with null until those checks run again.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidatePosition();
			ValidateLabel();
			ValidateDescription();
			ValidateConfigurationId();
			ValidatePatternElementId();
			ValidateIsExpanded();
			ValidateStereoTypeHierarchy();
			ValidateLabelWatermark();
			ValidateIsReadOnly();
			ValidateIsPatternContextElement();
			ValidateBoundContextArtifactRshipId();
			ValidateClientElementName();
			ValidateServerElementName();
			ValidateDisplayName();
			ValidateExcludeElementOnApplyPattern();
			ValidateCanExcludeElementOnApplyPattern();
			ValidateDefaultTargetElementId();
			ValidateDefaultTargetElementName();
			ValidateDefaultTargetElementStereoTypeHierarchy();
			ValidateRestrictionStereoTypeId();
			ValidateRestrictionStereoTypeName();
			ValidateRestrictionStereoTypeHierarchy();
			ValidateIsPlaceholder();
			ValidateCanConfigureStorageLocation();
			ValidateIsDefaultTargetSelectionAllowedForEntity();
			ValidateAvailableParents();
			ValidateArtifactAvailableParentTypes();
			ValidateHierarchicalStereoTypeId();
			ValidateStereoTypeId();
			ValidateStereoTypeName();
			ValidateRestrictionStereotypeHierarchicalId();
			ValidateRestrictionEntityType();
			ValidateIsInProject();
			ValidateDefaultTargetElementConfigurationStatus();
			ValidateRestrictionStereoTypeConfigurationStatus();
		}

		/// <summary>
		/// Each Validate helper below writes a null error for its property, so none of them can
		/// produce an error on its own.
		/// </summary>
		private void ValidateAvailableParents()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( AvailableParents ), errorLocalizationKey );
		}

		private void ValidateArtifactAvailableParentTypes()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( ArtifactAvailableParentTypes ), errorLocalizationKey );
		}

		private void ValidateBoundContextArtifactRshipId()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( BoundContextArtifactRshipId ), errorLocalizationKey );
		}

		private void ValidateCanConfigureStorageLocation()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( CanConfigureStorageLocation ), errorLocalizationKey );
		}

		private void ValidateCanExcludeElementOnApplyPattern()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( CanExcludeElementOnApplyPattern ), errorLocalizationKey );
		}

		private void ValidateClientElementName()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( ClientElementName ), errorLocalizationKey );
		}

		private void ValidateConfigurationId()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( ConfigurationId ), errorLocalizationKey );
		}

		private void ValidateDefaultTargetElementConfigurationStatus()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( DefaultTargetElementConfigurationStatus ), errorLocalizationKey );
		}

		private void ValidateDefaultTargetElementId()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( DefaultTargetElementId ), errorLocalizationKey );
		}

		private void ValidateDefaultTargetElementName()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( DefaultTargetElementName ), errorLocalizationKey );
		}

		private void ValidateDefaultTargetElementStereoTypeHierarchy()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( DefaultTargetElementStereoTypeHierarchy ), errorLocalizationKey );
		}

		private void ValidateDescription()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( Description ), errorLocalizationKey );
		}

		private void ValidateDisplayName()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( DisplayName ), errorLocalizationKey );
		}

		private void ValidateExcludeElementOnApplyPattern()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( ExcludeElementOnApplyPattern ), errorLocalizationKey );
		}

		private void ValidateHierarchicalStereoTypeId()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( HierarchicalStereoTypeId ), errorLocalizationKey );
		}

		private void ValidateIsDefaultTargetSelectionAllowedForEntity()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( IsDefaultTargetSelectionAllowedForEntity ), errorLocalizationKey );
		}

		private void ValidateIsExpanded()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( IsExpanded ), errorLocalizationKey );
		}

		private void ValidateIsPatternContextElement()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( IsPatternContextElement ), errorLocalizationKey );
		}

		private void ValidateIsPlaceholder()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( IsPlaceholder ), errorLocalizationKey );
		}

		private void ValidateIsReadOnly()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( IsReadOnly ), errorLocalizationKey );
		}

		private void ValidateLabel()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( Label ), errorLocalizationKey );
		}

		private void ValidateLabelWatermark()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( LabelWatermark ), errorLocalizationKey );
		}

		private void ValidateName()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( Name ), errorLocalizationKey );
		}

		private void ValidatePatternElementId()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( PatternElementId ), errorLocalizationKey );
		}

		private void ValidatePosition()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( Position ), errorLocalizationKey );
		}

		private void ValidateRestrictionEntityType()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( RestrictionEntityType ), errorLocalizationKey );
		}

		private void ValidateRestrictionStereoTypeConfigurationStatus()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( RestrictionStereoTypeConfigurationStatus ), errorLocalizationKey );
		}

		private void ValidateRestrictionStereotypeHierarchicalId()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( RestrictionStereotypeHierarchicalId ), errorLocalizationKey );
		}

		private void ValidateRestrictionStereoTypeHierarchy()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( RestrictionStereoTypeHierarchy ), errorLocalizationKey );
		}

		private void ValidateRestrictionStereoTypeName()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( RestrictionStereoTypeName ), errorLocalizationKey );
		}

		private void ValidateRestrictionStereoTypeId()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( RestrictionStereoTypeId ), errorLocalizationKey );
		}

		private void ValidateServerElementName()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( ServerElementName ), errorLocalizationKey );
		}

		private void ValidateStereoTypeHierarchy()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( StereoTypeHierarchy ), errorLocalizationKey );
		}

		private void ValidateStereoTypeId()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( StereoTypeId ), errorLocalizationKey );
		}

		private void ValidateStereoTypeName()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( StereoTypeName ), errorLocalizationKey );
		}
		#endregion

		#region private helpers

		/// <summary>
		/// Derives the dialog-only state after a copy. IsInProject is false when PatternElementId
		/// is null, because the null-conditional yields null, which never equals Project.
		/// </summary>
		private void InitDialogData()
		{
			IsInProject = PatternElementId?.ContextKind == ContextKind.Project;
			DisplayName = PatternElementNameExtension.GetPatternContextElementDisplayName(Name, ClientElementName, ServerElementName);
			// Recomputing the flag first matters because both validations return NotConfigured
			// whenever CanConfigureStorageLocation is false.
			UpdateCanConfigureStorageLocation();
			// Called explicitly because the handler revalidates only when
			// CanConfigureStorageLocation changes, and after a copy it may keep its old value.
			ValidateDefaultTargetElementRestrictions();
		}

		/// <summary>
		/// The restriction is checked before the default target; the default target check also
		/// reads the restriction hierarchy.
		/// </summary>
		private void ValidateDefaultTargetElementRestrictions()
		{
			ValidateRestrictionStereoTypeData();
			ValidateDefaultTargetElementData();
		}

		/// <summary>
		/// Reacts to this instance's own events. A flag change recomputes
		/// CanConfigureStorageLocation; if that value flips, the resulting event comes back here
		/// and revalidates both selections.
		/// </summary>
		private void OnPropertyChangedHandler( object sender, PropertyChangedEventArgs e )
		{
			switch( e.PropertyName )
			{
				case "CanConfigureStorageLocation":
					ValidateDefaultTargetElementRestrictions();
					break;
				case "IsPatternContextElement":
				case "IsPlaceholder":
				case "IsDefaultTargetSelectionAllowedForEntity":
					UpdateCanConfigureStorageLocation();
					break;
			}
		}

		/// <summary>
		/// Decides the flag in priority order. If selection is not allowed for the entity, or the
		/// element is a placeholder, the result is false. A non-context element gives true. A
		/// context element gives true only when its parent is a PatternDialogModel whose kind is
		/// not External. For example: allowed, not a placeholder, context element, External parent
		/// gives false.
		/// </summary>
		internal void UpdateCanConfigureStorageLocation()
		{
			if ( ! IsDefaultTargetSelectionAllowedForEntity )
			{
				CanConfigureStorageLocation = false;
				return;
			}

			if (IsPlaceholder)
			{
                CanConfigureStorageLocation = false;
                return;
            }  
			
			if ( ! IsPatternContextElement )
			{
				CanConfigureStorageLocation = true;
				return;
			}

			if (ParentViewModel is PatternDialogModel patternDialogModel)
			{
				CanConfigureStorageLocation = patternDialogModel.PatternKind != PatternKind.External;
				return;
			}

			// A context element whose parent is missing or is not a PatternDialogModel cannot
			// configure a storage location.
			CanConfigureStorageLocation = false;
		}

		/// <summary>
		/// Entry point for a new default target selection from the dialog; a null selection clears
		/// the target and leaves the status NotConfigured.
		/// </summary>
		internal void DefaultTargetElementChanged(ViewModel selectedElementView)
		{
			SetDefaultTargetDataAndNotify(selectedElementView);
			ValidateDefaultTargetElementData();
		}

		/// <summary>
		/// After the restriction changes, the default target is revalidated too, because
		/// MeetsRestrictionStereoTypeConditions depends on the restriction hierarchy.
		/// </summary>
		internal void RestrictedStereoTypeChanged(SystemStereoTypeSimpleViewModel selectedStereoTypeView)
		{
			SetRestrictionStereoTypeData(selectedStereoTypeView);
			ValidateDefaultTargetElementData();
		}

		private void SetRestrictionStereoTypeData(SystemStereoTypeSimpleViewModel selectedStereoTypeView)
		{
			SetRestrictionStereoTypeDataAndNotify(selectedStereoTypeView);
			// Clearing the restriction resets its status to NotConfigured and clears its error
			// without running the parent check.
			if (selectedStereoTypeView == null)
			{
				InternalSetRestrictionStereoTypeConfigurationStatus(ConfigurationStatus.NotConfigured);
				return;
			}

			ValidateRestrictionStereoTypeData();
		}

		/// <summary>
		/// Writes the backing fields directly, skipping the setters' Validate calls and change
		/// checks, then raises PropertyChanged for all five restriction properties unconditionally.
		/// </summary>
		private void SetRestrictionStereoTypeDataAndNotify(SystemStereoTypeSimpleViewModel selectedStereoTypeView)
		{
			_restrictionStereoTypeId = selectedStereoTypeView?.EntityId;
			_restrictionStereotypeHierarchicalId = selectedStereoTypeView?.HierarchicalSuperStereotypeId;
			_restrictionStereoTypeHierarchy = selectedStereoTypeView?.StereoTypeHierarchy;
			// The entity type comes from the workspace cache rather than from the selected view
			// model.
			_restrictionEntityType = GetRestrictionEntityType(selectedStereoTypeView);
			_restrictionStereoTypeName = selectedStereoTypeView?.Name;

			FirePropertyChanged( nameof( RestrictionStereoTypeId ) );
			FirePropertyChanged( nameof( RestrictionStereotypeHierarchicalId ) ); 
			FirePropertyChanged( nameof( RestrictionStereoTypeHierarchy ) ); 
			FirePropertyChanged( nameof( RestrictionEntityType ) );
			FirePropertyChanged( nameof( RestrictionStereoTypeName ) );
		}

		/// <summary>
		/// Like the restriction version, this bypasses the setters so Validate does not run and
		/// every event fires, even when the selection is unchanged.
		/// </summary>
		private void SetDefaultTargetDataAndNotify(ViewModel selectedElementView)
		{
			_defaultTargetElementId = selectedElementView?.EntityId;
			_defaultTargetElementName = selectedElementView?.TryGetName();
			if( selectedElementView == null )
			{
				_defaultTargetElementStereoTypeHierarchy = null;
			}
			else
			{
				// The out value is used whether or not the try succeeds; what it holds on failure
				// is decided by TryGetStereoTypeHierarchy.
				selectedElementView.TryGetStereoTypeHierarchy( out var stereoTypeHierarchy );
				_defaultTargetElementStereoTypeHierarchy = stereoTypeHierarchy;
			}

			FirePropertyChanged( nameof( DefaultTargetElementId ) );
			FirePropertyChanged( nameof( DefaultTargetElementName ) );
			FirePropertyChanged( nameof( DefaultTargetElementStereoTypeHierarchy ) );
		}

		/// <summary>
		/// Returns null for a cleared selection; otherwise it looks up the cached type by the
		/// stereotype's id.
		/// </summary>
		private string GetRestrictionEntityType(SystemStereoTypeSimpleViewModel selectedStereoTypeView)
		{
			if (selectedStereoTypeView == null)
				return null;

			return ApplicationService.WorkspaceMenu.GetStereoTypeObjectifTypeFromCache( selectedStereoTypeView.EntityId.Id );
		}

		/// <summary>
		/// Sets exactly one status: NotConfigured when storage cannot be configured or no target is
		/// chosen, otherwise Valid or Invalid. Only the Invalid path passes an error key, so the
		/// other outcomes clear the error on DefaultTargetElementName.
		/// </summary>
		private void ValidateDefaultTargetElementData()
		{
			if ( ! CanConfigureStorageLocation )
			{
				InternalSetDefaultTargetElementConfigurationStatus( ConfigurationStatus.NotConfigured );
				return;
			}

			if( DefaultTargetElementId == null )
			{
				InternalSetDefaultTargetElementConfigurationStatus( ConfigurationStatus.NotConfigured );
				return;
			}

			if (IsDefaultTargetElementValid(out var errorLocalizationKey))
			{
				InternalSetDefaultTargetElementConfigurationStatus( ConfigurationStatus.ConfigurationValid );
				return;
			}

			InternalSetDefaultTargetElementConfigurationStatus( ConfigurationStatus.ConfigurationInvalid, errorLocalizationKey );
		}

		/// <summary>
		/// Same cascade as the default target check but applied to the restriction stereotype,
		/// reporting on RestrictionStereoTypeName.
		/// </summary>
		private void ValidateRestrictionStereoTypeData()
		{
			if ( ! CanConfigureStorageLocation )
			{
				InternalSetRestrictionStereoTypeConfigurationStatus( ConfigurationStatus.NotConfigured );
				return;
			}

			if( RestrictionStereoTypeId == null )
			{
				InternalSetRestrictionStereoTypeConfigurationStatus( ConfigurationStatus.NotConfigured );
				return;
			}

			if (IsRestrictionStereoTypeValid(out var errorLocalizationKey))
			{
				InternalSetRestrictionStereoTypeConfigurationStatus( ConfigurationStatus.ConfigurationValid );
				return;
			}

			InternalSetRestrictionStereoTypeConfigurationStatus( ConfigurationStatus.ConfigurationInvalid, errorLocalizationKey );
		}

		/// <summary>
		/// Sets the status, then the error, on RestrictionStereoTypeName; a null key clears any
		/// previous error there.
		/// </summary>
		private void InternalSetRestrictionStereoTypeConfigurationStatus( ConfigurationStatus configurationStatus, string errorLocalizationKey = null)
		{
			RestrictionStereoTypeConfigurationStatus = configurationStatus;
			LocalizeAndSetValidationErrorForProperty( nameof(RestrictionStereoTypeName), errorLocalizationKey );

		}

		/// <summary>
		/// The error is attached to DefaultTargetElementName, the property the dialog shows for the
		/// target, not to the status property.
		/// </summary>
		private void InternalSetDefaultTargetElementConfigurationStatus( ConfigurationStatus configurationStatus, string errorLocalizationKey = null )
		{
			DefaultTargetElementConfigurationStatus = configurationStatus;
			LocalizeAndSetValidationErrorForProperty( nameof(DefaultTargetElementName), errorLocalizationKey );
		}

		/// <summary>
		/// A null or empty key gives a null message, which clears the property's error instead of
		/// localizing an empty string.
		/// </summary>
		private void LocalizeAndSetValidationErrorForProperty(string propertyName, string errorLocalizationKey)
		{
			var errorMessage = string.IsNullOrEmpty(errorLocalizationKey) ? null : LocalizationService.Localize( errorLocalizationKey );
			SetValidationError( propertyName, errorMessage );
		}

		/// <summary>
		/// Artifact elements take their parent types from the child collection; all others split
		/// AvailableParents on '|'. For example, "X|Y" gives ["X", "Y"], and an empty string gives
		/// a single empty entry.
		/// </summary>
		public IList <string> GetAvailableParentTypes()
		{
			if( EntityId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact" )
			{
				IList <string> artifactParentTypesList = new List <string>();
				foreach( var availableParentType in ArtifactAvailableParentTypes )
				{
					artifactParentTypesList.Add( availableParentType.ParentType );
				}

				return artifactParentTypesList;
			}

			return AvailableParents.Split( '|' ).ToList();
		}

		/// <summary>
		/// Flattens the hierarchical stereotype ids of every root stereotype across all parent
		/// types, in collection order; duplicates are kept and an empty collection gives an empty
		/// list.
		/// </summary>
		public IList <string> GetArtifactParentRootStereoTypes()
		{
			IList <string> hierarchiesList = new List <string>();
			foreach( var availableParentType in ArtifactAvailableParentTypes )
			{
				foreach( var artifactParentRootStereoType in availableParentType.ArtifactParentRootStereoTypes )
				{
					hierarchiesList.Add( artifactParentRootStereoType.HierarchicalStereoTypeId );
				}
			}

			return hierarchiesList;
		}

		/// <summary>
		/// Like the other field validators, it only writes a null error for IsInProject.
		/// </summary>
		private void ValidateIsInProject()
		{
			string errorLocalizationKey = null;
			SetValidationError( nameof( IsInProject), errorLocalizationKey );
		}

		/// <summary>
		/// Checks the restriction condition first, so a target outside the restriction hierarchy
		/// reports that key even if it would otherwise be a valid parent. Artifact elements are
		/// then checked by stereotype hierarchy, others by the target's entity type.
		/// </summary>
		private bool IsDefaultTargetElementValid(out string errorLocalizationKey)
		{
            if ( ! MeetsRestrictionStereoTypeConditions() )
			{
				errorLocalizationKey = ValidationErrorLocalizationKey_DefaultTargetElementViolatedRestrictionStereotypeConditions;
				return false;
			}

			var isValid = PatternElementId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact"
				? IsArtifactParentValid( DefaultTargetElementStereoTypeHierarchy )
				: IsParentEntityTypeValid( DefaultTargetElementId.EntityTypeId );

			errorLocalizationKey = isValid ? null : ValidationErrorLocalizationKey_DefaultTargetElementNotValidAsParent;
			return isValid;
		}

		/// <summary>
		/// Artifact elements compare the restriction's stereotype hierarchy against the allowed
		/// root stereotypes; other elements check its cached entity type against AvailableParents.
		/// </summary>
		private bool IsRestrictionStereoTypeValid(out string errorLocalizationKey)
		{
			var isValid = PatternElementId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact"
				? IsArtifactParentValid( RestrictionStereoTypeHierarchy )
				: IsParentEntityTypeValid( RestrictionEntityType );

			errorLocalizationKey = isValid ? null : ValidationErrorLocalizationKey_RestrictionStereoTypeNotValidAsParent;
			return isValid;
		}

		/// <summary>
		/// With no restriction hierarchy every target passes; otherwise the comparison is delegated
		/// to IsOrHasInHierarchy on the restriction hierarchy.
		/// </summary>
		private bool MeetsRestrictionStereoTypeConditions()
		{
			if( RestrictionStereoTypeHierarchy == null )
				return true;

			return RestrictionStereoTypeHierarchy.IsOrHasInHierarchy( DefaultTargetElementStereoTypeHierarchy );
		}

		/// <summary>
		/// A null type counts as valid. Otherwise it searches the raw '|'-separated string with
		/// string.Contains; for example, "Y" is found in "X|Y".
		/// </summary>
		private bool IsParentEntityTypeValid( string parentEntityType )
		{
			if( parentEntityType == null )
				return true;

			if( AvailableParents.Contains( parentEntityType ) )
				return true;

			return false;
		}

		/// <summary>
		/// A null hierarchy counts as valid. Otherwise it returns true at the first root stereotype
		/// of any parent type whose hierarchy matches, and false when nothing matches, including
		/// when the collection is empty.
		/// </summary>
		private bool IsArtifactParentValid( string parentStereoTypeHierarchy )
		{
			if( parentStereoTypeHierarchy == null )
				return true;

			foreach(var artifactParentType in ArtifactAvailableParentTypes )
			{
				foreach( var artifactParentStereotype in artifactParentType.ArtifactParentRootStereoTypes )
				{
					if (artifactParentStereotype.StereoTypeHierarchy.IsOrHasInHierarchy( parentStereoTypeHierarchy ) )
						return true;
				}
			}

			return false;
		}

		#endregion private helpers
	}
}
