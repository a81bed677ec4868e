/*
 * Models one class in a class diagram: a name, an assigned language and two owned child
 * collections, attributes and class properties. The private ViewModelCollections are exposed only
 * through read-only observable wrappers. Callers therefore add and remove items through the
 * CreateItemIn and RemoveItemFrom methods, and the constructor registers both lists for
 * observation. Loading view data sets Name and AssignedLanguage and then rebuilds both
 * collections; writing back emits both collections and AssignedLanguage. Whether the class offers
 * properties or attributes is looked up from the options of its assigned language.
 */
#region Usings

using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;



#endregion


#region Erweitern: ClassDiagramClassViewModel

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	[ViewModel(typeof(ClassDiagramClassViewData))]
	public class ClassDiagramClassViewModel
		: ValidatingViewModel
	{
		#region Felder

		private string _name;
		private string _assignedLanguage;

		/// <summary>
		/// Mutable backing lists; Attributes and ClassProperties wrap them, so every change made
		/// here appears in the public read-only views.
		/// </summary>
		private readonly ViewModelCollection<ClassDiagramClassAttributeViewModel> _attributes = 
			new ViewModelCollection<ClassDiagramClassAttributeViewModel>();
		private readonly ViewModelCollection<ClassDiagramClassPropertyViewModel> _classProperties = 
			new ViewModelCollection<ClassDiagramClassPropertyViewModel>();

		#endregion

		#region Konstruktoren

		public ClassDiagramClassViewModel()
		{
			Attributes = new ReadOnlyObservableCollection<ClassDiagramClassAttributeViewModel>(_attributes);
			ClassProperties = new ReadOnlyObservableCollection<ClassDiagramClassPropertyViewModel>(_classProperties);

			// Registers both lists through ObserveChildren, so their items are observed as
			// children of this model.
			ObserveChildren(_attributes);
			ObserveChildren(_classProperties);
		}

		#endregion

		#region PMCode
		/// <summary>
		/// Evaluated on every read from the options of the language found for AssignedLanguage; the
		/// AssignedLanguage setter raises only its own change event, not one for this property.
		/// </summary>
		public bool HasProperties
		{
			get
			{
				return LC.GetLanguage(AssignedLanguage).Options.CanHaveProperty;
			}
		}

		public bool HasAttributes
		{
			get
			{
				return LC.GetLanguage(AssignedLanguage).Options.CanHaveAttribute;
			}
		}
		#endregion
		#region Eigenschaften

		
		public string Name
		{
			get
			{
				return _name;
			}
			// Internal setter without validation; Name is loaded from view data but not written
			// back by CopyToViewData.
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}


		public ReadOnlyObservableCollection<ClassDiagramClassAttributeViewModel> Attributes { get; private set; }
		/// <summary>
		/// With localInitialization the item is created here and given InitNew with this class's
		/// EntityId and this model; otherwise InitViewModel supplies it. Either way it is added
		/// through the two-argument Add that receives this model, and is returned for the caller to
		/// fill.
		/// </summary>
		public ClassDiagramClassAttributeViewModel CreateItemInAttributes(bool localInitialization)
		{
			ClassDiagramClassAttributeViewModel item;
			if (localInitialization)
			{
				item = new ClassDiagramClassAttributeViewModel();
				item.InitNew(base.EntityId, this);
			}
			else
			{
				item = this.InitViewModel<ClassDiagramClassAttributeViewModel>();
			}

			_attributes.Add(this, item);
			return item;
		}

		public void RemoveItemFromAttributes(ClassDiagramClassAttributeViewModel item)
		{
			_attributes.Remove(item);
		}

		public string AssignedLanguage
		{
			get
			{
				return _assignedLanguage;
			}
			// Revalidates on change; HasProperties and HasAttributes read this value, so it
			// decides which member kinds the class offers.
			set
			{
				if (_assignedLanguage != value)
				{
					string oldValue = _assignedLanguage;
					_assignedLanguage = value;
					Validate();
					FirePropertyChanged("AssignedLanguage");
				}
			}
		}


		public ReadOnlyObservableCollection<ClassDiagramClassPropertyViewModel> ClassProperties { get; private set; }
		public ClassDiagramClassPropertyViewModel CreateItemInClassProperties(bool localInitialization)
		{
			ClassDiagramClassPropertyViewModel item;
			if (localInitialization)
			{
				item = new ClassDiagramClassPropertyViewModel();
				item.InitNew(base.EntityId, this);
			}
			else
			{
				item = this.InitViewModel<ClassDiagramClassPropertyViewModel>();
			}

			_classProperties.Add(this, item);
			return item;
		}

		public void RemoveItemFromClassProperties(ClassDiagramClassPropertyViewModel item)
		{
			_classProperties.Remove(item);
		}

		#endregion

		#region Validierung

		protected override void Validate()
		{

			ValidateName();
			ValidateAttributes();
			ValidateClassProperties();
			ValidateAssignedLanguage();
		}
		#endregion

		#region Kind-Viewmodels

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_attributes.Cast<ViewModel>());
			children.AddRange(_classProperties.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Children that arrive by property name go into the matching list through the one-argument
		/// Add; every child, including those passed to the base, then gets this model as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Attributes":
					_attributes.Add((ClassDiagramClassAttributeViewModel)childViewModel);
					break;
				case "ClassProperties":
					_classProperties.Add((ClassDiagramClassPropertyViewModel)childViewModel);
					break;

				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		#endregion

		#region Konvertierung

		protected override void CopyFromViewData(ViewData viewData)
		{
			ClassDiagramClassViewData d = (ClassDiagramClassViewData)viewData;

			Name = d.Name;

			AssignedLanguage = d.AssignedLanguage;

			// Name and AssignedLanguage are set first, so the language is already in place when
			// the collections are rebuilt from d.Attributes and d.ClassProperties.
			_attributes.CopyFromViewDataCollection(this, d.Attributes);

			_classProperties.CopyFromViewDataCollection(this, d.ClassProperties);

		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ClassDiagramClassViewData d = (ClassDiagramClassViewData)viewData;
			d.Attributes = _attributes.GetViewDataCollection<ClassDiagramClassAttributeViewData>();
			d.ClassProperties = _classProperties.GetViewDataCollection<ClassDiagramClassPropertyViewData>();
			d.AssignedLanguage = AssignedLanguage;

		}

		#endregion

		#region Beobachtung

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

		}
		#endregion
		#region Validierung

		private void ValidateAssignedLanguage()
		{
			string error = null;
			SetValidationError("AssignedLanguage", error);
		}
		#endregion

		#region Weitere Methoden

		/// <summary>
		/// Init gives the copy this model's EntityId and OwnerEntityId. Each child is duplicated
		/// through its own BuildCopy and added with the one-argument Add, so attribute copies share
		/// IntermediaryId values with the originals.
		/// </summary>
		public ClassDiagramClassViewModel BuildCopy()
		{
			var copy = new ClassDiagramClassViewModel();
			copy.Init(base.EntityId, base.OwnerEntityId);

			foreach (var item in _attributes)
			{
				copy._attributes.Add(item.BuildCopy());
			}

			foreach (var item in _classProperties)
			{
				copy._classProperties.Add(item.BuildCopy());
			}

			copy.Name = Name;
			copy.AssignedLanguage = AssignedLanguage;

			return copy;
		}
		#endregion

		#region Validierung

		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}

		private void ValidateAttributes()
		{
			string error = null;
			SetValidationError("Attributes", error);
		}

		private void ValidateClassProperties()
		{
			string error = null;
			SetValidationError("ClassProperties", error);
		}

		#endregion
	}
}

#endregion
