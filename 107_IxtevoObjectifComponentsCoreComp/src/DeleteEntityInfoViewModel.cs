/*
 * Holds a display name and a list of reference child view models, both filled from
 * DeleteEntityInfoViewData by CopyFromViewData. Bindings see the children only through a read-only
 * wrapper over one private collection. The create and remove methods, GetChildren and AddChild all
 * work on that same collection, so the framework's child tree and the bound list stay the same.
 * The only entity id it watches is the model's own EntityId.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>
	/// UI binding counterpart for the <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DeleteEntityInfoViewData"/> view data.
	/// </summary>
[ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DeleteEntityInfoViewData))]
public class DeleteEntityInfoViewModel
		: Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private string _name;
	public string Name
		{
			get { return _name; }
			internal set
			{
				// Change is raised only when the new string differs by value, so copying the same
				// name from view data again raises nothing.
				if (_name != value) { _name = value; FirePropertyChanged("Name"); }
			}
		}   
			
		/// <summary>
		/// This is the only store that can change. References wraps this same instance, so adds and
		/// removes made here show through to bindings without replacing the property.
		/// </summary>
		private readonly ViewModelCollection<DeleteEntityReferenceViewModel> _references = new ViewModelCollection<DeleteEntityReferenceViewModel>();
		public ReadOnlyObservableCollection<DeleteEntityReferenceViewModel> References { get; private set; }		
		public DeleteEntityReferenceViewModel CreateItemInReferences(bool localInitialization)
		{
			DeleteEntityReferenceViewModel item;
			// True builds the item here and calls InitNew with this model's EntityId and this as
			// parent. False lets ViewModelService build it. In both cases the item is then added
			// with this as owner.
			if (localInitialization)
			{
				item = new DeleteEntityReferenceViewModel();
				item.InitNew(this.EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<DeleteEntityReferenceViewModel>(this);
			}
			this._references.Add(this, item);
			return item;
		}
		
		public void RemoveItemFromReferences(DeleteEntityReferenceViewModel item)
		{
			this._references.Remove(item);
		}
		
		public DeleteEntityInfoViewModel()
		{
			// The wrapper must exist before bindings read References; it is built once and never
			// reassigned.
			this.References = new ReadOnlyObservableCollection<DeleteEntityReferenceViewModel>(this._references);
		}
		protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// The cast only widens each item to the base type that the child list needs.
			children.AddRange(this._references.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
			return children;
		}

		protected override void AddChild(RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "References":
					this._references.Add((DeleteEntityReferenceViewModel)childViewModel);
					break;
				default: base.AddChild(childViewModel, propertyName); break;
			}
			// This runs for every branch, including the default one, so every child added by the
			// framework gets this as parent.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
		{
			var vd = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DeleteEntityInfoViewData)viewData;
			
			this.Name = vd.Name;
			// Syncs the child collection with the view data's References, passing this as owner.
			this._references.CopyFromViewDataCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DeleteEntityReferenceViewData>(this, vd.References);
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// With a null EntityId the sequence is empty.
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
	}
}
