/*
 * Holds a display-only view of one reference property: cardinality, description, name, stereotype
 * name, id and hierarchy text. All setters are internal, and CopyFromViewData fills them from a
 * ReferencePropertyViewData. Each setter raises a change notification only on a real change, and
 * none runs validation. GetObservedEntityIds reports the property's own id and its stereotype id.
 */
#pragma warning disable 108
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
		using System.Collections.Generic;


		[global::Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.ReferencePropertyViewData))]
	[global::Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettingsAttribute(global::Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic)]
	public class ReferencePropertyViewModel : global::Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private string _cardinality;

		private string _description;

		private string _name;

		private string _stereoTypeName;

		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

		private string _stereoTypeHierarchy;

		public ReferencePropertyViewModel()
		{
		}

		public string Cardinality
		{
			get
			{
				return this._cardinality;
			}

			internal set
			{
				// String inequality compares by value, so reassigning equal text raises no
				// notification. The other string setters here follow the same rule.
				if ((this._cardinality != value))
				{
					this._cardinality = value;
					this.FirePropertyChanged("Cardinality");
				}
			}
		}

		public string Description
		{
			get
			{
				return this._description;
			}

			internal set
			{
				if ((this._description != value))
				{
					this._description = value;
					this.FirePropertyChanged("Description");
				}
			}
		}

		public string Name
		{
			get
			{
				return this._name;
			}

			internal set
			{
				if ((this._name != value))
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
				if ((this._stereoTypeName != value))
				{
					this._stereoTypeName = value;
					this.FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
		{
			get
			{
				return this._stereoTypeId;
			}

			internal set
			{
				// The new id is always stored, but the notification fires only when the identity
				// changes, ignoring version. A version-only change is stored silently.
				var oldValue = this._stereoTypeId;
				this._stereoTypeId = value;
				if (((((oldValue == null)
							&& (this._stereoTypeId != null))
							|| ((oldValue != null)
							&& (oldValue.EqualsIgnoreVersion(this._stereoTypeId) == false)))))
				{
					this.FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// The cast requires a ReferencePropertyViewData, and any other type throws. Values go
		/// through the setters, so only the fields that changed notify.
		/// </summary>
		protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.ReferencePropertyViewData viewDataTyped = default(global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.ReferencePropertyViewData);
			viewDataTyped = ((global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.ReferencePropertyViewData)(viewData));
			this.Cardinality = viewDataTyped.Cardinality;
			this.Description = viewDataTyped.Description;
			this.StereoTypeHierarchy = viewDataTyped.StereoTypeHierarchy;
			this.Name = viewDataTyped.Name;
			this.StereoTypeName = viewDataTyped.StereoTypeName;
			this.StereoTypeId = viewDataTyped.StereoTypeId;
		}

		/// <summary>
		/// Lazily yields at most two ids, skipping nulls. With no stereotype set, only the
		/// property's own id is returned.
		/// </summary>
		protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if ((this.EntityId != null))
			{
				yield return this.EntityId;
			}

			if ((this.StereoTypeId != null))
			{
				yield return this.StereoTypeId;
			}
		}

		public string StereoTypeHierarchy
		{
			get
			{
				return this._stereoTypeHierarchy;
			}

			internal set
			{
				if ((this._stereoTypeHierarchy != value))
				{
					this._stereoTypeHierarchy = value;
					this.FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
	}
}
#pragma warning restore 108
