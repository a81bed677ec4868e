/*
 * Turns a StereoTypeDetailViewData into bindable properties and child view-model collections for a
 * stereotype detail dialog, validates them, and writes them back for saving. Child rows (static
 * properties, property types, parent aggregations, text snippets, document templates, hierarchical
 * queries) live in private ViewModelCollections that callers can only read through
 * ReadOnlyObservableCollection wrappers and change through the CreateItemIn…/RemoveItemFrom…
 * methods. CopyFromViewData loads and then normalizes the data and clears IsDirty; CopyToViewData
 * removes rows with blank names. Collection handlers remember removed rows that were already
 * saved. Nearly every scalar setter reruns the full Validate pass before it raises its change
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	[ViewModel(typeof (StereoTypeDetailViewData))]
	public partial class StereoTypeDetailViewModel : ValidatingViewModel, IResizableDialogModel
	{
		/// <summary>
		/// Context menu group keys. ManipulativeCommandsGroup is given to every newly added
		/// document template or hierarchical query row and is always put into the known group list.
		/// The other three keys are filtered out by IsProhibitedContextMenuGroup.
		/// </summary>
		internal const string ManipulativeCommandsGroup = "ManipulativeCommands";
		internal const string ConstructiveDynamicCommandsGroup = "ConstructiveDynamicCommands";
		internal const string ProductlineExtensionDynamicCommandsGroup = "ProductlineExtensionDynamicCommands";
		internal const string ConstructiveTileContentCommandsGroup = "ConstructiveTileContentCommands";

		private string _name;
		private long _buildIn;
		private bool _visible;
		private StereoTypeStaticPropertyViewModel _layoutStaticProperty;
		/// <summary>
		/// Created on the first CreateLayoutFileWatcher call and reused afterwards. Its Changed
		/// handler copies the watched file's text into LayoutStaticProperty.
		/// </summary>
		private FileSystemWatcher _layoutFileWatcher;
		private bool _isNew;
		private string _rationale;
		private DescriptionTemplateViewModel _descriptionTemplate;
		private StereoTypeContextKind _contextKind;
		private string _identifierPattern;
		private long? _identitySeed;
		private long? _identityIncrement;
		/// <summary>
		/// Compared with EqualsIgnoreVersion in its setter, so a version-only difference raises no
		/// notification.
		/// </summary>
		private EntityId _superStereoTypeId;
		private ViewModel _superStereoTypeForCreate;
		private string _tabPositionSettings;
		private bool _typeHasIdentifier;
		private byte[] _icon;
		private bool _isArtifact;
		private bool _isArtifactRelationship;
		private EntityId _rshipSourceStereoTypeId;
		private string _rshipSourceStereoTypeName;
		private EntityId _rshipTargetStereoTypeId;
		private string _rshipTargetStereoTypeName;
		private bool _isStereotypeUsed;
		private bool _abstract;
		private StereoTypeAggregationViewModel _selectedStereoTypeAggregation;
		private ObservableCompositeList _notReferencePropertiesCompositeList;
		private ObservableCompositeList _referencePropertiesCompositeList;
		private bool _isGlobal;
		/// <summary>
		/// Both flags are recomputed only in UpdatePropertyTypesAfterLoad, so they describe the
		/// property types as loaded, not later edits.
		/// </summary>
		private bool hasStandardPropertyTypes;
		private bool hasReferencePropertyTypes;
		private StereotypeSettingsViewModel _stereotypeSettings;
		private bool _isActivity;
		private long? _stereoTypeCustomColor;
		private bool _ordered;
		private StereoTypeTextSnippetViewModel _selectedTextSnippet;
		private bool _isReadOnly;
		private EntityId _contextEntityId;
		private StereoTypeContextKind _superStereoTypeContextKind;
		private bool _calculatedPropertiesForAllInstancesActivated;
		private DialogSettingsViewModel _dialogSettings;
		private bool _isStereoTypeCustomColorEnabled;
		private long? _preSelectedStereotypeCustomColor;
		private bool _canAssignHierarchicalQueries;
		private string _hierarchicalQueryExecutionKindContext;
		private HierarchicalQueryForStereotypeViewModel _selectedHierarchicalQuery;
		private DocumentTemplateForStereotypeViewModel _selectedDocumentTemplate;
		private string _hierarchicalSuperStereotypeId;

		/// <summary>
		/// Not readonly, but the constructor wraps this instance in StaticProperties, so replacing
		/// the field would detach the public wrapper from the data.
		/// </summary>
		private ViewModelCollection<StereoTypeStaticPropertyViewModel> _staticProperties = new ViewModelCollection<StereoTypeStaticPropertyViewModel>();
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;
		private readonly ViewModelCollection<StereoTypePropertyTypeViewModel> _propertyTypes = new ViewModelCollection<StereoTypePropertyTypeViewModel>();
		private readonly ViewModelCollection<StereoTypeAggregationViewModel> _parentStereoTypeAggregations = new ViewModelCollection<StereoTypeAggregationViewModel>();
		private readonly ViewModelCollection<StereoTypeTextSnippetViewModel> _textSnippets = new ViewModelCollection<StereoTypeTextSnippetViewModel>();
		private readonly ViewModelCollection<DocumentTemplateForStereotypeViewModel> _availableDocumentTemplates = new ViewModelCollection<DocumentTemplateForStereotypeViewModel>();
		private readonly ViewModelCollection<HierarchicalQueryForStereotypeViewModel> _availableHierarchicalQueries = new ViewModelCollection<HierarchicalQueryForStereotypeViewModel>();
		/// <summary>
		/// These initial instances are replaced in the constructor by InitHierarchicalQueriesList
		/// and InitDocumentTemplatesList, which wrap the read-only collections.
		/// </summary>
		private ObservableCompositeList _hierarchicalQueriesList = new ObservableCompositeList();
		private TreeViewSortCriteria _hierarchicalQueriesSortCriteria = TreeViewSortCriteria.Name;
		private ObservableCompositeList _documentTemplatesList = new ObservableCompositeList();
		private TreeViewSortCriteria _documentTemplatesSortCriteria = TreeViewSortCriteria.Name;

		/// <summary>
		/// Plain auto-property with no change notification and no validation.
		/// </summary>
		public bool? DialogResult { get; set; }

		/// <summary>
		/// Each get wraps the live removal list in a new ReadOnlyCollection. A reference kept by a
		/// caller therefore also shows removals made later.
		/// </summary>
		public ReadOnlyCollection<StereoTypePropertyTypeViewModel> RemovedPropertyTypes
		{
			get { return new ReadOnlyCollection<StereoTypePropertyTypeViewModel>(_removedPropertyTypes); }
		}

		/// <summary>
		/// Returns an array copy. Callers do not see later replacements of _availableContextKinds
		/// by InitOrUpdateAvailableContextKinds.
		/// </summary>
		public IEnumerable<StereoTypeContextKind> AvailableContextKinds
		{
			get { return _availableContextKinds.ToArray(); }
		}

		public ReadOnlyCollection<StereoTypeAggregationViewModel> RemovedParentStereoTypeAggregations
		{
			get { return new ReadOnlyCollection<StereoTypeAggregationViewModel>(_removedParentStereoTypeAggregations); }
		}

		/// <summary>
		/// Notifies only on a real change. InitOrUpdateCanChangeContextKind raises this
		/// notification again even when the value did not change.
		/// </summary>
		public bool CanChangeContextKind
		{
			get { return _canChangeContextKind; }
			set
			{
				if (_canChangeContextKind == value)
				{
					return;
				}
				_canChangeContextKind = value;
				FirePropertyChanged("CanChangeContextKind", false);
			}
		}
		private bool _canChangeContextKind;

		/// <summary>
		/// Selection state only. Changing it does not run Validate or mark the model dirty.
		/// </summary>
		public StereoTypePropertyTypeViewModel SelectedPropertyType
		{
			get
			{
				return _selectedPropertyType;
			}
			set
			{
				if (_selectedPropertyType != value)
				{
					_selectedPropertyType = value;
					FirePropertyChanged("SelectedPropertyType", false);
				}
			}
		}
		private StereoTypePropertyTypeViewModel _selectedPropertyType;

		/// <summary>
		/// For 'property group' the selected reference property type
		/// </summary>
		public StereoTypePropertyTypeViewModel SelectedReferencePropertyType
		{
			get
			{
				return _selectedReferencePropertyType;
			}
			set
			{
				if (_selectedReferencePropertyType != value)
				{
					_selectedReferencePropertyType = value;
					FirePropertyChanged("SelectedReferencePropertyType", false);
				}
			}
		}
		private StereoTypePropertyTypeViewModel _selectedReferencePropertyType;

		#region ContextMenuGroups

		/// <summary>
		/// All known Context Menu Groups key with their localization.
		/// </summary>
		private readonly Dictionary<string, string> _knownContextMenuGroupsWithLocalization = new Dictionary<string, string>();

		/// <summary>
		/// Hands out the dictionary itself, not a copy. InitHierarchicalQueryAvailableCommandGroups
		/// fills it once from the constructor.
		/// </summary>
		public Dictionary<string, string> KnownContextMenuGroupsWithLocalization => _knownContextMenuGroupsWithLocalization;

		#endregion

		#region Remember removed viewModels

		/// <summary>
		/// Empty until InitOrUpdateAvailableContextKinds replaces it with a new list.
		/// </summary>
		private List<StereoTypeContextKind> _availableContextKinds = new List<StereoTypeContextKind>();
		
		/// <summary>
		/// Keyed by the Id string of the referenced query (HierarchicalQueryId.Id), not by the
		/// row's own EntityId. A query removed and added again in the same session can therefore
		/// get its old saved row back. CopyFromViewData clears both maps.
		/// </summary>
		private Dictionary<string, HierarchicalQueryForStereotypeViewModel> _removedHierarchicalQueryViewModels = new Dictionary<string, HierarchicalQueryForStereotypeViewModel>();
		private Dictionary<string, DocumentTemplateForStereotypeViewModel> _removedDocumentTemplateViewModels = new Dictionary<string, DocumentTemplateForStereotypeViewModel>();
		/// <summary>
		/// Only rows with a non-null EntityId, meaning rows that already exist in storage, are
		/// recorded. Each instance appears at most once.
		/// </summary>
		private List<StereoTypePropertyTypeViewModel> _removedPropertyTypes = new List<StereoTypePropertyTypeViewModel>();
		private List<StereoTypeAggregationViewModel> _removedParentStereoTypeAggregations = new List<StereoTypeAggregationViewModel>();

		#endregion Remember removed viewModels

		/// <summary>
		/// Order matters. The read-only wrappers must exist before the Init* calls, because those
		/// calls pass TextSnippets, PropertyTypes and the other wrappers into composite lists.
		/// Collection handlers are attached before any data is loaded, so every later removal is
		/// tracked.
		/// </summary>
		public StereoTypeDetailViewModel()
		{
			StaticProperties = new ReadOnlyObservableCollection<StereoTypeStaticPropertyViewModel>(_staticProperties);
			PropertyTypes = new ReadOnlyObservableCollection<StereoTypePropertyTypeViewModel>(_propertyTypes);
			ParentStereoTypeAggregations = new ReadOnlyObservableCollection<StereoTypeAggregationViewModel>( _parentStereoTypeAggregations);
			TextSnippets =
				new ReadOnlyObservableCollection<StereoTypeTextSnippetViewModel>(_textSnippets);
			AvailableDocumentTemplates =
				new ReadOnlyObservableCollection<DocumentTemplateForStereotypeViewModel>(_availableDocumentTemplates);
			AvailableHierarchicalQueries =
				new ReadOnlyObservableCollection<HierarchicalQueryForStereotypeViewModel>(_availableHierarchicalQueries);

			// Fills the context-menu group dictionary. Its empty-check means it runs only once per
			// instance.
			InitHierarchicalQueryAvailableCommandGroups();
			InitTextSnippetList();
			InitBuiltInTextSnippets();
			InitHierarchicalQueriesList();
			InitDocumentTemplatesList();
			_propertyTypes.CollectionChanged += _propertyTypes_CollectionChanged;
			_parentStereoTypeAggregations.CollectionChanged+= ParentStereoTypeAggregationsCollectionChanged;
			InitPropertyTypeLists();
			// First validation pass on the empty model. Name is null at this point, so the Name
			// error is present from the start.
			Validate();
			ObserveChildren(_parentStereoTypeAggregations);
			
			// Both structural changes and edits to Position, Name or Content on any snippet go to
			// OnTextSnippetsChanged, so reordering through MoveSelectedTextSnippet also counts as
			// an edit.
			_textSnippets.CollectionChanged += (s, e) => OnTextSnippetsChanged();
			_textSnippets.Observe(this, () => OnTextSnippetsChanged(), "Position", "Name", "Content");
			
			// Adding or removing rows, or changing a row's Type, refreshes
			// HasCalculatedPropertyTypes. A row changing into or out of a formula type flips it.
			_propertyTypes.CollectionChanged += (s, e) => OnPropertyTypesChanged();
			_propertyTypes.Observe(this, () => OnPropertyTypesChanged(), nameof(StereoTypePropertyTypeViewModel.Type));
			
			ObserveChildren(_staticProperties);
		}

		/// <summary>
		/// Changes made while IsChanging is set, such as during bulk loads, leave IsDirty alone.
		/// AllAvailableTextSnippets is notified in every case because it depends on snippet order,
		/// names and content.
		/// </summary>
		private void OnTextSnippetsChanged()
		{
			if (!IsChanging)
			{
				IsDirty = true;
			}

			FirePropertyChanged(nameof(AllAvailableTextSnippets));
		}

		/// <summary>
		/// Records removed property types so the save path can learn about deletions through
		/// RemovedPropertyTypes and WasPropertyTypeRemoved. Validate runs for every change,
		/// including adds and resets.
		/// </summary>
		private void _propertyTypes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// OldItems is null for pure additions. In that case only Validate runs.
			if (e.OldItems != null)
			{
				var removedPropertyTypes = e.OldItems.OfType<StereoTypePropertyTypeViewModel>()
					.Where(cur => cur.EntityId != null)
					.ToList();
				foreach (var item in removedPropertyTypes)
				{
					// The Contains check keeps a row from being recorded twice if it is removed,
					// added again and removed again. Unsaved rows (EntityId null) are never
					// recorded; they simply disappear.
					if (!_removedPropertyTypes.Contains(item))
					{
						_removedPropertyTypes.Add(item);
					}
				}
				if (!IsChanging && removedPropertyTypes.Any()) 
				{
					IsDirty = true;
				}
			}
			// Runs after the bookkeeping, so validation sees the collection after the change.
			Validate();
		}

		/// <summary>
		/// Same removal tracking as for property types, but with no Validate call. Additions return
		/// at once.
		/// </summary>
		private void ParentStereoTypeAggregationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems == null)
			{
				return;
			}

			var removedStereoTypeaggregations = e.OldItems.OfType<StereoTypeAggregationViewModel>()
				.Where(cur => cur.EntityId != null)
				.ToList();

			foreach (var item in removedStereoTypeaggregations)
			{
				if (!_removedParentStereoTypeAggregations.Contains(item))
				{
					_removedParentStereoTypeAggregations.Add(item);
				}
			}
			if (!IsChanging && removedStereoTypeaggregations.Any()) 
			{
				IsDirty = true;
			}			
		}

		public bool IsNew
		{
			get { return _isNew; }
			set
			{
				if (_isNew != value)
				{
					_isNew = value;
					FirePropertyChanged("IsNew");
				}
			}
		}

		/// <summary>
		/// Convenience overload that keeps any existing blank rows before applying the
		/// single-blank-row rule.
		/// </summary>
		internal void ExtendStaticPropertyCollection()
		{
			ExtendStaticPropertyCollection(false);
		}
		
		/// <summary>
		/// Keeps exactly one static property with a null or empty name, so the list always ends
		/// with one empty entry row. With the flag false: no blank rows adds one; one blank row
		/// changes nothing; three blank rows removes the second and third and keeps the first. With
		/// the flag true, every blank row is removed first, so a new blank row is always created.
		/// </summary>
		internal void ExtendStaticPropertyCollection(bool removeStaticPropertieWithEmptyName)
		{
			var staticPropertiesWithEmtptyName = new List<StereoTypeStaticPropertyViewModel>();

			foreach (var sp in _staticProperties.Where(p => String.IsNullOrEmpty(p.Name)))
			{
				staticPropertiesWithEmtptyName.Add(sp);
			}

			// After clearing, the count below is zero, which forces
			// CreateItemInStaticProperties(true) to add a fresh blank row.
			if (removeStaticPropertieWithEmptyName)
			{
				foreach (var item in staticPropertiesWithEmtptyName)
				{
					_staticProperties.Remove(item);
				}
				staticPropertiesWithEmtptyName.Clear();
			}
			
			//0 staticPropertiesWithEmtptyName --> create new empty static property
			//1 staticPropertiesWithEmtptyName --> do nothing
			//> 1 staticPropertiesWithEmtptyName --> delete all with emty property - 1
			if(staticPropertiesWithEmtptyName.Count == 0)
			{
				// Local initialization uses InitNew with this stereotype's EntityId, not
				// ViewModelService.
				CreateItemInStaticProperties(true);
			}
			else
			{
				// Starts at index 1 so the first blank row in collection order survives. Removing
				// from _staticProperties does not disturb this separate list.
				for (int i = 1; i < staticPropertiesWithEmtptyName.Count; i++)
				{
					_staticProperties.Remove(staticPropertiesWithEmtptyName.ElementAt(i));
				}
			}
		}

		/// <summary>
		/// Like most setters here, a real change reruns the whole Validate pass before raising the
		/// notification, so the Name error appears or clears at once.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// The 'Layout' static property. OR NULL.
		/// </summary>
		public StereoTypeStaticPropertyViewModel LayoutStaticProperty
		{
			get
			{
				return _layoutStaticProperty;
			}
			set
			{
				if (_layoutStaticProperty != value)
				{
					var oldValue = _layoutStaticProperty;
					_layoutStaticProperty = value;
					Validate();
					FirePropertyChanged("LayoutStaticProperty");
				}
			}
		}

		public long BuildIn
		{
			get { return _buildIn; }
			set
			{
				if (_buildIn != value)
				{
					var oldValue = _buildIn;
					_buildIn = value;
					Validate();
					FirePropertyChanged("BuildIn");
				}
			}
		}

		public bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				if (_visible != value)
				{
					var oldValue = _visible;
					_visible = value;
					Validate();
					FirePropertyChanged("Visible");
				}
			}
		}

		/// <summary>
		/// A name is required.
		/// </summary>
		private void ValidateName()
		{
			string error = null;
			// The check reads the Name property, which at this point already holds the new value
			// because the setter assigns before validating.
			if (string.IsNullOrEmpty(Name))
			{
				error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			SetValidationError(nameof(Name), error);
		}

		/// <summary>
		/// Calls every per-property validator in a fixed order. In this class only Name,
		/// IdentifierPattern and the four relationship source/target checks can set an error; the
		/// others clear their key to null. ValidateTextSnippets also makes every snippet revalidate
		/// itself, so each property change costs work proportional to the number of snippets.
		/// </summary>
		protected override void Validate()
		{
			ValidateIsNew();
			ValidateName();
			ValidateLayoutStaticProperty();
			ValidateBuildIn();
			ValidateVisible();
			ValidateStaticProperties();
			ValidateRationale();
			ValidateDescriptionTemplate();
			ValidateContextKind();
			ValidateIdentifierPattern();
			ValidateIdentitySeed();
			ValidateIdentityIncrement();
			ValidateSuperStereoTypeId();
			ValidateSuperStereoTypeForCreate();
			ValidateSelectedPropertyType();
			ValidateTabPositionSettings();
			ValidateDialogResult();
			ValidateTypeHasIdentifier();
			ValidateIcon();
			ValidateIsArtifact();
			ValidateIsArtifactRelationship();
			ValidateRshipSourceStereoTypeId();
			ValidateRshipSourceStereoTypeName();
			ValidateRshipTargetStereoTypeId();
			ValidateRshipTargetStereoTypeName();
			ValidateIsStereotypeUsed();
			ValidateAbstract();
			ValidateSelectedStereoTypeAggregation();
			ValidateSelectedReferencePropertyType();
			ValidateSubElementsSortCriteria();
			ValidatePropertyTypes();
			ValidateIsGlobal();
			ValidateParentStereoTypeAggregations();
			ValidateHasStandardPropertyTypes();
			ValidateHasReferencePropertyTypes();
			ValidateStereotypeSettings();
			ValidateIsActivity();
			ValidateStereoTypeCustomColor();
			ValidateOrdered();
			ValidateTextSnippets();
			ValidateSelectedTextSnippet();
			ValidateTextSnippetListSortCriteria();
			ValidateIsReadOnly();
			ValidateContextEntityId();
			ValidateSuperStereoTypeContextKind();
			ValidateCanChangeContextKind();
			ValidateCalculatedPropertiesForAllInstancesActivated();
			ValidateDialogSettings();
			ValidateIsStereoTypeCustomColorEnabled();
			ValidatePreSelectedStereotypeCustomColor();
			ValidateAvailableDocumentTemplates();
			ValidateAvailableHierarchicalQueries();
			ValidateCanAssignHierarchicalQueries();
			ValidateHierarchicalQueryExecutionKindContext();
			ValidateSelectedHierarchicalQuery();
			ValidateHierarchicalQueriesSortCriteria();
			ValidateHierarchicalSuperStereotypeId();
			ValidateSelectedDocumentTemplate();
			ValidateDocumentTemplatesSortCriteria();
		}

		private void ValidateBuildIn()
		{
			string error = null;

			SetValidationError("BuildIn", error);
		}

		private void ValidateVisible()
		{
			string error = null;

			SetValidationError("Visible", error);
		}

		/// <summary>
		/// Extends the base child list with all owned view models: static properties, description
		/// template, property types, aggregations, settings, snippets, dialog settings, document
		/// templates and queries. Single children are added from their fields as they are.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_staticProperties.Cast<ViewModel>());
			children.Add(_descriptionTemplate);
			children.AddRange(_propertyTypes);
			children.AddRange(_parentStereoTypeAggregations);
			children.Add(_stereotypeSettings);
			children.AddRange(_textSnippets);
			children.Add(_dialogSettings);
			children.AddRange(_availableDocumentTemplates);
			children.AddRange(_availableHierarchicalQueries);
			return children;
		}

		/// <summary>
		/// Routes a child to its collection or field by property name; unknown names go to the base
		/// class. Single children are stored directly in the field, bypassing their setters, so no
		/// Validate or notification happens. The TryRestore… methods use this to put a remembered
		/// row back.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "StaticProperties")
			{
				_staticProperties.Add((StereoTypeStaticPropertyViewModel)childViewModel);
			}
			else if (propertyName == "DescriptionTemplate")
			{
				_descriptionTemplate = (DescriptionTemplateViewModel)childViewModel;
			}
			else if (propertyName == "PropertyTypes")
			{
				_propertyTypes.Add((StereoTypePropertyTypeViewModel)childViewModel);
			}
			else if (propertyName == "ParentStereoTypeAggregations")
			{
				_parentStereoTypeAggregations.Add((StereoTypeAggregationViewModel)childViewModel);
			}
			else if (propertyName == "StereotypeSettings")
			{
				_stereotypeSettings = (StereotypeSettingsViewModel)childViewModel;
			}
			else if (propertyName == "TextSnippets")
			{
				_textSnippets.Add((StereoTypeTextSnippetViewModel)childViewModel);
			}
			else if (propertyName == "DialogSettings")
			{
				_dialogSettings = (DialogSettingsViewModel)childViewModel;
			}
			else if (propertyName == "AvailableDocumentTemplates")
			{
				_availableDocumentTemplates.Add((DocumentTemplateForStereotypeViewModel)childViewModel);
			}
			else if (propertyName == "AvailableHierarchicalQueries")
			{
				_availableHierarchicalQueries.Add((HierarchicalQueryForStereotypeViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// The parent link is set after the add, for every branch including the base fallback.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Loads scalars through their setters, so each assignment reruns Validate. It then fills
		/// the child collections and normalizes the result: it ensures a description template and
		/// settings object exist, leaves one blank static property row, finds the Layout row, and
		/// numbers property types and snippets. IsDirty is reset at the end so these fixes do not
		/// count as user edits.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var stereoTypeDetailViewData = (StereoTypeDetailViewData)viewData;

			// Name is assigned first; the later scalar setters then each validate against partly
			// loaded state, and the final values are consistent once the last one has run.
			Name = stereoTypeDetailViewData.Name;
			BuildIn = stereoTypeDetailViewData.BuildIn;
			Visible = stereoTypeDetailViewData.Visible;
			Rationale = stereoTypeDetailViewData.Rationale;
			ContextKind = stereoTypeDetailViewData.ContextKind;
			IdentifierPattern = stereoTypeDetailViewData.IdentifierPattern;
			IdentitySeed = stereoTypeDetailViewData.IdentitySeed;
			IdentityIncrement = stereoTypeDetailViewData.IdentityIncrement;
			SuperStereoTypeId = stereoTypeDetailViewData.SuperStereoTypeId;
			TabPositionSettings = stereoTypeDetailViewData.TabPositionSettings;
			TypeHasIdentifier = stereoTypeDetailViewData.TypeHasIdentifier;
			Icon = stereoTypeDetailViewData.Icon;
			IsArtifact = stereoTypeDetailViewData.IsArtifact;
			IsArtifactRelationship = stereoTypeDetailViewData.IsArtifactRelationship;
			RshipSourceStereoTypeId = stereoTypeDetailViewData.RshipSourceStereoTypeId;
			RshipSourceStereoTypeName = stereoTypeDetailViewData.RshipSourceStereoTypeName;
			RshipTargetStereoTypeId = stereoTypeDetailViewData.RshipTargetStereoTypeId;
			RshipTargetStereoTypeName = stereoTypeDetailViewData.RshipTargetStereoTypeName;
			IsStereotypeUsed = stereoTypeDetailViewData.IsStereotypeUsed;
			Abstract = stereoTypeDetailViewData.Abstract;
			IsGlobal = stereoTypeDetailViewData.IsGlobal;
			IsActivity = stereoTypeDetailViewData.IsActivity;
			StereoTypeCustomColor = stereoTypeDetailViewData.StereoTypeCustomColor;
			Ordered = stereoTypeDetailViewData.Ordered;
			ContextEntityId = stereoTypeDetailViewData.ContextEntityId;
			SuperStereoTypeContextKind = stereoTypeDetailViewData.SuperStereoTypeContextKind;
			CalculatedPropertiesForAllInstancesActivated = stereoTypeDetailViewData.CalculatedPropertiesForAllInstancesActivated;
			IsStereoTypeCustomColorEnabled = stereoTypeDetailViewData.IsStereoTypeCustomColorEnabled;
			PreSelectedStereotypeCustomColor = stereoTypeDetailViewData.PreSelectedStereotypeCustomColor;
			HierarchicalSuperStereotypeId = stereoTypeDetailViewData.HierarchicalSuperStereotypeId;

			// Collections are filled only after all scalar values, so the relationship and
			// identifier validators already have their inputs.
			_staticProperties.CopyFromViewDataCollection(this,
				stereoTypeDetailViewData.StaticProperties);
			DescriptionTemplate = stereoTypeDetailViewData.DescriptionTemplate == null ? null : 
				ViewModelFactory.GetOrCreate<DescriptionTemplateViewModel>(this,
					stereoTypeDetailViewData.DescriptionTemplate);
			_propertyTypes.CopyFromViewDataCollection(this,
				stereoTypeDetailViewData.PropertyTypes);
			_parentStereoTypeAggregations.CopyFromViewDataCollection(this,
				stereoTypeDetailViewData.ParentStereoTypeAggregations);
			StereotypeSettings = stereoTypeDetailViewData.StereotypeSettings == null ? null : 
				ViewModelFactory.GetOrCreate<StereotypeSettingsViewModel>(this,
					stereoTypeDetailViewData.StereotypeSettings);

			_textSnippets.CopyFromViewDataCollection(this, stereoTypeDetailViewData.TextSnippets);
			
			DialogSettings = stereoTypeDetailViewData.DialogSettings == null ? null : 
				ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this,
					stereoTypeDetailViewData.DialogSettings);
			
			_availableDocumentTemplates.CopyFromViewDataCollection(this,
				stereoTypeDetailViewData.AvailableDocumentTemplates);
			
			_availableHierarchicalQueries.CopyFromViewDataCollection(this,
				stereoTypeDetailViewData.AvailableHierarchicalQueries);
			
			// Removed query view models from an earlier edit session must not be restored into
			// freshly loaded data. The removed document template map is cleared as well.
			_removedHierarchicalQueryViewModels.Clear();
			_removedDocumentTemplateViewModels.Clear();

			// ex ViewDataLoaded
			IsReadOnly = !HasWriteAccessKind;

			// Gives the editor a template object even when none is stored. CopyToViewData sends it
			// back as null if its content is still empty, so an untouched empty template is not
			// persisted.
			if (DescriptionTemplate == null)
			{
				DescriptionTemplate = new DescriptionTemplateViewModel {TemplateContent = String.Empty};
				DescriptionTemplate.InitNew(EntityId, this);
			}

			// workaround are static properties may exists with empty name
			ExtendStaticPropertyCollection(true);
			// set layoutStaticProperty
			LayoutStaticProperty = _staticProperties.FirstOrDefault(p => p.Name != null && p.Name.Equals("Layout", StringComparison.OrdinalIgnoreCase));
			//check if layoutStaticProperty contain layout stereotype definition
			if (LayoutStaticProperty != null && String.IsNullOrEmpty(LayoutStaticProperty.ValueAsString))
			{
				// A Layout row whose value is null or empty is treated as if there were none, so
				// LayoutStaticProperty stays null.
				LayoutStaticProperty = null;
			}

			// Must run after the property type collection is filled, because it numbers the rows
			// and sets the standard/reference flags.
			UpdatePropertyTypesAfterLoad();

			// Settings are created before the colour is copied into them below, which would
			// otherwise fail on a null object.
			if (StereotypeSettings == null)
			{
				StereotypeSettings = new StereotypeSettingsViewModel();
				StereotypeSettings.InitNew(EntityId, this);
			}

			// StereoTypeCustomColor -> StereotypeSettings.StereoTypeCustomColor
			StereotypeSettings.StereoTypeCustomColor = StereoTypeCustomColor;
			
			// Renumbers snippets 0..n-1 by stored position, then by name, before IsDirty is
			// cleared, so the renumbering does not mark the model dirty.
			InitSnippetPositions();

			// Clears the dirty flag that the setters and collection changes above may have raised.
			IsDirty = false;
		}

		/// <summary>
		/// Lazy iterator that yields only the non-null ids in a fixed order: own, super,
		/// relationship source, relationship target, context. Values are read when the sequence is
		/// enumerated, not when the method is called.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (SuperStereoTypeId != null)
			{
				yield return SuperStereoTypeId;
			}

			if (RshipSourceStereoTypeId != null)
			{
				yield return RshipSourceStereoTypeId;
			}

			if (RshipTargetStereoTypeId != null)
			{
				yield return RshipTargetStereoTypeId;
			}

			if (ContextEntityId != null)
			{
				yield return ContextEntityId;
			}
		}

		/// <summary>
		/// Writes back a subset of the scalars plus every child collection. Fields such as
		/// IsArtifact, IsGlobal, IsActivity or HierarchicalSuperStereotypeId are not assigned here,
		/// so the target keeps whatever it already held for them.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var stereoTypeDetailViewData = (StereoTypeDetailViewData)viewData;

			// Each collection below is turned into fresh view data through GetViewDataCollection,
			// so the later clean-up steps change only the outgoing data, not the view-model rows.
			stereoTypeDetailViewData.Name = Name;
			stereoTypeDetailViewData.BuildIn = BuildIn;
			stereoTypeDetailViewData.Visible = Visible;
			stereoTypeDetailViewData.Rationale = Rationale;
			stereoTypeDetailViewData.ContextKind = ContextKind;
			stereoTypeDetailViewData.Icon = Icon;
			stereoTypeDetailViewData.Abstract = Abstract;
			stereoTypeDetailViewData.Ordered = Ordered;
			stereoTypeDetailViewData.CalculatedPropertiesForAllInstancesActivated = CalculatedPropertiesForAllInstancesActivated;

			stereoTypeDetailViewData.StaticProperties = _staticProperties.GetViewDataCollection<StereoTypeStaticPropertyViewData>();
			stereoTypeDetailViewData.DescriptionTemplate = DescriptionTemplate == null ? null :
				DescriptionTemplate.GetViewData<DescriptionTemplateViewData>();
			stereoTypeDetailViewData.PropertyTypes = _propertyTypes.GetViewDataCollection<StereoTypePropertyTypeViewData>();
			stereoTypeDetailViewData.ParentStereoTypeAggregations = _parentStereoTypeAggregations.GetViewDataCollection<StereoTypeAggregationViewData>();
			stereoTypeDetailViewData.StereotypeSettings = StereotypeSettings == null ? null : 
				StereotypeSettings.GetViewData<StereotypeSettingsViewData>();

			stereoTypeDetailViewData.TextSnippets = _textSnippets.GetViewDataCollection<StereoTypeTextSnippetViewData>();

			stereoTypeDetailViewData.DialogSettings = DialogSettings == null ? null : 
				DialogSettings.GetViewData<DialogSettingsViewData>();
			
			stereoTypeDetailViewData.AvailableDocumentTemplates = _availableDocumentTemplates.GetViewDataCollection<DocumentTemplateForStereotypeViewData>();

			stereoTypeDetailViewData.AvailableHierarchicalQueries = _availableHierarchicalQueries.GetViewDataCollection<HierarchicalQueryForStereotypeViewData>();

			stereoTypeDetailViewData.TabPositionSettings = TabPositionSettings;

			// ensure null values are also sent since input control sends empty strings instead
			stereoTypeDetailViewData.SuperStereoTypeId = SuperStereoTypeId;
			stereoTypeDetailViewData.IdentifierPattern = IdentifierPattern;
			stereoTypeDetailViewData.IdentitySeed = IdentitySeed;
			stereoTypeDetailViewData.IdentityIncrement = IdentityIncrement;


			// Pairs with the load step that always creates a template: empty or null content is
			// sent as no template at all.
			if (stereoTypeDetailViewData.DescriptionTemplate != null && String.IsNullOrEmpty(stereoTypeDetailViewData.DescriptionTemplate.TemplateContent))
			{
				stereoTypeDetailViewData.DescriptionTemplate = null;
			}
			// Rows with blank names, such as the trailing entry row ExtendStaticPropertyCollection
			// keeps, are dropped from the outgoing data only. The on-screen collections keep them.
			UpdatePropertyTypesForSave(stereoTypeDetailViewData);
			UpdateStaticPropertyTypesForSave(stereoTypeDetailViewData);
			// Relationship ends are set after the clean-up so they are always sent, even when
			// null.
			stereoTypeDetailViewData.RshipSourceStereoTypeId = RshipSourceStereoTypeId;
			stereoTypeDetailViewData.RshipTargetStereoTypeId = RshipTargetStereoTypeId;
			
			if (!HasCalculatedPropertyTypes)
			{
				//Image this: There is no more formula PT, but the toggle is still active. No toggle appears in client, but the server will tell
				//the instances to construct the properties. -> Fatal exception, since they will wait for non existing data.
				stereoTypeDetailViewData.CalculatedPropertiesForAllInstancesActivated = false;
			}
		}

		/// <summary>
		/// Normalizes loaded property types: each gets a DefaultValue object, booleans get a false
		/// default when unset, and positions are renumbered from 1. Each row's IsDirty is cleared
		/// so these adjustments do not show as edits. Three rows get positions 1, 2 and 3 in
		/// collection order, whatever positions they had stored.
		/// </summary>
		private void UpdatePropertyTypesAfterLoad()
		{
			// Positions here start at 1, unlike text snippets, which InitSnippetPositions numbers
			// from 0.
			long i = 1;
			foreach (var pt in PropertyTypes)
			{
				if (pt.DefaultValue == null)
				{
					//alway create an empty DefaultValues instance
					//see CR 356370 - Undefiniertes Verhalten bei Umbennung von StereoType-PropertyType, der PropertyTypeDefaultValue-Property ist
					pt.DefaultValue = new PropertyTypeDefaultPropertyViewModel();
					pt.DefaultValue.InitNew(pt.EntityId, pt);
				}
				
				// Runs after the DefaultValue step above, so DefaultValue is never null here.
				if (pt.Type == PropertyTypeType.PTT_BOOLEANPROPERTY)
				{
					if (!pt.DefaultValue.ValueAsBool.HasValue)
					{
						pt.DefaultValue.ValueAsBool = false;
					}
				}
				pt.Position = i;
				pt.IsDirty = false;
				i++;
			}
			
			// Uses the predicates below, so code/COM property types do not count as standard
			// types.
			HasStandardPropertyTypes = _propertyTypes.Any(IsNotReferencePropertyType);
			HasReferencePropertyTypes = _propertyTypes.Any(IsReferencePropertyType);
		}

		/// <summary>
		/// Cleans the outgoing data. A copy of the matching items is taken first because removing
		/// from Items while enumerating it would throw. Then every non-boolean type has its boolean
		/// default cleared, and every type that is not a large-string type has its text format set
		/// to RTF.
		/// </summary>
		private void UpdatePropertyTypesForSave(StereoTypeDetailViewData stereoTypeDetailViewData)
		{
			// remove all propertyType with empty name
			foreach (var item in
				new List<StereoTypePropertyTypeViewData>(stereoTypeDetailViewData.PropertyTypes.Items.Where(
					p => String.IsNullOrEmpty(p.Name))))
			{
				stereoTypeDetailViewData.PropertyTypes.Items.Remove(item);
			}

			// Only rows that survived the blank-name removal are adjusted.
			foreach (var pt in stereoTypeDetailViewData.PropertyTypes.Items)
			{
				// for non-boolean property reset the boolean default value
				if (pt.Type != PropertyTypeType.PTT_BOOLEANPROPERTY && pt.DefaultValue != null)
				{
					pt.DefaultValue.ValueAsBool = null;
				}

				// LargeTextFormat
				if (pt.Type != PropertyTypeType.PTT_LARGESTRINGPROPERTY)
				{
					// Applied even when a format was already set, so only large-string types keep
					// a format other than RTF.
					pt.LargeTextFormat = LargeTextFormat.RTF;
				}
			}
		}

		/// <summary>
		/// Same blank-name removal as for property types, with a copy taken before removing for the
		/// same reason.
		/// </summary>
		private void UpdateStaticPropertyTypesForSave(StereoTypeDetailViewData stereoTypeDetailViewData)
		{
			// remove all staticPropertyType with empty name
			foreach (var item in
				new List<StereoTypeStaticPropertyViewData>(stereoTypeDetailViewData.StaticProperties.Items.Where(
					p => String.IsNullOrEmpty(p.Name))))
			{
				stereoTypeDetailViewData.StaticProperties.Items.Remove(item);
			}
		}

		public ReadOnlyObservableCollection<StereoTypeStaticPropertyViewModel> StaticProperties { get; private set; }

		/// <summary>
		/// With localInitialization true the row is built here and initialized with this
		/// stereotype's EntityId; otherwise ViewModelService creates it. Either way the new row
		/// goes into the owned collection and is returned to the caller for further setup.
		/// </summary>
		public StereoTypeStaticPropertyViewModel CreateItemInStaticProperties(bool localInitialization)
		{
			StereoTypeStaticPropertyViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new StereoTypeStaticPropertyViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<StereoTypeStaticPropertyViewModel>(this);
			}
			// The two-argument Add is used for every Create… method in this class, unlike
			// AddChild, which adds the item and sets the parent itself.
			_staticProperties.Add(this, viewModel);
			return viewModel;
		}

		/// <summary>
		/// Removing a saved static property does not record it anywhere, unlike property types and
		/// aggregations.
		/// </summary>
		public void RemoveItemFromStaticProperties(StereoTypeStaticPropertyViewModel item)
		{
			_staticProperties.Remove(item);
		}

		private void ValidateLayoutStaticProperty()
		{
			string error = null;

			SetValidationError("LayoutStaticProperty", error);
		}

		public string Rationale
		{
			get { return _rationale; }
			set
			{
				if (_rationale != value)
				{
					var oldValue = _rationale;
					_rationale = value;
					Validate();
					FirePropertyChanged("Rationale");
				}
			}
		}

		private void ValidateRationale()
		{
			string error = null;

			SetValidationError("Rationale", error);
		}

		/// <summary>
		/// Points the single watcher at the given file, creating it on first use. The Changed
		/// handler is attached only at creation, so repeated calls retarget the watcher without
		/// stacking handlers. Watching last-write and creation-time changes covers editors that
		/// rewrite the file in place and those that replace it.
		/// </summary>
		internal void CreateLayoutFileWatcher(string fileName)
		{
			// The handler captures this instance, so the watcher keeps feeding changes into it
			// until raising events is turned off.
			if (_layoutFileWatcher == null)
			{
				_layoutFileWatcher = new FileSystemWatcher();
				_layoutFileWatcher.Changed += (s, e) => OnLayoutFileContentChanged(e.FullPath);
			}

			_layoutFileWatcher.Path = Path.GetDirectoryName(fileName);
			_layoutFileWatcher.Filter = Path.GetFileName(fileName);
			// NotifyFilters values are bit flags, so both change kinds are watched at once.
			_layoutFileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.CreationTime;
			_layoutFileWatcher.EnableRaisingEvents = true;
		}

		/// <summary>
		/// Copies the whole file, read as UTF-8, into the Layout static property when that property
		/// exists and is valid. Any exception while reading is caught and ignored, so the previous
		/// value stays; a later Changed event can bring the new text.
		/// </summary>
		private void OnLayoutFileContentChanged(string fileName)
		{
			var layoutStaticProperty = LayoutStaticProperty;
			// Reads the property once into a local so a concurrent reassignment cannot turn it
			// null between the check and the write.
			if (layoutStaticProperty != null && layoutStaticProperty.IsValid)
			{
				try
				{
					layoutStaticProperty.ValueAsString = File.ReadAllText(fileName, System.Text.Encoding.UTF8);
				}
				catch
				{
				}
			}
		}

		private void ValidateIsNew()
		{
			string error = null;

			SetValidationError("IsNew", error);
		}

		public DescriptionTemplateViewModel DescriptionTemplate
		{
			get
			{
				return _descriptionTemplate;
			}
			set
			{
				if (_descriptionTemplate != value)
				{
					var oldValue = _descriptionTemplate;
					_descriptionTemplate = value;
					if (_descriptionTemplate != null)
					{
						_descriptionTemplate.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("DescriptionTemplate");
				}
			}
		}

		private void ValidateDescriptionTemplate()
		{
			string error = null;

			SetValidationError("DescriptionTemplate", error);
		}

		/// <summary>
		/// True only when the base model is valid and every static property, text snippet and
		/// hierarchical query passes its own BaseIsValid check, and every property type passes its
		/// recursive SelfAndChildrenAreValid. Document templates and parent aggregations are not
		/// consulted.
		/// </summary>
		public bool SelfAndChildrenAreValid
		{
			get
			{
				if (base.IsValid &&
					StaticProperties.Count(sp => !sp.BaseIsValid) == 0 &&
					!PropertyTypes.Any(pt => !pt.SelfAndChildrenAreValid) &&
					!TextSnippets.Any(ts => !ts.BaseIsValid) &&
					!AvailableHierarchicalQueries.Any(ts => !ts.BaseIsValid)
					)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Every read first calls PropagateDialogValidation, so reading IsValid is not free of side
		/// effects.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				PropagateDialogValidation();
				return base.IsValid;
			}
		}
		
		public StereoTypeContextKind ContextKind
		{
			get
			{
				return _contextKind;
			}
			set
			{
				if (_contextKind != value)
				{
					var oldValue = _contextKind;
					_contextKind = value;
					Validate();
					FirePropertyChanged("ContextKind");
				}
			}
		}

		public string IdentifierPattern
		{
			get
			{
				return _identifierPattern;
			}
			set
			{
				if (_identifierPattern != value)
				{
					var oldValue = _identifierPattern;
					_identifierPattern = value;
					Validate();
					FirePropertyChanged("IdentifierPattern");
				}
			}
		}

		public long? IdentitySeed
		{
			get
			{
				return _identitySeed;
			}
			set
			{
				if (_identitySeed != value)
				{
					var oldValue = _identitySeed;
					_identitySeed = value;
					Validate();
					FirePropertyChanged("IdentitySeed");
				}
			}
		}

		public long? IdentityIncrement
		{
			get
			{
				return _identityIncrement;
			}
			set
			{
				if (_identityIncrement != value)
				{
					var oldValue = _identityIncrement;
					_identityIncrement = value;
					Validate();
					FirePropertyChanged("IdentityIncrement");
				}
			}
		}

		/// <summary>
		/// Unlike most setters, this always assigns and validates, even when the value is equal.
		/// Notification fires when the old value was null and the new one is not, or when the ids
		/// differ ignoring version. Going from id X version 1 to id X version 2 stores the new
		/// version but raises nothing.
		/// </summary>
		public EntityId SuperStereoTypeId
		{
			get { return _superStereoTypeId; }
			set
			{
				EntityId oldValue = _superStereoTypeId;
				_superStereoTypeId = value;
				Validate();
				if ((oldValue == null && _superStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_superStereoTypeId)))
				{
					FirePropertyChanged("SuperStereoTypeId");
				}
			}
		}

		private void ValidateContextKind()
		{
			string error = null;

			SetValidationError("ContextKind", error);
		}

		/// <summary>
		/// A null or empty pattern is allowed. Otherwise the pattern must first pass the general
		/// validity check and then the explicit-pattern check. Only the first failure is reported,
		/// using the caption key the check returns, localized.
		/// </summary>
		private void ValidateIdentifierPattern()
		{
			string error = null;

			if (!string.IsNullOrEmpty(_identifierPattern))
			{
				string errorCaptionRaw;
				if (!Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierValidation.IdentifierValidation.IsIdentifierPatternValid(_identifierPattern, out errorCaptionRaw))
				{
					error = LocalizationService.Localize(errorCaptionRaw);
				}
				else if (!Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierValidation.IdentifierValidation.IsExplicitIdentifierPattern(_identifierPattern, out errorCaptionRaw))
				{
					error = LocalizationService.Localize(errorCaptionRaw);
				}
			}

			SetValidationError("IdentifierPattern", error);
		}

		private void ValidateIdentitySeed()
		{
			string error = null;

			SetValidationError("IdentitySeed", error);
		}

		private void ValidateIdentityIncrement()
		{
			string error = null;

			SetValidationError("IdentityIncrement", error);
		}

		private void ValidateSuperStereoTypeId()
		{
			string error = null;

			SetValidationError("SuperStereoTypeId", error);
		}

		/// <summary>
		/// Holds a reference only. It raises no notification and the validator below never reports
		/// an error for it.
		/// </summary>
		public ViewModel SuperStereoTypeForCreate
		{
			get
			{
				return _superStereoTypeForCreate;
			}
			set
			{
				if (_superStereoTypeForCreate == value)
				{
					return;
				}
				_superStereoTypeForCreate = value;
			}
		}

		private void ValidateSuperStereoTypeForCreate()
		{
			string error = null;

			SetValidationError("SuperStereoTypeForCreate", error);
		}

		/// <summary>
		/// True once any saved property type has been removed since construction. Nothing in this
		/// class clears the removal list, including CopyFromViewData.
		/// </summary>
		public bool WasPropertyTypeRemoved
		{
			get
			{
				return _removedPropertyTypes.Count > 0;
			}
		}

		public bool WasParentStereoTypeAggregationRemoved
		{
			get
			{
				return _removedParentStereoTypeAggregations.Count > 0;
			}
		}

		private void ValidateSelectedPropertyType()
		{
			string error = null;

			SetValidationError("SelectedPropertyType", error);
		}

		/// <summary>
		/// A null sequence is ignored. Instances already in the collection are skipped, so calling
		/// it twice with the same rows adds them once. Each add goes through the collection handler
		/// and therefore runs Validate.
		/// </summary>
		internal void AddPropertyTypes(IEnumerable<StereoTypePropertyTypeViewModel> propertyTypes)
		{
			if (propertyTypes == null)
			{
				return;
			}

			foreach (StereoTypePropertyTypeViewModel propertyType in propertyTypes)
			{
				if (!_propertyTypes.Contains(propertyType))
				{
					_propertyTypes.Add(propertyType);
				}
			}
		}


		public string TabPositionSettings
		{
			get
			{
				return _tabPositionSettings;
			}
			set
			{
				if (_tabPositionSettings != value)
				{
					var oldValue = _tabPositionSettings;
					_tabPositionSettings = value;
					Validate();
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}

		private void ValidateTabPositionSettings()
		{
			string error = null;

			SetValidationError("TabPositionSettings", error);
		}

		private void ValidateStaticProperties()
		{
			string error = null;

			SetValidationError("StaticProperties", error);
		}

		private void ValidateDialogResult()
		{
			string error = null;

			SetValidationError("DialogResult", error);
		}

		public bool TypeHasIdentifier
		{
			get
			{
				return _typeHasIdentifier;
			}
			set
			{
				if (_typeHasIdentifier != value)
				{
					var oldValue = _typeHasIdentifier;
					_typeHasIdentifier = value;
					Validate();
					FirePropertyChanged("TypeHasIdentifier");
				}
			}
		}

		private void ValidateTypeHasIdentifier()
		{
			string error = null;

			SetValidationError("TypeHasIdentifier", error);
		}

		/// <summary>
		/// Arrays are compared by reference, so assigning a different array with identical bytes
		/// still counts as a change and reruns Validate.
		/// </summary>
		public byte[] Icon
		{
			get { return _icon; }
			set
			{
				if (_icon != value)
				{
					var oldValue = _icon;
					_icon = value;
					Validate();
					FirePropertyChanged("Icon");
				}
			}
		}
		public bool IsArtifact
		{
			get { return _isArtifact; }
			set
			{
				if (_isArtifact != value)
				{
					var oldValue = _isArtifact;
					_isArtifact = value;
					Validate();
					FirePropertyChanged("IsArtifact");
				}
			}
		}
		public bool IsArtifactRelationship
		{
			get { return _isArtifactRelationship; }
			set
			{
				if (_isArtifactRelationship != value)
				{
					var oldValue = _isArtifactRelationship;
					_isArtifactRelationship = value;
					Validate();
					FirePropertyChanged("IsArtifactRelationship");
				}
			}
		}

		private void ValidateIcon()
		{
			string error = null;

			SetValidationError("Icon", error);
		}

		private void ValidateIsArtifact()
		{
			string error = null;

			SetValidationError("IsArtifact", error);
		}

		private void ValidateIsArtifactRelationship()
		{
			string error = null;

			SetValidationError("IsArtifactRelationship", error);
		}

		/// <summary>
		/// Same always-assign, notify-only-on-id-change pattern as SuperStereoTypeId.
		/// </summary>
		public EntityId RshipSourceStereoTypeId
		{
			get { return _rshipSourceStereoTypeId; }
			set
			{
				EntityId oldValue = _rshipSourceStereoTypeId;
				_rshipSourceStereoTypeId = value;
				Validate();
				if ((oldValue == null && _rshipSourceStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_rshipSourceStereoTypeId)))
				{
					FirePropertyChanged("RshipSourceStereoTypeId");
				}
			}
		}

		public string RshipSourceStereoTypeName
		{
			get { return _rshipSourceStereoTypeName; }
			set
			{
				if (_rshipSourceStereoTypeName != value)
				{
					var oldValue = _rshipSourceStereoTypeName;
					_rshipSourceStereoTypeName = value;
					Validate();
					FirePropertyChanged("RshipSourceStereoTypeName");
				}
			}
		}

		public EntityId RshipTargetStereoTypeId
		{
			get { return _rshipTargetStereoTypeId; }
			set
			{
				EntityId oldValue = _rshipTargetStereoTypeId;
				_rshipTargetStereoTypeId = value;
				Validate();
				if ((oldValue == null && _rshipTargetStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_rshipTargetStereoTypeId)))
				{
					FirePropertyChanged("RshipTargetStereoTypeId");
				}
			}
		}

		public string RshipTargetStereoTypeName
		{
			get { return _rshipTargetStereoTypeName; }
			set
			{
				if (_rshipTargetStereoTypeName != value)
				{
					var oldValue = _rshipTargetStereoTypeName;
					_rshipTargetStereoTypeName = value;
					Validate();
					FirePropertyChanged("RshipTargetStereoTypeName");
				}
			}
		}

		/// <summary>
		/// The four relationship validators report "stereotype missing" only for non-abstract
		/// artifact relationships. For example, IsArtifactRelationship true, Abstract false and a
		/// source name of "  " gives an error here even if the source id is set. Since both flags'
		/// setters call Validate, toggling either flag updates all four errors at once.
		/// </summary>
		private void ValidateRshipSourceStereoTypeName()
		{
			string error = null;

			// IsNullOrWhiteSpace is used for names, while the id validators only check for null.
			if (IsArtifactRelationship && !Abstract && string.IsNullOrWhiteSpace(_rshipSourceStereoTypeName))
			{
				error = LocalizationService.Localize("_MESSAGE_|GenericDialog_Validation_StereotypeIsMissing");
			}

			SetValidationError("RshipSourceStereoTypeName", error);
		}

		public bool IsStereotypeUsed
		{
			get { return _isStereotypeUsed; }
			set
			{
				if (_isStereotypeUsed != value)
				{
					var oldValue = _isStereotypeUsed;
					_isStereotypeUsed = value;
					Validate();
					FirePropertyChanged("IsStereotypeUsed");
				}
			}

		}

		private void ValidateIsStereotypeUsed()
		{
			string error = null;

			SetValidationError("IsStereotypeUsed", error);
		}

		public bool Abstract
		{
			get { return _abstract; }
			set
			{
				if (_abstract != value)
				{
					var oldValue = _abstract;
					_abstract = value;
					Validate();
					FirePropertyChanged("Abstract");
				}
			}
		}

		/// <summary>
		/// Same condition as the name check, but for a missing source entity id.
		/// </summary>
		private void ValidateRshipSourceStereoTypeId()
		{
			string error = null;

			if (IsArtifactRelationship && !Abstract && _rshipSourceStereoTypeId == null)
			{
				error = LocalizationService.Localize("_MESSAGE_|GenericDialog_Validation_StereotypeIsMissing");
			}

			SetValidationError("RshipSourceStereoTypeId", error);
		}

		private void ValidateRshipTargetStereoTypeId()
		{
			string error = null;

			if (IsArtifactRelationship && !Abstract && _rshipTargetStereoTypeId == null)
			{
				error = LocalizationService.Localize("_MESSAGE_|GenericDialog_Validation_StereotypeIsMissing");
			}

			SetValidationError("RshipTargetStereoTypeId", error);
		}

		private void ValidateRshipTargetStereoTypeName()
		{
			string error = null;
			// Mirrors the source-name rule for the target end.
			if (IsArtifactRelationship && !Abstract && string.IsNullOrWhiteSpace(_rshipTargetStereoTypeName))
			{
				error = LocalizationService.Localize("_MESSAGE_|GenericDialog_Validation_StereotypeIsMissing");
			}

			SetValidationError("RshipTargetStereoTypeName", error);
		}

		private void ValidateAbstract()
		{
			string error = null;

			SetValidationError("Abstract", error);
		}

		public StereoTypeAggregationViewModel SelectedStereoTypeAggregation
		{
			get
			{
				return _selectedStereoTypeAggregation;
			}
			set
			{
				if (_selectedStereoTypeAggregation != value)
				{
					_selectedStereoTypeAggregation = value;
					FirePropertyChanged("SelectedStereoTypeAggregation", false);
				}
			}
		}

		private void ValidateSelectedStereoTypeAggregation()
		{
			string error = null;

			SetValidationError("SelectedStereoTypeAggregation", error);
		}

		public ObservableCompositeList NotReferencePropertiesCompositeList
		{
			get { return _notReferencePropertiesCompositeList; }
		}

		public ObservableCompositeList ReferencePropertiesCompositeList
		{
			get { return _referencePropertiesCompositeList; }
		}

		/// <summary>
		/// Both composite lists wrap the same PropertyTypes collection. The class itself separates
		/// reference from non-reference rows only through the filter predicates exposed below.
		/// </summary>
		private void InitPropertyTypeLists()
		{
			_notReferencePropertiesCompositeList = new ObservableCompositeList();
			_notReferencePropertiesCompositeList.AddList(PropertyTypes);

			_referencePropertiesCompositeList = new ObservableCompositeList();
			_referencePropertiesCompositeList.AddList(PropertyTypes);
		}
		/// <summary>
		/// Returns a delegate bound to this instance's method, suitable for filtering the composite
		/// lists.
		/// </summary>
		public Predicate<object> IsNotReferencePropertyTypeFilterPredicate
		{
			get
			{
				return IsNotReferencePropertyType;
			}
		}

		/// <summary>
		/// Accepts only property-type rows whose type is a non-reference type and not a code/COM
		/// type; any other object is rejected.
		/// </summary>
		private bool IsNotReferencePropertyType(object obj)
		{
			return IsReferencePropertyType(obj, false) && !IsCodeOrComProperty(obj);
		}

		public Predicate<object> IsReferencePropertyTypeFilterPredicate
		{
			get
			{
				return IsReferencePropertyType;
			}
		}
		private bool IsReferencePropertyType(object obj)
		{
			return IsReferencePropertyType(obj, true);
		}

		/// <summary>
		/// Objects that are not property-type rows return false, so they are never excluded by this
		/// test.
		/// </summary>
		private bool IsCodeOrComProperty(object obj)
		{
			StereoTypePropertyTypeViewModel st = obj as StereoTypePropertyTypeViewModel;
			if (st == null)
			{
				return false;
			}
			return st.Type.IsCodeOrComProperty();
		}

		/// <summary>
		/// Shared helper. The flag chooses between the reference and the non-reference type test;
		/// non-property-type objects always return false.
		/// </summary>
		private bool IsReferencePropertyType(object obj, bool isReferencePropertyType)
		{
			StereoTypePropertyTypeViewModel st = obj as StereoTypePropertyTypeViewModel;
			if (st == null)
			{
				return false;
			}
			if (isReferencePropertyType)
			{
				return st.Type.IsReferenceProperty();
			}
			else
			{
				return st.Type.IsNotReferenceProperty();
			}
		}


		/// <summary>
		/// Sort criterion for sub-elements, defaulting to view-model type and then name. It
		/// notifies on change but is not validated.
		/// </summary>
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

		/// <summary>
		/// Builds a property type like CreateItemInPropertyTypes, then makes it an element
		/// reference before adding it. The row therefore already matches the reference filter when
		/// the collection change fires.
		/// </summary>
		public StereoTypePropertyTypeViewModel CreateReferenceItemInPropertyTypes(bool localInitialization)
		{
			StereoTypePropertyTypeViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new StereoTypePropertyTypeViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<StereoTypePropertyTypeViewModel>(this);
			}
			// Reference rows are ordinary property types created directly as element references, so
			// they pass the reference filter.
			viewModel.Type = PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY;
			// Adding runs the collection handlers, so Validate and the HasCalculatedPropertyTypes
			// notification follow.
			_propertyTypes.Add(this, viewModel);
			return viewModel;
		}

		private void ValidateSelectedReferencePropertyType()
		{
			string error = null;

			SetValidationError("SelectedReferencePropertyType", error);
		}

		private void ValidateSubElementsSortCriteria()
		{
			string error = null;

			SetValidationError("SubElementsSortCriteria", error);
		}

		public ReadOnlyObservableCollection<StereoTypePropertyTypeViewModel> PropertyTypes { get; private set; }

		/// <summary>
		/// Same creation pattern as the other Create… methods. The new row has the default Type
		/// until the caller sets one.
		/// </summary>
		public StereoTypePropertyTypeViewModel CreateItemInPropertyTypes(bool localInitialization)
		{
			StereoTypePropertyTypeViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new StereoTypePropertyTypeViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<StereoTypePropertyTypeViewModel>(this);
			}
			_propertyTypes.Add(this, viewModel);
			return viewModel;
		}

		/// <summary>
		/// Removal goes through _propertyTypes_CollectionChanged, which records the row if it has
		/// an EntityId and marks the model dirty unless IsChanging.
		/// </summary>
		public void RemoveItemFromPropertyTypes(StereoTypePropertyTypeViewModel item)
		{
			_propertyTypes.Remove(item);
		}

		private void ValidatePropertyTypes()
		{
			string error = null;

			SetValidationError("PropertyTypes", error);
		}

		public bool IsGlobal
		{
			get
			{
				return _isGlobal;
			}
			set
			{
				if (_isGlobal != value)
				{
					var oldValue = _isGlobal;
					_isGlobal = value;
					Validate();
					FirePropertyChanged("IsGlobal");
				}
			}
		}

		private void ValidateIsGlobal()
		{
			string error = null;

			SetValidationError("IsGlobal", error);
		}

		public ReadOnlyObservableCollection<StereoTypeAggregationViewModel> ParentStereoTypeAggregations { get; private set; }

		public StereoTypeAggregationViewModel CreateItemInParentStereoTypeAggregations(bool localInitialization)
		{
			StereoTypeAggregationViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new StereoTypeAggregationViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<StereoTypeAggregationViewModel>(this);
			}
			_parentStereoTypeAggregations.Add(this, viewModel);
			return viewModel;
		}

		public void RemoveItemFromParentStereoTypeAggregations(StereoTypeAggregationViewModel item)
		{
			_parentStereoTypeAggregations.Remove(item);
		}

		private void ValidateParentStereoTypeAggregations()
		{
			string error = null;

			SetValidationError("ParentStereoTypeAggregations", error);
		}

		/// <summary>
		/// Private setter. The value changes only in UpdatePropertyTypesAfterLoad.
		/// </summary>
		public bool HasStandardPropertyTypes
		{
			get
			{
				return hasStandardPropertyTypes;
			}
			private set
			{
				if (hasStandardPropertyTypes != value)
				{
					hasStandardPropertyTypes = value;
					FirePropertyChanged("HasStandardPropertyTypes");
				}
			}
		}

		public bool HasReferencePropertyTypes
		{
			get
			{
				return hasReferencePropertyTypes;
			}
			private set
			{
				if (hasReferencePropertyTypes != value)
				{
					hasReferencePropertyTypes = value;
					FirePropertyChanged("HasReferencePropertyTypes");
				}
			}
		}

		private void ValidateHasStandardPropertyTypes()
		{
			string error = null;

			SetValidationError("HasStandardPropertyTypes", error);
		}

		private void ValidateHasReferencePropertyTypes()
		{
			string error = null;

			SetValidationError("HasReferencePropertyTypes", error);
		}
		
		/// <summary>
		/// Besides storing the value, the setter makes this model the parent of the new settings
		/// object; a null value is stored without further calls.
		/// </summary>
		public StereotypeSettingsViewModel StereotypeSettings
		{
			get
			{
				return _stereotypeSettings;
			}
			set
			{
				if (_stereotypeSettings != value)
				{
					var oldValue = _stereotypeSettings;
					_stereotypeSettings = value;
					// The parent is set before Validate and the notification, so listeners see a
					// correctly attached object.
					if (_stereotypeSettings != null)
					{
						_stereotypeSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("StereotypeSettings");
				}
			}
		}

		private void ValidateStereotypeSettings()
		{
			string error = null;

			SetValidationError("StereotypeSettings", error);
		}
		
		public bool IsActivity
		{
			get
			{
				return _isActivity;
			}
			set
			{
				if (_isActivity != value)
				{
					var oldValue = _isActivity;
					_isActivity = value;
					Validate();
					FirePropertyChanged("IsActivity");
				}
			}
		}

		private void ValidateIsActivity()
		{
			string error = null;

			SetValidationError("IsActivity", error);
		}
		
		
		public long? StereoTypeCustomColor
		{
			get
			{
				return _stereoTypeCustomColor;
			}
			set
			{
				if (_stereoTypeCustomColor != value)
				{
					var oldValue = _stereoTypeCustomColor;
					_stereoTypeCustomColor = value;
					Validate();
					FirePropertyChanged("StereoTypeCustomColor");
				}
			}
		}

		private void ValidateStereoTypeCustomColor()
		{
			string error = null;

			SetValidationError("StereoTypeCustomColor", error);
		}
		
		public bool Ordered
		{
			get
			{
				return _ordered;
			}
			set
			{
				if (_ordered != value)
				{
					var oldValue = _ordered;
					_ordered = value;
					Validate();
					FirePropertyChanged("Ordered");
				}
			}
		}

		private void ValidateOrdered()
		{
			string error = null;

			SetValidationError("Ordered", error);
		}
		
		public ReadOnlyObservableCollection<StereoTypeTextSnippetViewModel> TextSnippets { get; private set; }
		
		/// <summary>
		/// Same creation pattern as the other Create… methods. The add fires OnTextSnippetsChanged,
		/// so a new snippet marks the model dirty unless IsChanging.
		/// </summary>
		public StereoTypeTextSnippetViewModel CreateItemInTextSnippets(bool localInitialization)
		{
			StereoTypeTextSnippetViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new StereoTypeTextSnippetViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<StereoTypeTextSnippetViewModel>(this);
			}
			_textSnippets.Add(this, viewModel);
			return viewModel;
		}

		public void RemoveItemFromTextSnippets(StereoTypeTextSnippetViewModel item)
		{
			_textSnippets.Remove(item);
		}

		/// <summary>
		/// The TextSnippets key itself never gets an error; this pass exists to make each snippet
		/// run ValidateValues.
		/// </summary>
		private void ValidateTextSnippets()
		{
			string error = null;
			// A null sender means no snippet is skipped.
			ValidateTextSnippets(null);
			SetValidationError("TextSnippets", error);
		}

		/// <summary>
		/// AllAvailableTextSnippets leaves out the selected snippet, so a change of selection also
		/// notifies that list.
		/// </summary>
		public StereoTypeTextSnippetViewModel SelectedTextSnippet
		{
			get
			{
				return _selectedTextSnippet;
			}
			set
			{
				if (_selectedTextSnippet != value)
				{
					_selectedTextSnippet = value;
					FirePropertyChanged("SelectedTextSnippet", false);
					FirePropertyChanged("AllAvailableTextSnippets", false);
				}
			}
		}

		public TreeViewSortCriteria TextSnippetListSortCriteria
		{
			get
			{
				return _textSnippetListSortCriteria;
			}
			set
			{
				if (_textSnippetListSortCriteria != value)
				{
					_textSnippetListSortCriteria = value;
					FirePropertyChanged("TextSnippetListSortCriteria");
				}
			}
		}


		/// <summary>
		/// Snippets are sorted by Position by default, which MoveSelectedTextSnippet and
		/// InitSnippetPositions maintain.
		/// </summary>
		private TreeViewSortCriteria _textSnippetListSortCriteria = TreeViewSortCriteria.Position;
		private ObservableCompositeList _textSnippetList = new ObservableCompositeList();

		public ObservableCompositeList TextSnippetList
		{
			get { return _textSnippetList; }
		}

		/// <summary>
		/// Builds the composite list over the read-only TextSnippets wrapper and then swaps it into
		/// the field.
		/// </summary>
		private void InitTextSnippetList()
		{
			ObservableCompositeList tmpList = new ObservableCompositeList();
			tmpList.AddList(TextSnippets);
			_textSnippetList = tmpList;
		}

		private List<TextSnippetViewModel> _builtInTextSnippets = new List<TextSnippetViewModel>();

		public List<TextSnippetViewModel> BuiltInTextSnippets
		{
			get { return _builtInTextSnippets; }
		}

		/// <summary>
		/// Read once in the constructor; the list is not refreshed later.
		/// </summary>
		private void InitBuiltInTextSnippets()
		{
			_builtInTextSnippets = TextSnippetService.GetBuiltInTextSnippetsForActiveContext();
		}

		/// <summary>
		/// Set during load from HasWriteAccessKind. It also blocks context-kind changes through
		/// InitOrUpdateCanChangeContextKind.
		/// </summary>
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set
			{
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		/// <summary>
		/// Asks every snippet except the sender to revalidate, so a snippet can trigger its
		/// siblings without validating itself a second time.
		/// </summary>
		public void ValidateTextSnippets(StereoTypeTextSnippetViewModel sender)
		{
			foreach (var ts in TextSnippets)
			{
				if (ts != sender)
				{
					ts.ValidateValues();
				}
			}
		}

		private void ValidateSelectedTextSnippet()
		{
			string error = null;

			SetValidationError("SelectedTextSnippet", error);
		}

		private void ValidateTextSnippetListSortCriteria()
		{
			string error = null;

			SetValidationError("TextSnippetListSortCriteria", error);
		}

		private void ValidateIsReadOnly()
		{
			string error = null;

			SetValidationError("IsReadOnly", error);
		}

		/// <summary>
		/// Compares Position values, not list indices. With positions 0, 1 and 2 and the last one
		/// selected, down is false and up is true.
		/// </summary>
		internal bool CanMoveSelectedTextSnippetDown()
		{
			if (SelectedTextSnippet == null)
			{
				return false;
			}
			return _textSnippets.Any(s => s.Position > SelectedTextSnippet.Position);
		}

		internal bool CanMoveSelectedTextSnippetUp()
		{
			if (SelectedTextSnippet == null)
			{
				return false;
			}
			return _textSnippets.Any(s => s.Position < SelectedTextSnippet.Position);
		}

		internal void MoveSelectedTextSnippetDown()
		{
			MoveSelectedTextSnippet(false);
		}

		internal void MoveSelectedTextSnippetUp()
		{
			MoveSelectedTextSnippet(true);
		}

		/// <summary>
		/// Sorts snippets by Position, takes out the selected one, puts it one slot later or
		/// earlier, and renumbers every snippet 0..n-1. For example, A(0), B(1), C(2) with B moved
		/// up: index 1, the list becomes A, C, B is inserted at 0, giving B=0, A=1, C=2.
		/// </summary>
		private void MoveSelectedTextSnippet(bool moveUp)
		{
			if (SelectedTextSnippet == null) return;
			// The temporary list holds the same snippet instances, so setting Position below
			// changes the real rows and fires their observers.
			var tmpList = _textSnippets.OrderBy(s => s.Position).ToList();
			int selectedPosition = tmpList.IndexOf(SelectedTextSnippet);
			tmpList.Remove(SelectedTextSnippet);
			if (!moveUp)
			{
				tmpList.Insert(selectedPosition + 1, SelectedTextSnippet);
			}
			else if (selectedPosition > 0)
			{
				tmpList.Insert(selectedPosition - 1, SelectedTextSnippet);
			}
			
			// Renumbering all rows keeps positions dense and free of gaps, which the CanMove
			// checks rely on.
			for (int i = 0; i < tmpList.Count; i++)
			{
				tmpList[i].Position = i;
			}
		}

		/// <summary>
		/// Makes positions dense from 0, breaking ties by name. Stored positions 5, 5 and 9 with
		/// names "b", "a" and "c" become a=0, b=1 and c=2.
		/// </summary>
		internal void InitSnippetPositions()
		{
			var tmpList = _textSnippets.OrderBy(s => s.Position).ThenBy(s => s.Name).ToList();
			for (int i = 0; i < tmpList.Count; i++)
			{
				tmpList[i].Position = i;
			}
		}

		/// <summary>
		/// Builds a new list on every read. First come this stereotype's own snippets except the
		/// selected one, ordered by Position and copied into new TextSnippetViewModels. Then come
		/// the inherited snippets: those of the super stereotype when one is set, otherwise the
		/// built-in ones. Numbering runs on across both parts: own A and C (B selected) get 0 and
		/// 1, and two inherited snippets get 2 and 3.
		/// </summary>
		public List<TextSnippetViewModel> AllAvailableTextSnippets
		{
			get
			{
				var tmp = new List<TextSnippetViewModel>();
				long i = 0;
				
				//TextSnippets ohne selected text snippet
				foreach (var textSnippet in TextSnippets.Where(s => s != SelectedTextSnippet).OrderBy(s => s.Position))
				{
					// A new view model is created for each own snippet, so editing entries in the
					// returned list does not change the rows in TextSnippets.
					TextSnippetViewModel vm = new TextSnippetViewModel();
					vm.Init(textSnippet.EntityId, textSnippet.OwnerEntityId);
					vm.Name = textSnippet.Name;
					// The key is the snippet's name, so two own snippets with the same name get
					// the same key.
					vm.Key = textSnippet.Name;
					vm.Content = textSnippet.Content;
					vm.Position = i++;
					vm.IsBuiltIn = false;
					tmp.Add(vm);
				}

				// Each read calls TextSnippetService again, so the inherited part reflects its
				// current answer.
				List<TextSnippetViewModel> allInheritedSnippets;
				if (SuperStereoTypeId != null)
				{
					allInheritedSnippets = TextSnippetService.GetTextSnippets(ContextEntityId, SuperStereoTypeId);
					
				}
				else
				{
					allInheritedSnippets = TextSnippetService.GetBuiltInTextSnippetsForActiveContext();
				}
				
				foreach (var item in allInheritedSnippets.OrderBy(s => s.Position))
				{
					// The position is written onto the objects the service returned, so they carry
					// numbers that continue after the own snippets.
					item.Position = i++;
					tmp.Add(item);
				}
				return tmp;
			}
		}

		/// <summary>
		/// Same always-assign, notify-only-on-id-change pattern as SuperStereoTypeId.
		/// </summary>
		public EntityId ContextEntityId
		{
			get { return _contextEntityId; }
			set
			{
				EntityId oldValue = _contextEntityId;
				_contextEntityId = value;
				Validate();
				if ((oldValue == null && _contextEntityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextEntityId)))
				{
					FirePropertyChanged("ContextEntityId");
				}
			}
		}

		private void ValidateContextEntityId()
		{
			string error = null;

			SetValidationError("ContextEntityId", error);
		}

		public StereoTypeContextKind SuperStereoTypeContextKind
		{
			get
			{
				return _superStereoTypeContextKind;
			}
			set
			{
				if (_superStereoTypeContextKind != value)
				{
					var oldValue = _superStereoTypeContextKind;
					_superStereoTypeContextKind = value;
					Validate();
					FirePropertyChanged("SuperStereoTypeContextKind");
				}
			}
		}

		private void ValidateSuperStereoTypeContextKind()
		{
			string error = null;

			SetValidationError("SuperStereoTypeContextKind", error);
		}
		
		/// <summary>
		/// Picks the rule set by whether the stereotype is new (no EntityId) or existing, publishes
		/// the new list and then updates CanChangeContextKind to match it.
		/// </summary>
		private void InitOrUpdateAvailableContextKinds()
		{
			_availableContextKinds = EntityId == null
				? GetAvailableContextKindsForNewStereoType()
				: GetAvailableContextKindsForExistingStereoType();

			FirePropertyChanged("AvailableContextKinds");
			InitOrUpdateCanChangeContextKind();
		}

		/// <summary>
		/// For a new stereotype without a super stereotype only Meta is offered. Otherwise the
		/// super stereotype's kind decides: Metamodel allows Metamodel or ModelDescription,
		/// ModelDescription allows only itself, ProductLine allows ProductLine or Product, and
		/// Product allows only itself.
		/// </summary>
		private List<StereoTypeContextKind> GetAvailableContextKindsForNewStereoType()
		{
			if (SuperStereoTypeId == null)
			{
				// there is no parent sub element, only the meta context kind is available
				return new List<StereoTypeContextKind> { StereoTypeContextKind.Meta };
			}

			// Computed before the switch but used only by the default branch.
			var hasActiveProject = WorkspaceService.GetActiveProject() != null;

			// parent sub element is available -> then the context kind depends on the parent sub element type
			switch (SuperStereoTypeContextKind)
			{
				case StereoTypeContextKind.Metamodel:
					return new List<StereoTypeContextKind> { StereoTypeContextKind.Metamodel, StereoTypeContextKind.ModelDescription };
				case StereoTypeContextKind.ModelDescription:
					return new List<StereoTypeContextKind> { StereoTypeContextKind.ModelDescription};
				case StereoTypeContextKind.ProductLine:
					return new List<StereoTypeContextKind> { StereoTypeContextKind.ProductLine, StereoTypeContextKind.Product};
				case StereoTypeContextKind.Product:
					return new List<StereoTypeContextKind> { StereoTypeContextKind.Product};
				// Any other super kind, Meta for example, offers Meta, ProductLine and Product
				// when there is no active project, and Meta, Metamodel and ModelDescription when
				// there is one.
				default:
					if (!hasActiveProject)
					{
						return new List<StereoTypeContextKind>
						{StereoTypeContextKind.Meta, StereoTypeContextKind.ProductLine, StereoTypeContextKind.Product};
					}
					return new List<StereoTypeContextKind>
						{StereoTypeContextKind.Meta, StereoTypeContextKind.Metamodel, StereoTypeContextKind.ModelDescription};
			}
		}

		/// <summary>
		/// An existing stereotype always keeps its current kind. Build-in stereotypes and those
		/// without a super stereotype get only that kind. Otherwise a few moves toward the super
		/// stereotype's kind are added: a Product under a Meta super becomes [Product, Meta,
		/// ProductLine], and under a ProductLine super it becomes [Product, ProductLine]. A current
		/// kind of Meta adds nothing.
		/// </summary>
		private List<StereoTypeContextKind> GetAvailableContextKindsForExistingStereoType()
		{
			// always allow the current context kind
			if (BuildIn != 0)
			{
				// Any non-zero BuildIn value counts as build-in.
				return new List<StereoTypeContextKind> { ContextKind };
			}

			// Without a super stereotype there is nothing to move toward.
			if (SuperStereoTypeId == null)
			{
				// there is no parent sub element, any other value than the current context kind are disabled
				return new List<StereoTypeContextKind> { ContextKind };
			}

			// always allow the current context kind
			var availableContextKinds = new List<StereoTypeContextKind> { ContextKind };

			// parent sub element is available -> then the context kind depends on the parent sub element type
			switch (ContextKind)
			{
				// Only the four kinds listed have extra options; any other current kind returns
				// just itself.
				case StereoTypeContextKind.Product:
					switch (SuperStereoTypeContextKind)
					{
						case StereoTypeContextKind.Meta:
							availableContextKinds.Add(StereoTypeContextKind.Meta);
							availableContextKinds.Add(StereoTypeContextKind.ProductLine);
							break;
						case StereoTypeContextKind.ProductLine:
							availableContextKinds.Add(StereoTypeContextKind.ProductLine);
							break;
					}
					break;
				case StereoTypeContextKind.ModelDescription:
					switch (SuperStereoTypeContextKind)
					{
						case StereoTypeContextKind.Meta:
							availableContextKinds.Add(StereoTypeContextKind.Meta);
							availableContextKinds.Add(StereoTypeContextKind.Metamodel);
							break;
						case StereoTypeContextKind.Metamodel:
							availableContextKinds.Add(StereoTypeContextKind.Metamodel);
							break;
					}
					break;
				case StereoTypeContextKind.ProductLine:
					if (SuperStereoTypeContextKind == StereoTypeContextKind.Meta)
					{
						availableContextKinds.Add(StereoTypeContextKind.Meta);
					}
					break;
				case StereoTypeContextKind.Metamodel:
					if (SuperStereoTypeContextKind == StereoTypeContextKind.Meta)
					{
						availableContextKinds.Add(StereoTypeContextKind.Meta);
					}
					break;
			}
			return availableContextKinds;
		}

		/// <summary>
		/// Read-only or build-in stereotypes cannot change their kind. Otherwise the flag follows
		/// whether any kind is offered; both builders always return at least one kind, so for
		/// editable stereotypes it comes out true.
		/// </summary>
		private void InitOrUpdateCanChangeContextKind()
		{
			if (IsReadOnly || BuildIn != 0)
			{
				CanChangeContextKind = false;
			}
			else
			{
				CanChangeContextKind = AvailableContextKinds.Any();
			}
			// Raised even if the setter above saw no change, so bindings always re-read the value.
			FirePropertyChanged("CanChangeContextKind");
		}

		private void ValidateCanChangeContextKind()
		{
			string error = null;

			SetValidationError("CanChangeContextKind", error);
		}
		
		public bool CalculatedPropertiesForAllInstancesActivated
		{
			get
			{
				return _calculatedPropertiesForAllInstancesActivated;
			}
			set
			{
				if (_calculatedPropertiesForAllInstancesActivated != value)
				{
					var oldValue = _calculatedPropertiesForAllInstancesActivated;
					_calculatedPropertiesForAllInstancesActivated = value;
					Validate();
					FirePropertyChanged("CalculatedPropertiesForAllInstancesActivated");
				}
			}
		}

		private void ValidateCalculatedPropertiesForAllInstancesActivated()
		{
			string error = null;

			SetValidationError("CalculatedPropertiesForAllInstancesActivated", error);
		}

		/// <summary>
		/// Computed on every read from the current property types, so it is always up to date.
		/// OnPropertyTypesChanged tells bindings when to re-read it.
		/// </summary>
		public bool HasCalculatedPropertyTypes
		{
			get
			{
				return PropertyTypes.Any(p => p.Type.IsFormulaPropertyTypeType());
			}
		}

		/// <summary>
		/// Public so that code outside this class can force the refresh as well; the constructor's
		/// observers call it on adds, removals and Type changes.
		/// </summary>
		public void OnPropertyTypesChanged()
		{
			FirePropertyChanged("HasCalculatedPropertyTypes");
		}

		public DialogSettingsViewModel DialogSettings
		{
			get
			{
				return _dialogSettings;
			}
			set
			{
				if (_dialogSettings != value)
				{
					var oldValue = _dialogSettings;
					_dialogSettings = value;
					if (_dialogSettings != null)
					{
						_dialogSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("DialogSettings");
				}
			}
		}

		private void ValidateDialogSettings()
		{
			string error = null;

			SetValidationError("DialogSettings", error);
		}

		/// <summary>
		/// Returns 0 when no dialog settings are loaded.
		/// </summary>
		public long GetCustomWidth()
		{
			return _dialogSettings?.Width ?? 0;
		}
		public long GetCustomHeight()
		{
			return _dialogSettings?.Height ?? 0;
		}
		public bool IsStereoTypeCustomColorEnabled
		{
			get
			{
				return _isStereoTypeCustomColorEnabled;
			}
			set
			{
				if (_isStereoTypeCustomColorEnabled != value)
				{
					var oldValue = _isStereoTypeCustomColorEnabled;
					_isStereoTypeCustomColorEnabled = value;
					Validate();
					FirePropertyChanged("IsStereoTypeCustomColorEnabled");
				}
			}
		}

		private void ValidateIsStereoTypeCustomColorEnabled()
		{
			string error = null;

			SetValidationError("IsStereoTypeCustomColorEnabled", error);
		}
		
		public long? PreSelectedStereotypeCustomColor
		{
			get
			{
				return _preSelectedStereotypeCustomColor;
			}
			set
			{
				if (_preSelectedStereotypeCustomColor != value)
				{
					var oldValue = _preSelectedStereotypeCustomColor;
					_preSelectedStereotypeCustomColor = value;
					Validate();
					FirePropertyChanged("PreSelectedStereotypeCustomColor");
				}
			}
		}
		
		private void ValidateParentStereotypeCustomColor()
		{
			string error = null;

			SetValidationError("ParentStereotypeCustomColor", error);
		}
		
		private void ValidatePreSelectedStereotypeCustomColor()
		{
			string error = null;

			SetValidationError("PreSelectedStereotypeCustomColor", error);
		}
		
		/// <summary>
		/// Read-only view of the owned template rows; changes go through the Create…/Remove…
		/// methods or AddChild.
		/// </summary>
		public ReadOnlyObservableCollection<DocumentTemplateForStereotypeViewModel> AvailableDocumentTemplates { get; private set; }

		/// <summary>
		/// Same creation pattern as the other Create… methods. Callers such as
		/// AddNewItemToAvailableDocumentTemplatesCollection fill in the template data afterwards.
		/// </summary>
		public DocumentTemplateForStereotypeViewModel CreateItemInAvailableDocumentTemplates(bool localInitialization)
		{
			DocumentTemplateForStereotypeViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new DocumentTemplateForStereotypeViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<DocumentTemplateForStereotypeViewModel>(this);
			}
			_availableDocumentTemplates.Add(this, viewModel);
			return viewModel;
		}

		public void RemoveItemFromAvailableDocumentTemplates(DocumentTemplateForStereotypeViewModel item)
		{
			_availableDocumentTemplates.Remove(item);
		}
		/// <summary>
		/// Read-only view of the owned query rows; changes go through the Create…/Remove… methods
		/// or AddChild.
		/// </summary>
		public ReadOnlyObservableCollection<HierarchicalQueryForStereotypeViewModel> AvailableHierarchicalQueries { get; private set; }

		public HierarchicalQueryForStereotypeViewModel CreateItemInAvailableHierarchicalQueries(bool localInitialization)
		{
			HierarchicalQueryForStereotypeViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new HierarchicalQueryForStereotypeViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<HierarchicalQueryForStereotypeViewModel>(this);
			}
			_availableHierarchicalQueries.Add(this, viewModel);
			return viewModel;
		}

		public void RemoveItemFromAvailableHierarchicalQueries(HierarchicalQueryForStereotypeViewModel item)
		{
			_availableHierarchicalQueries.Remove(item);
		}
		
		private void ValidateAvailableDocumentTemplates()
		{
			string error = null;

			SetValidationError("AvailableDocumentTemplates", error);
		}
		private void ValidateAvailableHierarchicalQueries()
		{
			string error = null;

			SetValidationError("AvailableHierarchicalQueries", error);
		}
		
		/// <summary>
		/// Notifies on change but does not run Validate.
		/// </summary>
		public bool CanAssignHierarchicalQueries
		{
			get
			{
				return _canAssignHierarchicalQueries;
			}
			set
			{
				if (_canAssignHierarchicalQueries == value)
				{
					return;
				}
				_canAssignHierarchicalQueries = value;
				FirePropertyChanged("CanAssignHierarchicalQueries");
			}
		}

		public string HierarchicalQueryExecutionKindContext
		{
			get
			{
				return _hierarchicalQueryExecutionKindContext;
			}
			set
			{
				if (_hierarchicalQueryExecutionKindContext == value)
				{
					return;
				}
				_hierarchicalQueryExecutionKindContext = value;
				FirePropertyChanged("HierarchicalQueryExecutionKindContext");
			}
		}


		public HierarchicalQueryForStereotypeViewModel SelectedHierarchicalQuery
		{
			get
			{
				return _selectedHierarchicalQuery;
			}
			set
			{
				if (_selectedHierarchicalQuery == value)
				{
					return;
				}
				_selectedHierarchicalQuery = value;
				FirePropertyChanged("SelectedHierarchicalQuery", false);
			}
		}

		public ObservableCompositeList HierarchicalQueriesList
		{
			get { return _hierarchicalQueriesList; }
		}

		public TreeViewSortCriteria HierarchicalQueriesSortCriteria
		{
			get
			{
				return _hierarchicalQueriesSortCriteria;
			}
			set
			{
				if (_hierarchicalQueriesSortCriteria == value)
				{
					return;
				}
				_hierarchicalQueriesSortCriteria = value;
				FirePropertyChanged("HierarchicalQueriesSortCriteria");
			}
		}

		/// <summary>
		/// Same swap-in construction as InitTextSnippetList, over the AvailableHierarchicalQueries
		/// wrapper.
		/// </summary>
		private void InitHierarchicalQueriesList()
		{
			var tmpList = new ObservableCompositeList();
			tmpList.AddList(AvailableHierarchicalQueries);
			_hierarchicalQueriesList = tmpList;
		}

		/// <summary>
		/// Takes a remembered saved row out of the removal map, gives it the query's current name,
		/// puts it back through AddChild and selects it. Reusing the row keeps its EntityId, so the
		/// assignment is not created a second time as a new row.
		/// </summary>
		internal bool TryRestoreRemovedHierarchicalQueryViewModel(string hierarchicalQueryId, string hierarchicalQueryCurrentName)
		{
			if (!TryGetRemovedHierarchicalQueryViewModel(hierarchicalQueryId, out var viewModel))
			{
				return false;
			}

			// The name is refreshed because the query may have been renamed since the row was
			// removed.
			viewModel.Name = hierarchicalQueryCurrentName;
			// AddChild adds through the plain collection Add and then sets the parent.
			AddChild(viewModel, "AvailableHierarchicalQueries");
			SelectedHierarchicalQuery = viewModel;
			return true;
		}

		/// <summary>
		/// Adds a dropped or picked view model as an assigned query. Anything that is not a
		/// HierarchicalQuery entity, or has no readable name, is ignored. A previously removed
		/// saved row for the same query is restored first; only otherwise is a new row created.
		/// </summary>
		internal void AddHierarchicalQueryToAvailableHierarchicalQueriesCollection(ViewModel viewModelToAdd)
		{
			if (viewModelToAdd == null)
			{
				return;
			}

			// The entity type is matched by its full type-name string, so any other entity type is
			// silently ignored.
			if (viewModelToAdd.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery")
			{
				return;
			}

			var name = viewModelToAdd.TryGetName();
			if (name == null)
			{
				return;
			}

			// The restore path uses the query's Id string, the same key under which removed rows
			// are stored.
			if (TryRestoreRemovedHierarchicalQueryViewModel(viewModelToAdd.EntityId.Id, name))
			{
				return;
			}

			AddNewItemToAvailableHierarchicalQueriesCollection(viewModelToAdd.EntityId, name);
		}

		/// <summary>
		/// The new row is built with local initialization, tagged with the manipulative command
		/// group and selected so the user can edit it at once.
		/// </summary>
		private void AddNewItemToAvailableHierarchicalQueriesCollection(EntityId hierarchicalQueryEntityId, string hierarchicalQueryName)
		{
			var vm = CreateItemInAvailableHierarchicalQueries(true);
			vm.Name = hierarchicalQueryName;
			vm.HierarchicalQueryId = hierarchicalQueryEntityId;
			vm.CommandContextMenuGroupName = ManipulativeCommandsGroup;
			SelectedHierarchicalQuery = vm;
		}

		/// <summary>
		/// A hit removes the entry from the map even if its stored value is null; in that case the
		/// method still returns false. An empty or null id never matches.
		/// </summary>
		internal bool TryGetRemovedHierarchicalQueryViewModel(string hierarchicalQueryId,
			out HierarchicalQueryForStereotypeViewModel viewModel)
		{
			viewModel = null;

			if (string.IsNullOrEmpty(hierarchicalQueryId))
			{
				return false;
			}

			if (!_removedHierarchicalQueryViewModels.TryGetValue(hierarchicalQueryId, out viewModel))
			{
				return false;
			}

			// Removing the entry makes a restored row count as used, so it cannot be restored
			// twice.
			_removedHierarchicalQueryViewModels.Remove(hierarchicalQueryId);
			return viewModel != null;
		}

		/// <summary>
		/// Order matters: the row is removed first, which may mark the model dirty, and is then
		/// remembered for a possible restore.
		/// </summary>
		internal void RemoveHierarchicalQueryViewModel(HierarchicalQueryForStereotypeViewModel viewModelToRemove)
		{
			InternallyRemoveHierarchicalQueryViewModel(viewModelToRemove);
			AddRemovedHierarchicalQueryToRemovedHierarchicalQueryViewModelsCollection(viewModelToRemove);
		}

		/// <summary>
		/// Marks the model dirty only when the row was already saved (has an EntityId) and was
		/// actually in the collection. Removing an unsaved row, or a row that is not present,
		/// leaves IsDirty unchanged.
		/// </summary>
		private void InternallyRemoveHierarchicalQueryViewModel(HierarchicalQueryForStereotypeViewModel viewModelToRemove)
		{
			var wasAlreadyLoaded = viewModelToRemove.EntityId != null;

			int preCount = AvailableHierarchicalQueries.Count;
			RemoveItemFromAvailableHierarchicalQueries(viewModelToRemove);
			// Comparing counts before and after shows whether Remove really took something out.
			if (wasAlreadyLoaded && preCount > AvailableHierarchicalQueries.Count)
			{
				IsDirty = true;
			}
		}

		/// <summary>
		/// Remembers only rows that are saved and point to a query. For each query id the first
		/// remembered row is kept and later ones are ignored.
		/// </summary>
		private void AddRemovedHierarchicalQueryToRemovedHierarchicalQueryViewModelsCollection(HierarchicalQueryForStereotypeViewModel viewModelToRemove)
		{
			var baseId = viewModelToRemove.EntityId;
			var id = viewModelToRemove.HierarchicalQueryId;

			// Without both ids there would be no key and no saved row worth restoring.
			if (baseId == null || id == null)
			{
				return;
			}
			var idOfSavedViewModelToRemove = id.Id;

			if (!_removedHierarchicalQueryViewModels.ContainsKey(idOfSavedViewModelToRemove))
			{
				_removedHierarchicalQueryViewModels[idOfSavedViewModelToRemove] = viewModelToRemove;
			}
		}

		/// <summary>
		/// Builds the key-to-label map shown for command groups. The provider's keys plus the
		/// manipulative group are each kept only if the key is not a prohibited constructive group
		/// and a localization exists for it. The empty-check keeps the map from being refilled.
		/// </summary>
		private void InitHierarchicalQueryAvailableCommandGroups()
		{
			if (_knownContextMenuGroupsWithLocalization.Any())
			{
				return;
			}

			var contextMenuGroupKeys = ContextMenuConfigurationProvider.GetContextMenuGroups(true).ToList();
			// Must run before the loop so the manipulative group goes through the same
			// localization step as the others.
			EnsureManipulativeCommandGroupIsIncluded(contextMenuGroupKeys);

			foreach (var contextMenuGroupKey in contextMenuGroupKeys)
			{
				string localizedContextMenuGroupName;
				// The prohibited check comes first, so prohibited keys are never looked up for
				// localization.
				if (!IsProhibitedContextMenuGroup(contextMenuGroupKey) && TryLocalizeContextMenuGroup(contextMenuGroupKey, out localizedContextMenuGroupName))
				{
					_knownContextMenuGroupsWithLocalization.Add(contextMenuGroupKey, localizedContextMenuGroupName);
				}
			}
		}

		public DocumentTemplateForStereotypeViewModel SelectedDocumentTemplate
		{
			get
			{
				return _selectedDocumentTemplate;
			}
			set
			{
				if (_selectedDocumentTemplate == value)
				{
					return;
				}
				_selectedDocumentTemplate = value;
				FirePropertyChanged("SelectedDocumentTemplate", false);
			}
		}

		public ObservableCompositeList DocumentTemplatesList
		{
			get { return _documentTemplatesList; }
		}

		public TreeViewSortCriteria DocumentTemplatesSortCriteria
		{
			get
			{
				return _documentTemplatesSortCriteria;
			}
			set
			{
				if (_documentTemplatesSortCriteria == value)
				{
					return;
				}
				_documentTemplatesSortCriteria = value;
				FirePropertyChanged("DocumentTemplatesSortCriteria");
			}
		}

		private void InitDocumentTemplatesList()
		{
			var tmpList = new ObservableCompositeList();
			tmpList.AddList(AvailableDocumentTemplates);
			_documentTemplatesList = tmpList;
		}

		/// <summary>
		/// Document-template version of the restore path: takes the remembered row, refreshes its
		/// template name, puts it back through AddChild and selects it.
		/// </summary>
		internal bool TryRestoreRemovedDocumentTemplateViewModel(string documentTemplateId, string documentTemplateCurrentName)
		{
			if (!TryGetRemovedDocumentTemplateViewModel(documentTemplateId, out var viewModel))
			{
				return false;
			}

			viewModel.DocumentTemplateName = documentTemplateCurrentName;
			AddChild(viewModel, "AvailableDocumentTemplates");
			SelectedDocumentTemplate = viewModel;
			return true;
		}

		/// <summary>
		/// Same take-and-remove lookup as for hierarchical queries, keyed by the template's Id
		/// string.
		/// </summary>
		internal bool TryGetRemovedDocumentTemplateViewModel(string documentTemplateId,
			out DocumentTemplateForStereotypeViewModel viewModel)
		{
			viewModel = null;

			if (string.IsNullOrEmpty(documentTemplateId))
			{
				return false;
			}

			if (!_removedDocumentTemplateViewModels.TryGetValue(documentTemplateId, out viewModel))
			{
				return false;
			}

			_removedDocumentTemplateViewModels.Remove(documentTemplateId);
			return viewModel != null;
		}

		/// <summary>
		/// Adds a dropped or picked view model as an available document template. It rejects
		/// anything that is not a DocumentTemplate entity or has no name, and prefers restoring a
		/// removed saved row over creating a new one.
		/// </summary>
		internal void AddDocumentTemplateToAvailableDocumentTemplatesCollection(ViewModel viewModelToAdd)
		{
			if (viewModelToAdd == null)
			{
				return;
			}

			if (viewModelToAdd.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate")
			{
				return;
			}

			var name = viewModelToAdd.TryGetName();
			if (name == null)
			{
				return;
			}

			if (TryRestoreRemovedDocumentTemplateViewModel(viewModelToAdd.EntityId.Id, name))
			{
				return;
			}

			AddNewItemToAvailableDocumentTemplatesCollection(viewModelToAdd.EntityId, name);
		}

		/// <summary>
		/// The new row is built with local initialization, tagged with the manipulative command
		/// group and selected.
		/// </summary>
		private void AddNewItemToAvailableDocumentTemplatesCollection(EntityId documentTemplateEntityId, string documentTemplateName)
		{
			var vm = CreateItemInAvailableDocumentTemplates(true);
			vm.DocumentTemplateName = documentTemplateName;
			vm.DocumentTemplateId = documentTemplateEntityId;
			vm.CommandContextMenuGroupName = ManipulativeCommandsGroup;
			SelectedDocumentTemplate = vm;
		}

		/// <summary>
		/// Same order as for queries: remove the row first (which may mark the model dirty), then
		/// remember it for a possible restore.
		/// </summary>
		internal void RemoveSelectedDocumentTemplateViewModel(DocumentTemplateForStereotypeViewModel viewModelToRemove)
		{
			InternallyRemoveDocumentTemplateViewModel(viewModelToRemove);
			AddRemovedDocumentTemplateToRemovedDocumentTemplateViewModelsCollection(viewModelToRemove);
		}

		/// <summary>
		/// Dirty only when a saved row really left the collection, matching the query version.
		/// </summary>
		private void InternallyRemoveDocumentTemplateViewModel(DocumentTemplateForStereotypeViewModel viewModelToRemove)
		{
			var wasAlreadyLoaded = viewModelToRemove.EntityId != null;

			int preCount = AvailableDocumentTemplates.Count;
			RemoveItemFromAvailableDocumentTemplates(viewModelToRemove);
			if (wasAlreadyLoaded && preCount > AvailableDocumentTemplates.Count)
			{
				IsDirty = true;
			}
		}

		/// <summary>
		/// Remembered only when the row has its own EntityId and a DocumentTemplateId; the first
		/// row per template id wins.
		/// </summary>
		private void AddRemovedDocumentTemplateToRemovedDocumentTemplateViewModelsCollection(DocumentTemplateForStereotypeViewModel viewModelToRemove)
		{
			var baseId = viewModelToRemove.EntityId;
			var id = viewModelToRemove.DocumentTemplateId;

			if (baseId == null || id == null)
			{
				return;
			}
			var idOfSavedViewModelToRemove = id.Id;

			if (!_removedDocumentTemplateViewModels.ContainsKey(idOfSavedViewModelToRemove))
			{
				_removedDocumentTemplateViewModels[idOfSavedViewModelToRemove] = viewModelToRemove;
			}
		}

		/// <summary>
		/// To keep the default commands always availabe ('Manipulative') we ensure the group is always in the collection.
		/// </summary>
		private static void EnsureManipulativeCommandGroupIsIncluded(IList<string> contextMenuGroupKeys)
		{
			// Contains check prevents a duplicate key, which the dictionary fill would reject.
			if (contextMenuGroupKeys.Contains(ManipulativeCommandsGroup))
			{
				return;
			}

			contextMenuGroupKeys.Add(ManipulativeCommandsGroup);
		}

		/// <summary>
		/// The context menus groups below are hard-coded by constructive commands. These should not be shown to the user.
		/// </summary>
		private static bool IsProhibitedContextMenuGroup(string contextMenuGroupKey)
		{
			// Plain ordinal string comparison, so keys differing only in case are not treated as
			// prohibited.
			if (contextMenuGroupKey == ConstructiveDynamicCommandsGroup
				|| contextMenuGroupKey == ProductlineExtensionDynamicCommandsGroup
				|| contextMenuGroupKey == ConstructiveTileContentCommandsGroup)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Tries two resource key forms in turn: first "ContextMenuGroup_Definition_" plus the key,
		/// then "ContextMenuGroup_" plus the key. For the key ManipulativeCommands that is
		/// "ContextMenuGroup_Definition_ManipulativeCommands" and then
		/// "ContextMenuGroup_ManipulativeCommands". A null result from both means the group is left
		/// out.
		/// </summary>
		private static bool TryLocalizeContextMenuGroup(string contextMenuGroupKey, out string localizedContextMenuGroupNameAsObject)
		{
			// Context menu group names are localized with a special prefix
			localizedContextMenuGroupNameAsObject = LocalizationService.Localize("ContextMenuGroup_Definition_" + contextMenuGroupKey, false);
			// A null result is taken to mean the resource was not found, so the second key form is
			// tried.
			if (localizedContextMenuGroupNameAsObject != null)
			{
				return true;
			}

			// However now context menu groups are also custom commands, so these resource commands key have a different prefix, if they are localized.
			localizedContextMenuGroupNameAsObject = LocalizationService.Localize("ContextMenuGroup_" + contextMenuGroupKey, false);
			// The out value is null again when this lookup also fails, and the caller then skips
			// the group.
			if (localizedContextMenuGroupNameAsObject != null)
			{
				return true;
			}

			return false;
		}

		private void ValidateCanAssignHierarchicalQueries()
		{
			string error = null;

			SetValidationError("CanAssignHierarchicalQueries", error);
		}

		private void ValidateHierarchicalQueryExecutionKindContext()
		{
			string error = null;

			SetValidationError("HierarchicalQueryExecutionKindContext", error);
		}

		private void ValidateHierarchicalQueriesSortCriteria()
		{
			string error = null;

			SetValidationError("HierarchicalQueriesSortCriteria", error);
		}

		private void ValidateSelectedHierarchicalQuery()
		{
			string error = null;

			SetValidationError("SelectedHierarchicalQuery", error);
		}
		
		/// <summary>
		/// A plain string, unlike the EntityId-based SuperStereoTypeId, so ordinary inequality
		/// decides whether Validate and the notification run.
		/// </summary>
		public string HierarchicalSuperStereotypeId
		{
			get
			{
				return _hierarchicalSuperStereotypeId;
			}
			set
			{
				if (_hierarchicalSuperStereotypeId != value)
				{
					var oldValue = _hierarchicalSuperStereotypeId;
					_hierarchicalSuperStereotypeId = value;
					Validate();
					FirePropertyChanged("HierarchicalSuperStereotypeId");
				}
			}
		}
		private void ValidateHierarchicalSuperStereotypeId()
		{
			string error = null;

			SetValidationError("HierarchicalSuperStereotypeId", error);
		}

		private void ValidateSelectedDocumentTemplate()
		{
			string error = null;

			SetValidationError("SelectedDocumentTemplate", error);
		}

		private void ValidateDocumentTemplatesSortCriteria()
		{
			string error = null;

			SetValidationError("DocumentTemplatesSortCriteria", error);
		}
	}
}
