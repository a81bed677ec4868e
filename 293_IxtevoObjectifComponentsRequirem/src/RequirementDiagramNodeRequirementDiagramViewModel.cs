/*
 * Holds the name and stereotype of the diagram that a requirement diagram node refers to, filled
 * only through CopyFromViewData from the matching view data. The setters are internal and notify
 * only on a real change. The stereotype id is compared with EqualsIgnoreVersion, so a version-only
 * change is stored without a notification. The observed ids are the model's own EntityId and the
 * stereotype id, each when not null.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementDiagramNodeRequirementDiagramViewData))]
	public class RequirementDiagramNodeRequirementDiagramViewModel: ViewModel
	{
		private string _name;

		private string _stereoTypeName;

		private EntityId _stereoTypeId;

		public string Name
		{
			get
			{
				return this._name;
			}

			internal set
			{
				if (this._name != value)
				{
					this._name = value;
					this.FirePropertyChanged("Name");
				}
			}
		}

		public string StereoTypeName
		{
			get
			{
				return this._stereoTypeName;
			}

			internal set
			{
				if (this._stereoTypeName != value)
				{
					this._stereoTypeName = value;
					this.FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return this._stereoTypeId;
			}

			internal set
			{
                var oldValue = this._stereoTypeId;
				this._stereoTypeId = value;
				if (oldValue == null && this._stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId))
				{
	                this.FirePropertyChanged("StereoTypeId");
				}
			}
		}



		public RequirementDiagramNodeRequirementDiagramViewModel()
		{
		}

		/// <summary>
		/// Assigns through the properties rather than the fields, so each value that differs raises
		/// its own notification.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataAsT = (Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementDiagramNodeRequirementDiagramViewData)viewData;
			this.Name = viewDataAsT.Name;
			this.StereoTypeName = viewDataAsT.StereoTypeName;
			this.StereoTypeId = viewDataAsT.StereoTypeId;
		}

		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}
		}
	}
}
