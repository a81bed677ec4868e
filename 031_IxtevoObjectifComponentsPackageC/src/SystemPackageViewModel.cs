/*
 * View model for one package node in a tree. CopyFromViewData fills its scalar properties and its
 * child collections from a SystemPackageViewData, and CopyToViewData writes only the editable
 * subset back. Child packages, package diagrams, diagram references, source files, binary files
 * and additional children are each kept in a private collection behind a read-only wrapper, and
 * all of them are chained into one SubElements composite list for display. A handler on the
 * instance's own PropertyChanged event derives SubElementsSortCriteria from PackageSortKind.
 * Expanding or collapsing a node walks up the package chain to choose which element a settings
 * view records as expanded, and AbsolutePath is built by the same walk up the parent packages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	/// The attributes link this view model to SystemPackageViewData and declare which extended
	/// command kinds it supports (Dynamic and Generic).
	/// </summary>
	[ViewModel(typeof(SystemPackageViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic
		 | SupportedExtendedViewModelCommandKind.Generic)]
	public class SystemPackageViewModel : ValidatingViewModel
	{
		private string _technicalName;
		/// <summary>
		/// Each private child collection is changed only through AddChild or
		/// CopyFromViewDataCollection; outside code sees it through the matching read-only wrapper
		/// created in the constructor.
		/// </summary>
		private readonly ViewModelCollection<SystemPackageViewModel> _packages = new ViewModelCollection<SystemPackageViewModel>();
		/// <summary>
		/// Separators is the criteria the PropertyChanged handler chooses for every PackageSortKind
		/// other than Position, so the initial value matches that mapping.
		/// </summary>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Separators;
		private bool _isExpanded;
		private readonly ViewModelCollection<PackageDiagramViewModel> _packageDiagrams = new ViewModelCollection<PackageDiagramViewModel>();
		private readonly ViewModelCollection<SourceFileViewModel> _sourceFiles = new ViewModelCollection<SourceFileViewModel>();
		private readonly ViewModelCollection<BinaryFileViewModel> _binaryFiles = new ViewModelCollection<BinaryFileViewModel>();
		private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
		private readonly ViewModelCollection<PackageDiagramReferenceViewModel> _childPackageDiagramReferences = new ViewModelCollection<PackageDiagramReferenceViewModel>();

		/// <summary>
		/// The read-only wrappers must exist before InitSubElements runs, because that method adds
		/// the wrappers, not the private collections, to the composite list.
		/// </summary>
		public SystemPackageViewModel()
		{
			Packages = new ReadOnlyObservableCollection<SystemPackageViewModel>(_packages);
			PackageDiagrams = new ReadOnlyObservableCollection<PackageDiagramViewModel>(_packageDiagrams);
			SourceFiles = new ReadOnlyObservableCollection<SourceFileViewModel>(_sourceFiles);
			BinaryFiles = new ReadOnlyObservableCollection<BinaryFileViewModel>(_binaryFiles);
			ChildPackageDiagramReferences = new ReadOnlyObservableCollection<PackageDiagramReferenceViewModel>(_childPackageDiagramReferences);
			AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
			InitSubElements();
			InitializeSortLogic();
			ObserveChildren(_additionalChildren);
		}

		/// <summary>
		/// The lists are chained in the order added: packages, diagrams, diagram references, source
		/// files, binary files, then additional children.
		/// </summary>
		private void InitSubElements()
		{
			var subElements = new ObservableCompositeList();
			subElements.AddList(Packages);
			subElements.AddList(PackageDiagrams);
			subElements.AddList(ChildPackageDiagramReferences);
			subElements.AddList(SourceFiles);
			subElements.AddList(BinaryFiles);
			subElements.AddList(AdditionalChildren);
			_subElements = subElements;
		}

		/// <summary>
		/// The handler runs on every change notification this instance raises, so it reacts only to
		/// real changes, because the setters notify only when a value differs.
		/// </summary>
		private void InitializeSortLogic()
		{
			PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "PackageSortKind")
				{
					// For example, PackageSortKind.Position gives PositionAndName, and any other
					// kind gives Separators.
					SubElementsSortCriteria = PackageSortKind == PackageSortKind.Position
						? TreeViewSortCriteria.PositionAndName
						: TreeViewSortCriteria.Separators;
				}

				if (e.PropertyName == "ElementPositionId")
				{
					// A new ElementPositionId re-raises Position so that bindings re-read the
					// position too, even though the Position value is unchanged.
					FirePropertyChanged("Position");
				}
			};
		}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get => _subElementsSortCriteria;
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

		public bool IsExpanded
		{
			get => _isExpanded;
			set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					// The settings are updated before listeners hear of the change, so a handler
					// of IsExpanded already sees the recorded expanded element.
					SetExpandedElementInSettings();
					FirePropertyChanged("IsExpanded");
				}
			}
		}

		/// <summary>
		/// Chooses the single element that the settings view records as expanded. An expanded node
		/// records its own Uuid unless some package in its WithParents chain has more than 50
		/// sub-elements; in that case, and on collapse, the decision passes to the parent, which
		/// applies the same rule with its own IsExpanded. Reaching a node whose parent is not a
		/// package clears the setting with null.
		/// </summary>
		private void SetExpandedElementInSettings()
		{
			// Try/catch block is necessary because this method could be called by tests outside the service environment
			try
			{
				var settingsView = TopMostViewModel as CoreComponent.CoreViewServices.ViewServiceDefinition.IExpandSettingsView;
				if (settingsView == null)
				{
					return;
				}

				if (IsExpanded)
				{
					// The threshold of 50 is checked against SubElements.Count, the combined size
					// of all six child lists.
					if (this.WithParents<ViewModel>(vm => vm.ParentViewModel).OfType<SystemPackageViewModel>()
						.Any(vm => vm.SubElements.Count > 50))
					{
						var parent = ParentViewModel as SystemPackageViewModel;
						if (parent != null)
						{
							parent.SetExpandedElementInSettings();
						}
						else
						{
							settingsView.SetExpandedElement(null);
						}
					}
					else
					{
						// The Uuid is stored as its string form, so the settings view identifies
						// the node by its Guid and not by its name.
						settingsView.SetExpandedElement(Uuid.ToString());
					}
				}
				else
				{
					var parent = ParentViewModel as SystemPackageViewModel;
					if (parent != null)
					{
						parent.SetExpandedElementInSettings();
					}
					else
					{
						settingsView.SetExpandedElement(null);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Validate runs before the notification, so listeners of TechnicalName see errors that are
		/// already refreshed.
		/// </summary>
		public string TechnicalName
		{
			get => _technicalName;
			set
			{
				if (_technicalName != value)
				{
					_technicalName = value;
					Validate();
					FirePropertyChanged("TechnicalName");
				}
			}
		}

		public ReadOnlyObservableCollection<SystemPackageViewModel> Packages { get; private set; }

		/// <summary>
		/// Reruns the check for every listed property each time. Setters that call this therefore
		/// refresh the errors of all properties, not just their own.
		/// </summary>
		protected override void Validate()
		{
			ValidateSubElementsSortCriteria();
			ValidateIsExpanded();
			ValidateTechnicalName();
			ValidatePackages();
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidatePackageDiagrams();
			ValidateSourceFiles();
			ValidateAssignedLanguage();
			ValidatePath();
			ValidateIsRelativePath();
			ValidateBinaryFiles();
			ValidateAdditionalChildren();
			ValidateChildPackageDiagramReferences();
			ValidateStereoTypeHierarchy();
			ValidatePosition();
			ValidateElementPositionId();
			ValidateCurrentElementStateView();
			ValidateUuid();
			ValidatePackageSortKind();
		}

		private void ValidateTechnicalName()
		{
			string validationError = null;
			SetValidationError("TechnicalName", validationError);
		}

		/// <summary>
		/// Extends the base children with every owned child. The order here differs from the
		/// SubElements order: diagram references come after binary files, and the current-state
		/// view is inserted before the additional children.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var childViewModelList = base.GetChildren();
			childViewModelList.AddRange(_packages.Cast<ViewModel>());
			childViewModelList.AddRange(_packageDiagrams.Cast<ViewModel>());
			childViewModelList.AddRange(_sourceFiles.Cast<ViewModel>());
			childViewModelList.AddRange(_binaryFiles.Cast<ViewModel>());
			childViewModelList.AddRange(_childPackageDiagramReferences.Cast<ViewModel>());
			childViewModelList.Add(_currentElementStateView);
			childViewModelList.AddRange(_additionalChildren.Cast<ViewModel>());
			return childViewModelList;
		}

		/// <summary>
		/// Starts from an empty list instead of the base children, and collects each collection
		/// through GetAllItemsRegardlessOfAccessKind instead of its normal enumeration.
		/// </summary>
		protected override List<ViewModel> GetObservedChildren()
		{
			var childViewModelList = new List<ViewModel>();
			childViewModelList.AddRange(_packages.GetAllItemsRegardlessOfAccessKind());
			childViewModelList.AddRange(_packageDiagrams.GetAllItemsRegardlessOfAccessKind());
			childViewModelList.AddRange(_sourceFiles.GetAllItemsRegardlessOfAccessKind());
			childViewModelList.AddRange(_binaryFiles.GetAllItemsRegardlessOfAccessKind());
			childViewModelList.AddRange(_childPackageDiagramReferences.GetAllItemsRegardlessOfAccessKind());
			childViewModelList.Add(_currentElementStateView);
			childViewModelList.AddRange(_additionalChildren.GetAllItemsRegardlessOfAccessKind());
			return childViewModelList;
		}

		/// <summary>
		/// The property name selects the target collection, and the cast throws
		/// InvalidCastException if the child's type does not match. Whichever branch runs, the
		/// child is then given this instance as its parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Packages":
					_packages.Add((SystemPackageViewModel) childViewModel);
					break;

				case "PackageDiagrams":
					_packageDiagrams.Add((PackageDiagramViewModel) childViewModel);
					break;

				case "SourceFiles":
					_sourceFiles.Add((SourceFileViewModel) childViewModel);
					break;

				case "BinaryFiles":
					_binaryFiles.Add((BinaryFileViewModel) childViewModel);
					break;

				case "ChildPackageDiagramReferences":
					_childPackageDiagramReferences.Add((PackageDiagramReferenceViewModel) childViewModel);
					break;

				case "CurrentElementStateView":
					// This assigns the field directly, bypassing the property setter, so no
					// Validate call and no CurrentElementStateView notification happen here.
					_currentElementStateView = (CurrentElementStateViewModel) childViewModel;
					break;

				case "AdditionalChildren":
                    _additionalChildren.Add(childViewModel);
					break;

				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Scalars are assigned through their setters, so change notifications fire. Assigning
		/// PackageSortKind therefore also updates SubElementsSortCriteria through the handler, and
		/// each Validate-calling setter reruns all validators.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (SystemPackageViewData) viewData;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			AssignedLanguage = data.AssignedLanguage;
			TechnicalName = data.TechnicalName;
			Path = data.Path;
			IsRelativePath = data.IsRelativePath;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			Position = data.Position;
			ElementPositionId = data.ElementPositionId;
			Uuid = data.Uuid;
			PackageSortKind = data.PackageSortKind;
			_packages.CopyFromViewDataCollection(this, data.Packages);
			_packageDiagrams.CopyFromViewDataCollection(this, data.PackageDiagrams);
			_sourceFiles.CopyFromViewDataCollection(this, data.SourceFiles);
			_binaryFiles.CopyFromViewDataCollection(this, data.BinaryFiles);
			_childPackageDiagramReferences.CopyFromViewDataCollection(this, data.ChildPackageDiagramReferences);
			// GetOrCreate is given this instance as the parent together with the view data; a null
			// in the view data clears the current-state view.
			CurrentElementStateView = data.CurrentElementStateView != null
				 ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView)
				 : null;
			_additionalChildren.CopyFromViewDataCollection(this, data.AdditionalChildren);
		}

		/// <summary>
		/// Only these six editable properties are written back; Name, the stereotype fields, Uuid,
		/// PackageSortKind and the child collections stay unchanged in the view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (SystemPackageViewData) viewData;
			data.TechnicalName = TechnicalName;
			data.Path = this.Path;
			data.IsRelativePath = this.IsRelativePath;
			data.Position = this.Position;
			data.ElementPositionId = this.ElementPositionId;
			data.AssignedLanguage = this.AssignedLanguage;
		}

		/// <summary>
		/// Yields from zero to three ids, in this order, skipping any that are null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
					yield return EntityId;
			if(StereoTypeId != null)
				yield return StereoTypeId;
			if(ElementPositionId != null)
				yield return ElementPositionId;
		}

		private string _name;

		public string Name
		{
			get => _name;
			internal set
			{
				if(_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		private string _stereoTypeName;

		public string StereoTypeName
		{
			get => _stereoTypeName;
			internal set
			{
				if(_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		private EntityId _stereoTypeId;

		/// <summary>
		/// The new value is always stored, but a notification is raised only when the id changes
		/// from null or differs when versions are ignored. An id that differs only in version is
		/// stored without a notification.
		/// </summary>
		public EntityId StereoTypeId
		{
			get => _stereoTypeId;
			internal set
			{
				var old = _stereoTypeId;
				_stereoTypeId = value;
				if((old == null && _stereoTypeId != null) || (old != null && !old.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private ObservableCompositeList _subElements;

		/// <summary>
		/// SubElements is assigned once, in the constructor, and is the list whose count drives the
		/// expand threshold.
		/// </summary>
		public ObservableCompositeList SubElements => _subElements;

		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}

		private void ValidateStereoTypeName()
		{
			string validationError = null;
			SetValidationError("StereoTypeName", validationError);
		}

		private void ValidateStereoTypeId()
		{
			string validationError = null;
			SetValidationError("StereoTypeId", validationError);
		}

		private void ValidateId()
		{
			string validationError = null;
			SetValidationError("Id", validationError);
		}

		public ReadOnlyObservableCollection<PackageDiagramViewModel> PackageDiagrams { get; private set; }

		public ReadOnlyObservableCollection<SourceFileViewModel> SourceFiles { get; private set; }

		private string _assignedLanguage;

		public string AssignedLanguage
		{
			get => _assignedLanguage;
			set
			{
				if (_assignedLanguage != value)
				{
					_assignedLanguage = value;
					Validate();
					FirePropertyChanged("AssignedLanguage");
				}
			}
		}

		private void ValidateAssignedLanguage()
		{
			string validationError = null;
			SetValidationError("AssignedLanguage", validationError);
		}

		private string _path;

		public string Path
		{
			get => _path;
			set
			{
				if (_path != value)
				{
					_path = value;
					Validate();
					FirePropertyChanged("Path");
				}
			}
		}

		private bool _isRelativePath;

		public bool IsRelativePath
		{
            get => _isRelativePath;
			set
			{
				if (_isRelativePath != value)
				{
					_isRelativePath = value;
					Validate();
					FirePropertyChanged("IsRelativePath");
				}
			}
		}

		private void ValidatePath()
		{
			string validationError = null;
			SetValidationError("Path", validationError);
		}

		private void ValidateIsRelativePath()
		{
			string validationError = null;
			SetValidationError("IsRelativePath", validationError);
		}

		/// <summary>
		/// With IsRelativePath set, Path is ignored and the parent's absolute path is combined with
		/// Name; for example, a parent at C:\Root and the name Sub give C:\Root\Sub. A relative
		/// node whose parent is not a package yields null.
		/// </summary>
		public string AbsolutePath
		{
			get
			{
				if(IsRelativePath)
				{
					// The recursion goes up the chain until it reaches a node that is not
					// relative, whose Path is the root of the result.
					return (ParentViewModel is SystemPackageViewModel)
							? System.IO.Path.Combine(((SystemPackageViewModel) ParentViewModel).AbsolutePath, Name)
							: null;
				}
				return Path;
			}
		}

		public ReadOnlyObservableCollection<BinaryFileViewModel> BinaryFiles { get; private set; }

		public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

		private void ValidateSubElementsSortCriteria()
		{
			string validationError = null;
			SetValidationError("SubElementsSortCriteria", validationError);
		}

		private void ValidateIsExpanded()
		{
			string validationError = null;
			SetValidationError("IsExpanded", validationError);
		}

		public ReadOnlyObservableCollection<PackageDiagramReferenceViewModel> ChildPackageDiagramReferences { get; private set; }

		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy
		{
			get => _stereoTypeHierarchy;
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string validationError = null;
			SetValidationError("StereoTypeHierarchy", validationError);
		}

		private long _position;

		public long Position
		{
			get => _position;
			set
			{
				if (_position != value)
				{
					_position = value;
					Validate();
					FirePropertyChanged("Position");
				}
			}
		}

		private EntityId _elementPositionId;

		/// <summary>
		/// Validate runs even when the id is equivalent, and a notification here also makes the
		/// handler re-raise Position.
		/// </summary>
		public EntityId ElementPositionId
		{
            get => _elementPositionId;
			set
			{
				// Like StereoTypeId, the value is always stored, but a change in version alone
				// raises no notification.
				var old = _elementPositionId;
				_elementPositionId = value;
				Validate();
				if ((old == null && _elementPositionId != null) || (old != null && !old.EqualsIgnoreVersion(_elementPositionId)))
				{
					FirePropertyChanged("ElementPositionId");
				}
			}
		}

		private void ValidatePosition()
		{
			string validationError = null;
			SetValidationError("Position", validationError);
		}

		private void ValidateElementPositionId()
		{
			string validationError = null;
			SetValidationError("ElementPositionId", validationError);
		}

		private void ValidatePackages()
		{
            string validationError = null;
            SetValidationError("Packages", validationError);
		}

		private void ValidatePackageDiagrams()
		{
			string validationError = null;
			SetValidationError("PackageDiagrams", validationError);
		}

		private void ValidateSourceFiles()
		{
			string validationError = null;
			SetValidationError("SourceFiles", validationError);
		}

		private void ValidateBinaryFiles()
		{
			string validationError = null;
			SetValidationError("BinaryFiles", validationError);
		}

		private void ValidateChildPackageDiagramReferences()
		{
			string validationError = null;
			SetValidationError("ChildPackageDiagramReferences", validationError);
		}

		private void ValidateAdditionalChildren()
		{
            string validationError = null;
			SetValidationError("AdditionalChildren", validationError);
		}

		private CurrentElementStateViewModel _currentElementStateView;

		/// <summary>
		/// The setter is private and is used from CopyFromViewData; it makes the new view a child
		/// of this package before validating and notifying.
		/// </summary>
		public CurrentElementStateViewModel CurrentElementStateView
		{
            get => _currentElementStateView;
			private set
			{
				if (value != _currentElementStateView)
				{
					_currentElementStateView = value;
					if (value != null)
					{
						value.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}

		private void ValidateCurrentElementStateView()
		{
			string validationError = null;
			SetValidationError("CurrentElementStateView", validationError);
		}


		private Guid _uuid;

		/// <summary>
		/// Besides change notification, the Uuid is the key written to the expand settings.
		/// </summary>
		public Guid Uuid
		{
            get => _uuid;
			internal set
			{
				if(_uuid != value)
				{
					_uuid = value;
					FirePropertyChanged("Uuid");
				}
			}
		}

		private void ValidateUuid()
		{
			string validationError = null;
			SetValidationError("Uuid", validationError);
		}

		private PackageSortKind _packageSortKind;

		/// <summary>
		/// Only the PropertyChanged handler acts on a change here, turning it into a new
		/// SubElementsSortCriteria.
		/// </summary>
		public PackageSortKind PackageSortKind
		{
			get => _packageSortKind;
			internal set
			{
				if (_packageSortKind != value)
				{
					_packageSortKind = value;
					FirePropertyChanged("PackageSortKind");
				}
			}
		}
		
		private void ValidatePackageSortKind()
		{
			string validationError = null;
			SetValidationError("PackageSortKind", validationError);
		}
	}
	
}
