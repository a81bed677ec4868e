/*
 * Represents one named reference from a merge entity to another entity, whose view model it holds
 * as a child. CopyFromViewData sets the name and turns the referenced view data into a
 * MergeEntityViewModel through the view model factory, or null when absent. Since that entity can
 * hold further references, reading one reference can pull in a whole chain of nested view models.
 */
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	[ViewModel(typeof(MergeReferenceViewData))]
	public class MergeReferenceViewModel : ViewModel
	{
		private string _name;
		private MergeEntityViewModel _referencedEntity;

		public MergeReferenceViewModel()
		{
		}

		public string Name
		{
			get
			{
				return _name;
			}
            internal set
			{
				if ( _name != value)
				{
					string oldValue = _name;
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		public MergeEntityViewModel ReferencedEntity
		{
			get
			{
				return _referencedEntity;
			}
			set
			{
				// Reference comparison decides whether this is a change; a non-null new entity is
				// given this reference as its parent before the event fires.
				if (!ReferenceEquals(_referencedEntity, value))
				{
					MergeEntityViewModel oldValue = _referencedEntity;
					_referencedEntity = value;
					if (_referencedEntity != null)
					{
						_referencedEntity.SetParentViewModel(this);
					}
					FirePropertyChanged("ReferencedEntity");
				}
			}
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_referencedEntity);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// ReferencedEntity is stored directly, without a change event. Any other name goes to
			// the base class, and the parent link is set in either case.
			switch (propertyName)
			{
				case "ReferencedEntity":
					_referencedEntity = (MergeEntityViewModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			MergeReferenceViewData ed = (MergeReferenceViewData)viewData;
			Name = ed.Name;
			// A missing referenced entity leaves the property null; otherwise the factory supplies
			// its view model with this reference as owner.
			ReferencedEntity = ed.ReferencedEntity != null ? ViewModelFactory.GetOrCreate<MergeEntityViewModel>(this, ed.ReferencedEntity) : null;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;

		}
	}
}
