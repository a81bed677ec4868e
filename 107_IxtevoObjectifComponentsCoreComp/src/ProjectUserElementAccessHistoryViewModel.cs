/*
 * Holds one nested ElementAccessHistoryViewModel, taken from ViewModelFactory.GetOrCreate when the
 * view data carries a history, and cleared to null when it does not. The property setter parents
 * the new value and raises change only when the reference changes. Name is not data but a
 * localized title looked up on each read.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>
	/// UI binding counterpart for the <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ProjectUserElementAccessHistoryViewData"/> view data.
	/// </summary>
[ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ProjectUserElementAccessHistoryViewData))]
public class ProjectUserElementAccessHistoryViewModel
		: Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private ElementAccessHistoryViewModel _elementAccessHistory;
		public ElementAccessHistoryViewModel ElementAccessHistory
		{
			get { return _elementAccessHistory; }
			private set
			{
				// Reference comparison: if GetOrCreate returns the instance already held, no event
				// is raised and the parent is not set again.
				if (this._elementAccessHistory != value)
				{
					this._elementAccessHistory = value;
					if (this._elementAccessHistory != null)
					{
						// A null value is stored without parenting; the old instance is not
						// detached here.
						this._elementAccessHistory.SetParentViewModel(this);
					}
					FirePropertyChanged("ElementAccessHistory");
				}
			}
		}

		protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// The field is added even when null, so the returned list can hold a null entry.
			children.Add(_elementAccessHistory);
			return children;
		}

		protected override void AddChild(RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "ElementAccessHistory":
					// Writes the field directly, bypassing the setter, so no ElementAccessHistory
					// change is raised; the parent is set below.
					this._elementAccessHistory = (ElementAccessHistoryViewModel)childViewModel;
					break;
				default: base.AddChild(childViewModel, propertyName); break;
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
		{
			var vd = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ProjectUserElementAccessHistoryViewData)viewData;
			
			// Null history view data makes the property null; otherwise the factory returns an
			// existing or new model for it.
			this.ElementAccessHistory = (vd.ElementAccessHistory != null) ? ViewModelFactory.GetOrCreate<ElementAccessHistoryViewModel>(this, vd.ElementAccessHistory) : null;
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}

        public string Name
        {
            get
            {
                // Read-only and computed on each access from a fixed resource key, so it never
                // raises change.
                return LocalizationService.Localize("ElementAccessHistoryPane_Title");
            }
        }
    }
}
