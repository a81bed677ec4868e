/*
 * Drives a dialog that picks one element from a tree of packages and decides whether that choice
 * is acceptable. Packages are loaded from view data and exposed read-only and through a composite
 * list. The selection lives in the children's IsSelected flags and is read back through
 * GetSelectedChildren. SelectionIsValid checks the selected element in turn against registered
 * view model types, accepted and rejected stereotype hierarchies, and a required access kind.
 * Callers set these filters and call ForceValidityCheck so bindings read the result again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(SelectOrganizationElementDialogData))]
	public class SelectOrganizationElementDialogModel : ViewModel, IBrowserWithSelectionValidation
	{
		private ObservableCompositeList _subElements;

		public ViewModel SelectedElement
		{
			get
			{
				// The first selected child found is the selection; with none selected it is null.
				return GetSelectedChildren(true).FirstOrDefault();
			}
			set
			{
				// Clears all currently selected children first, so afterwards only value is
				// selected among them; null just clears the selection. The notice fires even when
				// nothing changed.
				foreach(ViewModel child in GetSelectedChildren(true))
				{
					child.IsSelected = false;
				}

				if(value != null)
				{
					value.IsSelected = true;
				}

				FirePropertyChanged("SelectedElement");
			}
		}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}
			set
			{
				if(_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();

			_subElements.AddList(Packages);
		}

		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}

		private ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
		private HashSet<Type> _validViewModelTypes = new HashSet<Type>();
		private IList<string> _acceptedStereoTypeHierarchies = new List<string>();
		private EntityId _preloadedEntityId;
		private AccessKind _requiredAccessKind = AccessKind.None;
		private bool _requiredAccessKindCheckEqual = false;

		public SelectOrganizationElementDialogModel()
		{
			Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);

			// Type checking stays off until a type is registered through one of the
			// AddValidViewModelType methods.
			ValidateViewModelType = false;
			InitSubElements();
		}

		public bool SelectionIsValid
		{
			get
			{
				if (SelectedElement != null)
				{
                    // Only exact runtime types count; a subclass of a registered type is rejected.
                    if (ValidateViewModelType && !_validViewModelTypes.Contains(SelectedElement.GetType()))
                    {
                        return false;
                    }

					bool acceptedStereotypeHierarchieFound = false;
					string stereotypeHierarchie = null;

					// The hierarchy is read by reflection from a string property named
					// "StereoTypeHierarchy"; an element without that property, or with a
					// non-string value, has a null hierarchy.
					var propInfo = SelectedElement.GetType().GetProperty("StereoTypeHierarchy");

					if (propInfo != null)
					{
						stereotypeHierarchie = propInfo.GetValue(SelectedElement, null) as string;
					}

					// A null or empty accepted list accepts every hierarchy; otherwise a null
					// hierarchy fails. An entry matches the whole hierarchy or its trailing
					// "|"-separated segments: "A|B|C" matches "C" and "B|C", but not "B" or "A".
					if (AcceptedStereotypeHierarchies != null && AcceptedStereotypeHierarchies.Count > 0)
					{
						if (stereotypeHierarchie == null)
						{
							return false;
						}

						foreach (string acceptedStereotypeHierarchyToFind in AcceptedStereotypeHierarchies)
						{
							if (stereotypeHierarchie == acceptedStereotypeHierarchyToFind
								|| stereotypeHierarchie.EndsWith("|" + acceptedStereotypeHierarchyToFind))
							{
								acceptedStereotypeHierarchieFound = true;
								break;
							}
						} 
					}
					else
					{
						acceptedStereotypeHierarchieFound = true;
					}

					if (acceptedStereotypeHierarchieFound)
					{
						// Rejection uses the same matching rule but skips blank entries; as with
						// the accepted list, a non-empty list fails an element whose hierarchy is
						// null.
						if (_notAcceptedStereoTypeHierarchies != null && _notAcceptedStereoTypeHierarchies.Count > 0)
						{
							if (stereotypeHierarchie == null)
							{
								return false;
							}

							foreach (var notAcceptedStereotype in _notAcceptedStereoTypeHierarchies.Where(i => !string.IsNullOrWhiteSpace(i)))
							{
								if (stereotypeHierarchie == notAcceptedStereotype || stereotypeHierarchie.EndsWith("|" + notAcceptedStereotype))
								{
									acceptedStereotypeHierarchieFound = false;
									break;
								}
							}
						}
					}

					if (!acceptedStereotypeHierarchieFound)
					{
						return false;
					}

					// With AccessKind.None no access check is made; otherwise the element's
					// EntityId decides, with the check-equal flag passed along.
					return _requiredAccessKind == AccessKind.None || SelectedElement.EntityId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual);
				}

				return false;
			}
		}

		private bool ValidateViewModelType { get; set; }

		public void AddValidViewModelType(Type viewModelType)
		{
			if (viewModelType == null)
			{
				throw new ArgumentNullException("viewModelType");
			}

            // Only types that ViewModelFactory knows by full name are registered, and only then is
            // type checking switched on; an unknown type is ignored without error.
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelType.FullName, out _))
            {
				if (!_validViewModelTypes.Contains(viewModelType))
                {
                    _validViewModelTypes.Add(viewModelType);
                }

                ValidateViewModelType = true;
            }
		}

		public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
		{
			if (viewModelTypeFullName == null)
			{
				throw new ArgumentNullException("viewModelTypeFullName");
			}

            // Same rule, but the type is resolved from its name; a name that does not resolve adds
            // nothing and leaves checking as it was.
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out Type viewModelType))
            {
				if (!_validViewModelTypes.Contains(viewModelType))
                {
                    _validViewModelTypes.Add(viewModelType);
                }

                ValidateViewModelType = true;
            }
		}

		/// <summary>
		/// SelectionIsValid is computed on read and no setter here raises a change for it, so
		/// callers use this to make bindings read it again.
		/// </summary>
		public void ForceValidityCheck()
		{
			FirePropertyChanged("SelectionIsValid");
		}

		public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_packages.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Packages")
			{
				_packages.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			SelectOrganizationElementDialogData data = (SelectOrganizationElementDialogData)viewData;
			PreloadedEntityId = data.PreloadedEntityId;
			_packages.CopyFromViewDataCollection(this, data.Packages);
			// Loading new packages clears the selection, which raises SelectedElement.
			SelectedElement = null;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (PreloadedEntityId != null)
			{
				yield return PreloadedEntityId;
			}
		}

		public EntityId PreloadedEntityId
		{
			get
			{
				return _preloadedEntityId;
			}
			internal set
			{
				EntityId oldValue = _preloadedEntityId;
				_preloadedEntityId = value;
				// Notifies on null to a value, or when EqualsIgnoreVersion reports the ids
				// unequal; the new id is stored regardless.
				if (oldValue == null && _preloadedEntityId != null || oldValue != null && oldValue.EqualsIgnoreVersion(_preloadedEntityId) == false)
				{
					FirePropertyChanged("PreloadedEntityId");
				}
			}
		}

		public ViewModel DisplayedChildViewModel { get; set; }

		public IList<string> AcceptedStereotypeHierarchies
		{
			get { return _acceptedStereoTypeHierarchies; }
			// Notifies on every assignment, even of the same list; null turns off the
			// accepted-hierarchy filter.
			set
			{
				_acceptedStereoTypeHierarchies = value;
				FirePropertyChanged("AcceptedStereotypeHierarchies");
			}
		}

		public AccessKind RequiredAccessKind
		{
			get
			{
				return _requiredAccessKind;
			}
			set
			{
				if (_requiredAccessKind == value)
				{
					return;
				}

				_requiredAccessKind = value;
				FirePropertyChanged("RequiredAccessKind");
			}
		}

		public bool RequiredAccessKindCheckEqual
		{
			get
			{
				return _requiredAccessKindCheckEqual;
			}
			set
			{
				if (_requiredAccessKindCheckEqual == value)
				{
					return;
				}

				_requiredAccessKindCheckEqual = value;
				FirePropertyChanged("RequiredAccessKindCheckEqual");
			}
		}

		/// <summary>
		/// Each property raises its own notice only if its value changes; checkEqual defaults to
		/// false.
		/// </summary>
		public void SetRequiredAccessKind(AccessKind requiredAccessKind, bool checkEqual = false)
		{
			RequiredAccessKind = requiredAccessKind;
			RequiredAccessKindCheckEqual = checkEqual;
		}

		private bool _IsResetDisabled = false;
		public bool IsResetDisabled
		{
			set
			{
				if(_IsResetDisabled != value)
				{
					_IsResetDisabled = value;
					FirePropertyChanged("IsResetDisabled");
				}
			}
			get
			{
				return _IsResetDisabled;
			}
		}

		private bool _isOwnerSelect = false;
		public bool IsOwnerSelect
		{
			get
			{
				return _isOwnerSelect;
			}
			set
			{
				if (_isOwnerSelect == value)
				{
					return;
				}

				_isOwnerSelect = value;
				FirePropertyChanged("IsOwnerSelect");
			}
		}

		public IEnumerable<ViewModel> GetValidSelectedViewModels()
		{
			return Enumerable.Empty<ViewModel>();
		}

		public IList<string> NotAcceptedStereotypeHierarchies
		{
			get => _notAcceptedStereoTypeHierarchies;
			set
			{
				// Null, like an empty list, turns off rejection by hierarchy.
				_notAcceptedStereoTypeHierarchies = value;
				FirePropertyChanged(nameof(NotAcceptedStereotypeHierarchies));
			}
		}

		private IList<string> _notAcceptedStereoTypeHierarchies = new List<string>();
	}
}
