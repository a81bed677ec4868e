/*
 * Backs a dialog that edits a pattern view group: a name, an optional element, and a list of
 * project-group checkboxes with a "show for all" toggle kept in step in both directions.
 * CopyFromViewData loads the data and decides from EntityId, or else OwnerEntityId, whether the
 * context is a project. Only in a project context does it subscribe to each project group's
 * PropertyChanged. Turning the toggle on or off pushes that value to every group, and a change to
 * one group recomputes the toggle as "all checked". IsProjectGroupSelectionValid needs at least
 * one checked group in a project context and, like IsContextProject, is kept out of dirty
 * tracking.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels
{
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupDialogData))]
	public class PatternViewGroupDialogModel : ValidatingViewModel
	{
		private string _name;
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

		private ElementStateViewModel _element;
		public ElementStateViewModel Element
		{
			get { return _element; }
			set
			{
				// A null element is accepted; only a non-null one gets this dialog as its parent.
				if (_element != value)
				{
					_element = value;
					if (_element != null)
					{
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}
		private bool _showForAllProjectGroups;
		public bool ShowForAllProjectGroups
		{
			get { return _showForAllProjectGroups; }
			set
			{
				if (_showForAllProjectGroups != value)
				{
					var oldValue = _showForAllProjectGroups;
					_showForAllProjectGroups = value;
					// The groups are rechecked before Validate and the notification, so the
					// checkbox states already match the toggle when listeners see the change.
					UpdateProjectGroupStates();
					Validate();
					FirePropertyChanged("ShowForAllProjectGroups");
				}
			}
		}
		private bool _isPrivate;
		public bool IsPrivate
		{
			get { return _isPrivate; }
			set
			{
				if (_isPrivate != value)
				{
					_isPrivate = value;
					FirePropertyChanged("IsPrivate");
				}
			}
		}
		private bool _isProjectGroupSelectionValid;
		public bool IsProjectGroupSelectionValid
		{
			get { return _isProjectGroupSelectionValid; }
			set
			{
				if (_isProjectGroupSelectionValid != value)
				{
					var oldValue = _isProjectGroupSelectionValid;
					_isProjectGroupSelectionValid = value;
					FirePropertyChanged("IsProjectGroupSelectionValid");
				}
			}
		}

		/// <summary>
		/// True only while UpdateProjectGroupStates writes IsChecked, so
		/// ProjectGroup_PropertyChanged ignores those echoed events. Without it, turning the toggle
		/// on with three unchecked groups would fire on the first group, see two groups still
		/// unchecked, and reset the toggle field to false partway through the loop.
		/// </summary>
		private bool _isUpdatingProjectGroups;

		private void UpdateProjectGroupStates()
		{
			_isUpdatingProjectGroups = true;
			foreach (var projectGroup in ProjectGroups)
			{
				projectGroup.IsChecked = _showForAllProjectGroups;
			}
			_isUpdatingProjectGroups = false;

			// Selection validity is checked once, after every group has its new state.
			ValidateProjectGroupSelection();
		}

		private void ValidateProjectGroupSelection()
		{
			// Outside a project context this is always valid. Inside one it needs any checked
			// group, so with zero groups Any is false and the value is false.
			IsProjectGroupSelectionValid = !IsContextProject || ProjectGroups.Any(cur => cur.IsChecked);
		}

		/// <summary>
		/// Runs only for groups subscribed in CopyFromViewData, and reacts only to user-driven
		/// IsChecked changes.
		/// </summary>
		private void ProjectGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsChecked" && !_isUpdatingProjectGroups)
			{
				// Writes the backing field and not the setter, because the setter would call
				// UpdateProjectGroupStates and overwrite single choices. For example, unchecking
				// one of three groups makes All false, and going through the setter would then
				// uncheck the other two.
				_showForAllProjectGroups = ProjectGroups.All(cur => cur.IsChecked);
				FirePropertyChanged("ShowForAllProjectGroups");

				ValidateProjectGroupSelection();
			}
		}

		public ReadOnlyObservableCollection<PatternViewGroupDialogProjectGroupViewModel> ProjectGroups { get; private set; }
		
		/// <summary>
		/// The backing list. ProjectGroups is a read-only wrapper over it, so items are added and
		/// removed through CreateItemInProjectGroups and RemoveItemFromProjectGroups.
		/// </summary>
		private readonly ViewModelCollection<PatternViewGroupDialogProjectGroupViewModel> _projectGroups = new ViewModelCollection<PatternViewGroupDialogProjectGroupViewModel>();
		public PatternViewGroupDialogModel()
		{
			ProjectGroups = new ReadOnlyObservableCollection<PatternViewGroupDialogProjectGroupViewModel>(_projectGroups);
		}

		protected override void Validate()
		{
			ValidateName();
			ValidateElement();
			ValidateIsReadOnly();
			ValidateProjectGroups();
			ValidateShowForAllProjectGroups();
			ValidateIsPrivate();
			ValidateIsProjectGroupSelectionValid();
			ValidateIsContextProject();
		}

		private void ValidateName()
		{
			string errorText = null;
			// A null or empty name gives the localized error. A name of only spaces passes.
			if (String.IsNullOrEmpty(_name))
			{
				errorText = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}

			SetValidationError("Name", errorText);
		}

		private void ValidateElement()
		{
			string errorText = null;

			SetValidationError("Element", errorText);
		}

		protected override List<ViewModel> GetChildren()
		{
			// Children are the base list, then the element, then each project group in order.
			var children = base.GetChildren();

			children.Add(_element);
			children.AddRange(_projectGroups.Cast<ViewModel>());

			return children;
		}

		/// <summary>
		/// Routes a child by property name. The Element branch writes the field directly, so the
		/// setter's Validate and notification do not run. Every branch then sets this model as the
		/// parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, String propertyName)
		{
			if (propertyName == "Element")
				_element = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementStateViewModel)childViewModel;
			else if (propertyName == "ProjectGroups")
				_projectGroups.Add((PatternViewGroupDialogProjectGroupViewModel)childViewModel);
			else
				base.AddChild(childViewModel, propertyName);
			
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (PatternViewGroupDialogData)viewData;
			Name = data.Name;
			// A null element in the data gives a null Element, which runs the setter and its
			// validation.
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;
			_projectGroups.CopyFromViewDataCollection(this, data.ProjectGroups);
			// Rebuilt on every load. The two local names are merged with the base list, and the
			// property getter returns null until this has run.
			_additionalIgnoredProperties = InitAdditionalIgnoredProperties();
			// Must come before the branch below, which reads IsContextProject.
			SetIsContextProject();

			// Outside a project context there are no subscriptions and the toggle field is not
			// touched.
			if (!IsContextProject)
			{
				ValidateProjectGroupSelection();
				return;
			}
			foreach (var projectgroup in ProjectGroups)
			{
				projectgroup.PropertyChanged += ProjectGroup_PropertyChanged;
			}
			// Reads the view data items, not the view models. With an empty ProjectGroups
			// collection, All returns true, so the toggle is set. The field is written directly so
			// that the groups are not pushed to a new state during load.
			if (data.ProjectGroups.Items.All(pg => pg.IsChecked))
			{
				_showForAllProjectGroups = true;
			}

			ValidateProjectGroupSelection();
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (PatternViewGroupDialogData)viewData;
			data.Name = Name;
			data.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
			data.ProjectGroups = _projectGroups.GetViewDataCollection<Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupDialogProjectGroupViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if ((EntityId != null))
			{
				yield return EntityId;
			}
		}
		private bool _isReadOnly;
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

		private void ValidateIsReadOnly()
		{
			string errorText = null;

			SetValidationError("IsReadOnly", errorText);
		}

		/// <summary>
		/// When localInitialization is true, the item is built here and initialised with this
		/// model's EntityId and this model as parent. Otherwise the view model service creates it.
		/// Either way it is added to _projectGroups with this model as owner.
		/// </summary>
		public PatternViewGroupDialogProjectGroupViewModel CreateItemInProjectGroups(bool localInitialization)
		{
			PatternViewGroupDialogProjectGroupViewModel createdViewModel;
			if (localInitialization)
			{
				createdViewModel = new PatternViewGroupDialogProjectGroupViewModel();
				createdViewModel.InitNew(EntityId, this);
			}
			else
			{
				createdViewModel = ViewModelService.InitViewModel<PatternViewGroupDialogProjectGroupViewModel>(this);
			}

			_projectGroups.Add(this, createdViewModel);

			return createdViewModel;
		}

		public void RemoveItemFromProjectGroups(PatternViewGroupDialogProjectGroupViewModel item)
		{
			_projectGroups.Remove(item);
		}

		private void ValidateProjectGroups()
		{
			string errorText = null;

			SetValidationError("ProjectGroups", errorText);
		}

		private void ValidateShowForAllProjectGroups()
		{
			string errorText = null;

			SetValidationError("ShowForAllProjectGroups", errorText);
		}

		private void ValidateIsPrivate()
		{
			string errorText = null;

			SetValidationError("IsPrivate", errorText);
		}

		private void ValidateIsProjectGroupSelectionValid()
		{
			string errorText = null;

			SetValidationError("IsProjectGroupSelectionValid", errorText);
		}

		private bool _isContextProject;
		public bool IsContextProject
		{
			get
			{
				return _isContextProject;
			}
			set
			{
				if (_isContextProject == value)
					return;

				_isContextProject = value;
				FirePropertyChanged("IsContextProject");
			}
		}

		private void SetIsContextProject()
		{
			// Falls back to OwnerEntityId when EntityId is null. If both are null, the context is
			// not a project.
			var entityId = EntityId ?? OwnerEntityId;
			IsContextProject = entityId != null ? entityId.ContextKind == ContextKind.Project : false;
		}

		/// <summary>
		/// Returns the array built in CopyFromViewData, or null before the first load.
		/// </summary>
		protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
		{
			get
			{
				return _additionalIgnoredProperties;
			}
		}
		private string[] InitAdditionalIgnoredProperties()
		{
			return new[] {
				"IsProjectGroupSelectionValid",
				"IsContextProject",
			}.Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag).ToArray();
		}
		private string[] _additionalIgnoredProperties;

		private void ValidateIsContextProject()
		{
			string errorText = null;
			SetValidationError("IsContextProject", errorText);
		}
	}
}
