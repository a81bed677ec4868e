/*
 * Holds display values of a use case diagram node: the diagram name, the stereotype name and the
 * stereotype id, all filled one way from view data. The setters are internal and notify only when
 * the value changes, and CopyFromViewData is the only place here that sets them. The stereotype id
 * is observed next to the model's own id.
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
	#region RequirementUseCaseDiagramNodeUseCaseDiagramViewModel

	[ViewModelAttribute(typeof(RequirementUseCaseDiagramNodeUseCaseDiagramViewData))]
	public class RequirementUseCaseDiagramNodeUseCaseDiagramViewModel : ViewModel
	{
		public RequirementUseCaseDiagramNodeUseCaseDiagramViewModel() : base() {}

		#region Properties

		private string _useCaseDiagramName;
		public string UseCaseDiagramName
		{
			get { return _useCaseDiagramName; }
			internal set
			{
				if (_useCaseDiagramName != value)
				{
					_useCaseDiagramName = value;
					FirePropertyChanged("UseCaseDiagramName");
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
				// The new id is always stored, but the event fires only on a change that ignores
				// version. Going from null to an id fires; replacing an id with the same entity at
				// another version is stored silently.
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
			// A view data object of any other type makes this cast throw InvalidCastException.
			RequirementUseCaseDiagramNodeUseCaseDiagramViewData modelData = (RequirementUseCaseDiagramNodeUseCaseDiagramViewData)viewData;
			UseCaseDiagramName = modelData.UseCaseDiagramName;
			StereoTypeName = modelData.StereoTypeName;
			StereoTypeId = modelData.StereoTypeId;
		}

		/// <summary>
		/// Alle entityIds ermitteln, die dieses ViewModel beobachten soll.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields up to two ids, the own id first and then the stereotype id, and skips each
			// one that is null.
			if (this.EntityId != null)
				yield return this.EntityId;
			if (this.StereoTypeId != null)
				yield return this.StereoTypeId;
		}		
		#endregion DataTransfer
	}
	#endregion RequirementUseCaseDiagramNodeUseCaseDiagramViewModel
}
