using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>
	/// @summary Provides the view model for DB data for simple stereotypes.
	/// </summary>
	[ViewModel(typeof(SimpleStereoTypeViewData))]
	public class SimpleStereoTypeViewModel : ValidatingViewModel
	{
		private string _name;
		private byte[] _icon;
		private string _stereoTypeHierarchy;

		#region CTOR / DTOR

		/// <summary>
		/// Creates a new instance of the <see cref="SimpleStereoTypeViewModel" /> class.
		/// </summary>
		public SimpleStereoTypeViewModel()
		{
			// nop intentional
		}

		#endregion CTOR / DTOR

		#region implementing ViewModel

		protected override void Validate()
		{
			ValidateName();
			ValidateIcon();
			ValidateStereoTypeHierarchy();
		}

		#region Validation

		private void ValidateName()
		{
			string error = null;

			SetValidationError("Name", error);
		}

		private void ValidateIcon()
		{
			string error = null;

			SetValidationError("Icon", error);
		}

		private void ValidateStereoTypeHierarchy()
		{
			string error = null;

			SetValidationError("StereoTypeHierarchy", error);
		}

		#endregion Validation

		#endregion implementing ViewModel

		#region implementing ValidatingViewModel

		#region CopyViewData

		/// <summary>
		/// Name is filled here through its internal setter; outside code sets it only with
		/// SetStereotypeName.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (SimpleStereoTypeViewData)viewData;
			this.Name = data.Name;
			this.Icon = data.Icon;
			this.StereoTypeHierarchy = data.StereoTypeHierarchy;
		}

		/// <summary>
		/// Only Icon is written back; Name and StereoTypeHierarchy are never copied into the view
		/// data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (SimpleStereoTypeViewData)viewData;
			data.Icon = this.Icon;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		#endregion CopyViewData

		#endregion implementing ValidatingViewModel

        #region Name

        /// <summary>
        /// this is the name of the stereotype in the stereotype hierarchy
        /// </summary>
		public string Name
		{
			get { return this._name; }
            // Unlike the other setters, this one does not run validation.
            internal set
			{
				if (this._name != value)
				{
					this._name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		public void SetStereotypeName(string stereotypeName)
		{
			this.Name = stereotypeName;
		}

		#endregion Name

		#region Icon

		/// <summary>
		/// The image that represents this type.
		/// </summary>
		public byte[] Icon
		{
			get { return this._icon; }
			set
			{
				// Arrays are compared by reference, so a new array with the same bytes still
				// counts as a change.
				if (this._icon != value)
				{
					this._icon = value;
					Validate();
					FirePropertyChanged("Icon");
				}
			}
		}

		#endregion Icon

		#region StereoTypeHierarchy

		/// <summary>
		/// A string for the hierarchy name of this stereotype
		/// </summary>
		public string StereoTypeHierarchy
		{
			get { return this._stereoTypeHierarchy; }
			set
			{
				if (this._stereoTypeHierarchy != value)
				{
					this._stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		#endregion StereoTypeHierarchy
	}
}
