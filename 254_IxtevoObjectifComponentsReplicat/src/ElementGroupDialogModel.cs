/*
 * Core of the element-group dialog view model: it holds the dialog's fields, connects the three
 * child collections to read-only public views and to change observation, and moves data between
 * the model and its ElementGroupDialogData. CopyFromViewData fills properties through their
 * setters, so each incoming value triggers validation and notification. AddChild instead fills
 * fields directly when the framework attaches a child by property name. GetChildren lists the
 * element and every collection member so the framework can walk the tree, and the only observed
 * entity id is the model's own EntityId.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* ReadWrite1 part for class ElementGroupDialogModel */

	[ViewModel(typeof(ElementGroupDialogData))]
	public partial class ElementGroupDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		private string _content;
		private string _name;
		private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementStateViewModel _element;
		private bool _isReadOnly;
		private ElementGroupItemViewModel _selectedGroupItem;
		private string _tabPositionSettings;
		private string _constraint;

		public ElementGroupDialogModel()
		{
			// The wrappers sit over the private collections, so later Add and Remove calls on the
			// fields show up in these public views without rebuilding them.
			GroupItems = new ReadOnlyObservableCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupItemViewModel>(_groupItems);
			ElementGroupCriteria = new ReadOnlyObservableCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupCriterionViewModel>(_elementGroupCriteria);
			AdditionalChildren = new ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>(_additionalChildren);
			// Registers each private collection with the base class so it can track the children
			// they hold.
			ObserveChildren<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupItemViewModel>(_groupItems);
			ObserveChildren<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupCriterionViewModel>(_elementGroupCriteria);
			ObserveChildren<Ixtevo.RiaFramework.RiaViewModel.ViewModel>(_additionalChildren);
		}

		public string Content
		{
			get { return _content; }
			set
			{
				if (_content != value)
				{
					string oldValue = _content;

					_content = value;
					// Validates the whole model before raising the notification, as the other
					// string setters do.
					Validate();
					FirePropertyChanged("Content");
				}
			}
		}


		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					string oldValue = _name;

					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}


		public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementStateViewModel Element
		{
			get { return _element; }
			set
			{
				if (_element != value)
				{
					_element = value;
					// Only a non-null element is re-parented; assigning null just drops the
					// reference and leaves the previous element untouched.
					if (_element != null)
					{
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}


		public ReadOnlyObservableCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupItemViewModel> GroupItems { get; private set; }

		public Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupItemViewModel CreateItemInGroupItems(bool localInitialization)
		{
			Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupItemViewModel newItem;
			if (localInitialization)
			{
				newItem = new Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupItemViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<ElementGroupItemViewModel>(this);
			}

			// Added with this model as owner; AddChild uses the one-argument Add for children the
			// framework attaches.
			_groupItems.Add(this, newItem);
			return newItem;
		}
	protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
	{
		System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> result = base.GetChildren();
		// _element is added even when it is null, so the returned list can contain a null entry.
		result.Add(_element);
		result.AddRange(_groupItems.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
		result.AddRange(_elementGroupCriteria.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
		result.AddRange(_additionalChildren.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
		return result;
	}
	/// <summary>
	/// Routes a child to the field or collection named by propertyName; any other name goes to the
	/// base class.
	/// </summary>
	protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
	{
		switch (propertyName)
		{
		case "Element":
			// Assigns the field directly, so unlike the Element setter this neither validates nor
			// raises a change notification.
			_element = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementStateViewModel) childViewModel;
			break;

		case "GroupItems":
			_groupItems.Add((Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupItemViewModel) childViewModel);
			break;

		case "ElementGroupCriteria":
			_elementGroupCriteria.Add((Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupCriterionViewModel) childViewModel);
			break;

		case "AdditionalChildren":
			_additionalChildren.Add(childViewModel);
			break;

		default:
			base.AddChild(childViewModel, propertyName);
			break;
		}
		// Runs after every branch, including the default one, so each attached child is parented
		// to this model.
		childViewModel.SetParentViewModel(this);
	}

	/// <summary>
	/// Each setter calls Validate while the later properties still hold their old values. For
	/// example, right after Content is set, Name's error still reflects the previous name until
	/// Name is assigned on the next line.
	/// </summary>
	protected override void CopyFromViewData(ViewData viewData)
	{
		var elementGroupDialogData = (ElementGroupDialogData)viewData;
		Content = elementGroupDialogData.Content;
		Name = elementGroupDialogData.Name;
		TabPositionSettings = elementGroupDialogData.TabPositionSettings;
		Constraint = elementGroupDialogData.Constraint;
		// Null data clears Element; otherwise the element view model comes from
		// ViewModelFactory.GetOrCreate with this model as parent.
		Element = elementGroupDialogData.Element != null 
			? ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementStateViewModel>(this, elementGroupDialogData.Element) 
			: null;
		// Each collection is synchronised from the matching data collection, with this model as
		// owner.
		_groupItems.CopyFromViewDataCollection(this, elementGroupDialogData.GroupItems);
		_elementGroupCriteria.CopyFromViewDataCollection(this, elementGroupDialogData.ElementGroupCriteria);
		_additionalChildren.CopyFromViewDataCollection(this, elementGroupDialogData.AdditionalChildren);
	}

	/// <summary>
	/// Writes Content, Name, Constraint, TabPositionSettings, the element data and the item and
	/// criterion collections; AdditionalChildren is not written.
	/// </summary>
	protected override void CopyToViewData(ViewData viewData)
	{
		var elementGroupDialogData = (ElementGroupDialogData)viewData;
		elementGroupDialogData.Content = Content;
		elementGroupDialogData.Name = Name;
		elementGroupDialogData.Constraint = Constraint;
		elementGroupDialogData.Element = Element != null 
			? Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData>() 
			: null;
		elementGroupDialogData.GroupItems = _groupItems.GetViewDataCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ElementGroupItemViewData>();
		elementGroupDialogData.ElementGroupCriteria = _elementGroupCriteria.GetViewDataCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ElementGroupCriterionViewData>();
		elementGroupDialogData.TabPositionSettings = TabPositionSettings;
		}

	/// <summary>
	/// Yields nothing when EntityId is null, otherwise exactly that one id.
	/// </summary>
	protected override IEnumerable<EntityId> GetObservedEntityIds()
	{
		if (EntityId != null) 
		{
			yield return EntityId;                        
		}
	}}
}
