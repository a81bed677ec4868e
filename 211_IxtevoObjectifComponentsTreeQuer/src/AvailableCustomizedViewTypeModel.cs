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
	/// Model for one customized view type
	/// 
	/// (in german "Liste")
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(AvailableCustomizedViewTypeData))]
	public class AvailableCustomizedViewTypeModel : ViewModel
	{
		

#region Members  
		
		
		
		private string _name;

#endregion
	
		
#region Constructors

		/// <summary>
		/// Creates a new ViewModel based on the underlying ViewData
		/// </summary>
		public AvailableCustomizedViewTypeModel() : base()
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
			AvailableCustomizedViewTypeData viewDataCasted = (AvailableCustomizedViewTypeData)viewData;
			// Goes through the setter, so PropertyChanged fires only when the name really changes.
			this.Name = viewDataCasted.Name;
		}

		/// <summary>
		/// Gets the entity ids of all entities the modelcontext has to observe. E.g. the model context adds the corresponding view model to the to observe queue.
		/// </summary>
		/// <returns>Entity ids of the entities the model context has to observe.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// A null EntityId yields nothing, so an item that was never initialized observes no
			// entity.
			if (this.EntityId != null) yield return this.EntityId;
		}

#endregion
	
		
#region Properties  

		public string Name 
		{ 
			get { return _name; }
			internal set
			{
				// No event when the value is unchanged, so repeated copies from view data stay
				// quiet.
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
