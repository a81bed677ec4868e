// auto generated

#region Model

using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{	
	/// <summary>
	/// Model of one query instance
	/// 
	/// (in german "Sicht")
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(AvailableQueryInstanceData))]
	public class AvailableQueryInstanceModel : ViewModel
	{
		

#region Members  
		
		
		
		private string _name;

#endregion
	
		
#region Constructors

		/// <summary>
		/// Creates a new ViewModel based on the underlying ViewData
		/// </summary>
		public AvailableQueryInstanceModel() : base()
		{
		}


#endregion
	
#region IViewModelOperations implementation

		/// <summary>
		/// Copys the public properties from the given view data to the view models public properties.
		/// </summary>
		/// <param name="viewData">View data to get the properties from.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws if another view data type is passed in.
			AvailableQueryInstanceData viewDataCasted = (AvailableQueryInstanceData)viewData;
			// Goes through the setter, so PropertyChanged fires only on a real change.
			this.Name = viewDataCasted.Name;
		}

		/// <summary>
		/// Gets the entity ids of all entities the modelcontext has to observe. E.g. the model context adds the corresponding view model to the to observe queue.
		/// </summary>
		/// <returns>Entity ids of the entities the model context has to observe.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// A null EntityId yields nothing to observe.
			if (this.EntityId != null) yield return this.EntityId;
		}

#endregion
	
		
#region Properties  

		public string Name 
		{ 
			get { return _name; }
			internal set
			{
				// Equal strings raise no PropertyChanged.
				if (_name != value) 
				{ 
					_name = value; 
					FirePropertyChanged("Name"); 
				} 
			}
		}
		
#endregion
	}
}

#endregion
