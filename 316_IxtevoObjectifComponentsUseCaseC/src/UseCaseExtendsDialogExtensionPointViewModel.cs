/*
 * Exposes the name of an extension point for display in a use case extends dialog, filled one way
 * from view data. CopyFromViewData sets Name through its internal setter, which fires
 * PropertyChanged only when the string changes. This class has no copy back to view data.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	#region UseCaseExtendsDialogExtensionPointViewModel

	[ViewModelAttribute(typeof(UseCaseExtendsDialogExtensionPointViewData))]
	public class UseCaseExtendsDialogExtensionPointViewModel : ViewModel
	{
		public UseCaseExtendsDialogExtensionPointViewModel() : base() {}

		#region Properties

		private string _name;
		public string Name
		{
			get { return _name; }
			internal set
			{
				// String != compares by value, so assigning equal text raises no event, while null
				// and empty count as different.
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}     
		}

		#endregion Properties

		#region Cloning
		#endregion Cloning

		#region DataTransfer

		/// <summary>
		/// Copy from ViewData to ViewModel
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyFromViewData(ViewData viewData) 
		{
			UseCaseExtendsDialogExtensionPointViewData modelData = (UseCaseExtendsDialogExtensionPointViewData)viewData;
			Name = modelData.Name;
		}

		/// <summary>
		/// Alle entityIds ermitteln, die dieses ViewModel beobachten soll.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields this model's own id when it is set and nothing otherwise; it is read lazily
			// at enumeration.
			if (this.EntityId != null)
				yield return this.EntityId;
		}		
		#endregion DataTransfer
	}
	#endregion UseCaseExtendsDialogExtensionPointViewModel
}
