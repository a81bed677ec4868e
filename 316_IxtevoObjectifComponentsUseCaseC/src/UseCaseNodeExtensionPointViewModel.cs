/*
 * Carries display values of an extension point on a use case node: the name, stereotype name,
 * stereotype id and stereotype hierarchy. All are set through internal setters from
 * CopyFromViewData and never written back. Each setter notifies only on change, and the stereotype
 * id joins the model's own id in the observed set.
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
	#region UseCaseNodeExtensionPointViewModel

	[ViewModelAttribute(typeof(UseCaseNodeExtensionPointViewData))]
	public class UseCaseNodeExtensionPointViewModel : ViewModel
	{
		public UseCaseNodeExtensionPointViewModel() : base() {}

		#region Properties

		private string _name;
		public string Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}     
		}

		private string _stereoTypeName;
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}     
		}

		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// Stores every value but notifies only on a change that ignores version. Replacing
				// an id with the same entity at another version raises no event, while setting an
				// id where none was fires.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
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
			UseCaseNodeExtensionPointViewData modelData = (UseCaseNodeExtensionPointViewData)viewData;
			Name = modelData.Name;
			StereoTypeName = modelData.StereoTypeName;
			StereoTypeId = modelData.StereoTypeId;
			// Assigned like the other three, so one load fires at most four notifications, one per
			// changed value.
			StereoTypeHierarchy = modelData.StereoTypeHierarchy;
		}

		/// <summary>
		/// Alle entityIds ermitteln, die dieses ViewModel beobachten soll.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Own id first, then the stereotype id, each only when non-null, so zero to two ids.
			if (this.EntityId != null)
				yield return this.EntityId;
			if (this.StereoTypeId != null)
				yield return this.StereoTypeId;
		}		
		#endregion DataTransfer

		#region Properties

		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			internal set
			{
				// Plain string comparison by value; null and empty count as different values here.
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}     
		}

		#endregion Properties
	}
	#endregion UseCaseNodeExtensionPointViewModel
}
