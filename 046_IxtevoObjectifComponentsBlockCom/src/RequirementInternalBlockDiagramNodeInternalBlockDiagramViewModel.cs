/*
 * Carries the name and stereotype of an internal block diagram, loaded one way from view data. The
 * type derives from plain ViewModel, with no validation and no CopyToViewData, and its setters are
 * internal. GetObservedEntityIds yields its own id and, when set, the stereotype id, so that
 * changes to either entity can reach this view model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	[ViewModel(typeof(RequirementInternalBlockDiagramNodeInternalBlockDiagramViewData))]
	public class RequirementInternalBlockDiagramNodeInternalBlockDiagramViewModel : ViewModel
	{
		private string _name;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;

		public RequirementInternalBlockDiagramNodeInternalBlockDiagramViewModel()
		{
		}

		public string Name
		{
		get {
			return _name;
		}
		internal set {
			if (
				_name != value) {
			_name = value;
			FirePropertyChanged (nameof (Name));
			}
		}
		}
		
		public string StereoTypeName
		{
		get {
			return _stereoTypeName;
		}
		internal set {
			if (
				_stereoTypeName != value) {
			_stereoTypeName = value;
			FirePropertyChanged (nameof (StereoTypeName));
			}
		}
		}
		
		public EntityId StereoTypeId
		{
		  get 
		  {
		    return _stereoTypeId;
		  }
		  internal set
		  {
		    var originalValue = _stereoTypeId;
		    _stereoTypeId = value;
		    // The field is always assigned, but a version-only change of the same stereotype
		    // entity raises no notification.
		    if ((originalValue == null && _stereoTypeId != null) || (originalValue != null && !originalValue.EqualsIgnoreVersion(_stereoTypeId)))
		    {
		      FirePropertyChanged(nameof(StereoTypeId));
		    }
		  }
		}
		

		protected override void CopyFromViewData (ViewData viewData)
		{
			var rviewData = (RequirementInternalBlockDiagramNodeInternalBlockDiagramViewData)viewData;
			// Assigning through the setters raises a notification for each value that differs from
			// the current one.
			this.Name = rviewData.Name;
			this.StereoTypeName = rviewData.StereoTypeName;
			this.StereoTypeId = rviewData.StereoTypeId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds ()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
		}
}
