/*
 * Holds a file's header values (title, comment, tool id and creation time) together with five
 * child collections: spec object types, specification types, spec relation types, relation group
 * types and enumeration datatype models. Each collection is a private ViewModelCollection that the
 * outside sees only through a read-only observable wrapper, so children are added through the
 * CreateItemIn methods or AddChild and removed through the RemoveItemFrom methods. The framework
 * fills the model through CopyFromViewData, which sets the scalar properties and hands each view
 * data list to its collection. GetChildren and AddChild expose and rebuild the same five
 * collections by property name.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	
	[ViewModel(typeof(ReqIfFileViewData))]
	public class ReqIfFileViewModel : ViewModel
	{
		/// <summary>
		/// Backing fields for the four scalar properties; they change only through the internal
		/// setters, which skip values equal to the stored one.
		/// </summary>
		private        string                                          _title;
		private        string                                          _comment;
		private        string                                          _reqIfToolId;
		private        System.DateTime                                 _creationTime;
	
		/// <summary>
		/// Wraps each private collection in a read-only observable view, so bound consumers see
		/// adds and removes but cannot change the lists. The collection fields are declared further
		/// down, but their initializers run before this body, so none of the wrapped collections is
		/// null here.
		/// </summary>
		public ReqIfFileViewModel()
		{
			SpecObjectTypes = new ReadOnlyObservableCollection<SpecObjectTypeViewModel>(_specObjectTypes);
			SpecificationTypes = new ReadOnlyObservableCollection<SpecificationTypeViewModel>(_specificationTypes);
			SpecRelationTypes = new ReadOnlyObservableCollection<SpecRelationTypeViewModel>(_specRelationTypes);
			RelationGroupTypes = new ReadOnlyObservableCollection<RelationGroupTypeViewModel>(_relationGroupTypes);
			Enumerations = new ReadOnlyObservableCollection<DatatypeDefinitionEnumerationModel>(_enumerations);
		}
	
		private readonly ViewModelCollection<SpecObjectTypeViewModel> _specObjectTypes = new ViewModelCollection<SpecObjectTypeViewModel>();
		public ReadOnlyObservableCollection<SpecObjectTypeViewModel> SpecObjectTypes
		{
			get;
			private set;
		}
	
		/// <summary>
		/// Creates one spec object type child and appends it. With localInitialization true (the
		/// default), the model is built here and InitNew receives this file's EntityId and this as
		/// parent. With false, ViewModelService builds it with this as parent. Either way it is
		/// added through Add(this, viewModel) and returned, so the caller fills in its properties
		/// after it is already in the list.
		/// </summary>
		public SpecObjectTypeViewModel CreateItemInSpecObjectTypes(bool localInitialization = true)
		{
			SpecObjectTypeViewModel viewModel;
			if( localInitialization )
			{
				viewModel = new SpecObjectTypeViewModel();
				viewModel.InitNew( EntityId, this );
	
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<SpecObjectTypeViewModel>( this );
			}
			_specObjectTypes.Add( this, viewModel );
			return viewModel;
		}
	
		/// <summary>
		/// Removes the item from the backing collection, which raises a change through
		/// SpecObjectTypes; an item that is not in the list leaves it unchanged.
		/// </summary>
		public void RemoveItemFromSpecObjectTypes(SpecObjectTypeViewModel item)
		{
			_specObjectTypes.Remove(item);
		}
	
		private readonly ViewModelCollection<SpecificationTypeViewModel> _specificationTypes = new ViewModelCollection<SpecificationTypeViewModel>();
		public ReadOnlyObservableCollection<SpecificationTypeViewModel> SpecificationTypes
		{
			get;
			private set;
		}
	
		/// <summary>
		/// Same two creation paths as for spec object types, appending to the specification types.
		/// </summary>
		public SpecificationTypeViewModel CreateItemInSpecificationTypes(bool localInitialization = true)
		{
			SpecificationTypeViewModel viewModel;
			if( localInitialization )
			{
				viewModel = new SpecificationTypeViewModel();
				viewModel.InitNew( EntityId, this );
	
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<SpecificationTypeViewModel>( this );
			}
			_specificationTypes.Add( this, viewModel );
			return viewModel;
		}
	
		public void RemoveItemFromSpecificationTypes(SpecificationTypeViewModel item)
		{
			_specificationTypes.Remove(item);
		}
	
		private readonly ViewModelCollection<SpecRelationTypeViewModel> _specRelationTypes = new ViewModelCollection<SpecRelationTypeViewModel>();
		public ReadOnlyObservableCollection<SpecRelationTypeViewModel> SpecRelationTypes
		{
			get;
			private set;
		}
	
		/// <summary>
		/// Same two creation paths, appending to the spec relation types.
		/// </summary>
		public SpecRelationTypeViewModel CreateItemInSpecRelationTypes(bool localInitialization = true)
		{
			SpecRelationTypeViewModel viewModel;
			if( localInitialization )
			{
				viewModel = new SpecRelationTypeViewModel();
				viewModel.InitNew( EntityId, this );
	
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<SpecRelationTypeViewModel>( this );
			}
			_specRelationTypes.Add( this, viewModel );
			return viewModel;
		}
	
		public void RemoveItemFromSpecRelationTypes(SpecRelationTypeViewModel item)
		{
			_specRelationTypes.Remove(item);
		}
	
		/// <summary>
		/// Lists the base children first, then every item of the five collections in a fixed order:
		/// spec object types, specification types, spec relation types, relation group types,
		/// enumerations. A collection added to this class is left out of the framework's child walk
		/// until it is appended here.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> retValue = base.GetChildren();
			retValue.AddRange(_specObjectTypes.Cast<ViewModel>());
			retValue.AddRange(_specificationTypes.Cast<ViewModel>());
			retValue.AddRange(_specRelationTypes.Cast<ViewModel>());
			retValue.AddRange(_relationGroupTypes.Cast<ViewModel>());
			retValue.AddRange(_enumerations.Cast<ViewModel>());
			return retValue;
		}
	
		/// <summary>
		/// Routes a child into the collection whose public property name equals propertyName. The
		/// names must match exactly, and a child of the wrong type for its name throws
		/// InvalidCastException at the cast. Any other name goes to the base class. The parent link
		/// is set after the switch, so every routed child, including those the base handles, ends
		/// up with this as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch(propertyName)
			{
				case "SpecObjectTypes":
					_specObjectTypes.Add((SpecObjectTypeViewModel)childViewModel);
					break;
				case "SpecificationTypes":
					_specificationTypes.Add((SpecificationTypeViewModel)childViewModel);
					break;
				case "SpecRelationTypes":
					_specRelationTypes.Add((SpecRelationTypeViewModel)childViewModel);
					break;
				case "RelationGroupTypes":
					_relationGroupTypes.Add((RelationGroupTypeViewModel)childViewModel);
					break;
				case "Enumerations":
					_enumerations.Add((DatatypeDefinitionEnumerationModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}
	
		/// <summary>
		/// Loads this model from a ReqIfFileViewData; any other view data type throws at the cast.
		/// Scalars go through the setters, so only values that differ raise PropertyChanged, and
		/// each child list is handed to its collection with this as owner.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ReqIfFileViewData)viewData;
			Title = data.Title;
			Comment = data.Comment;
			ReqIfToolId = data.ReqIfToolId;
			CreationTime = data.CreationTime;
			_specObjectTypes.CopyFromViewDataCollection(this, data.SpecObjectTypes);
			_specificationTypes.CopyFromViewDataCollection(this, data.SpecificationTypes);
			_specRelationTypes.CopyFromViewDataCollection(this, data.SpecRelationTypes);
			_relationGroupTypes.CopyFromViewDataCollection(this, data.RelationGroupTypes);
			_enumerations.CopyFromViewDataCollection(this, data.Enumerations);
		}
	
		/// <summary>
		/// Observes only this model's own entity; before an EntityId is assigned, the sequence is
		/// empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if( EntityId != null )
				yield return EntityId;
		}
	
		/// <summary>
		/// The setter compares before assigning, so setting the same string again raises no
		/// PropertyChanged. String comparison is by value, and null against null counts as equal.
		/// </summary>
		public string Title
		{
			get
			{
				return _title;
			}
			internal set
			{
				if (_title != value)
				{
					_title = value;
					FirePropertyChanged("Title");
				}
			}
		}
	
		public string Comment
		{
			get
			{
				return _comment;
			}
			internal set
			{
				if (_comment != value)
				{
					_comment = value;
					FirePropertyChanged("Comment");
				}
			}
		}
	
		public string ReqIfToolId
		{
			get
			{
				return _reqIfToolId;
			}
			internal set
			{
				if (_reqIfToolId != value)
				{
					_reqIfToolId = value;
					FirePropertyChanged("ReqIfToolId");
				}
			}
		}
	
		/// <summary>
		/// DateTime equality compares ticks and ignores Kind, so a new value that differs only in
		/// Kind is not stored and raises no change.
		/// </summary>
		public System.DateTime CreationTime
		{
			get
			{
				return _creationTime;
			}
			internal set
			{
				if (_creationTime != value)
				{
					_creationTime = value;
					FirePropertyChanged("CreationTime");
				}
			}
		}
	
		private readonly ViewModelCollection<RelationGroupTypeViewModel> _relationGroupTypes = new ViewModelCollection<RelationGroupTypeViewModel>();
		public ReadOnlyObservableCollection<RelationGroupTypeViewModel> RelationGroupTypes
		{
			get;
			private set;
		}
	
		/// <summary>
		/// Same two creation paths, appending to the relation group types.
		/// </summary>
		public RelationGroupTypeViewModel CreateItemInRelationGroupTypes(bool localInitialization = true)
		{
			RelationGroupTypeViewModel viewModel;
			if( localInitialization )
			{
				viewModel = new RelationGroupTypeViewModel();
				viewModel.InitNew( EntityId, this );
	
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<RelationGroupTypeViewModel>( this );
			}
			_relationGroupTypes.Add( this, viewModel );
			return viewModel;
		}
	
		public void RemoveItemFromRelationGroupTypes(RelationGroupTypeViewModel item)
		{
			_relationGroupTypes.Remove(item);
		}
	
		/// <summary>
		/// Enumeration datatype models are held like the type collections and take part in
		/// GetChildren, AddChild and CopyFromViewData under the name Enumerations.
		/// </summary>
		private readonly ViewModelCollection<DatatypeDefinitionEnumerationModel> _enumerations = new ViewModelCollection<DatatypeDefinitionEnumerationModel>();
		public ReadOnlyObservableCollection<DatatypeDefinitionEnumerationModel> Enumerations
		{
			get;
			private set;
		}
	
		/// <summary>
		/// Same two creation paths, appending to the enumerations.
		/// </summary>
		public DatatypeDefinitionEnumerationModel CreateItemInEnumerations(bool localInitialization = true)
		{
			DatatypeDefinitionEnumerationModel viewModel;
			if( localInitialization )
			{
				viewModel = new DatatypeDefinitionEnumerationModel();
				viewModel.InitNew( EntityId, this );
	
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<DatatypeDefinitionEnumerationModel>( this );
			}
			_enumerations.Add( this, viewModel );
			return viewModel;
		}
	
		public void RemoveItemFromEnumerations(DatatypeDefinitionEnumerationModel item)
		{
			_enumerations.Remove(item);
		}
	}
}
