/*
 * Holds the editable state of one semantic element: a name, a stereotype name and id, and the ids
 * of a receiving and a merged package. It mirrors that state to and from a
 * PackageMergeLinkUniqueSemanticViewData. CopyFromViewData pushes each view-data value through the
 * property setters, so every load reruns Validate and can raise change notifications.
 * CopyToViewData writes the values back, except StereoTypeName, which only flows inward. Each
 * setter that calls Validate reruns all five per-property checks, and GetObservedEntityIds reports
 * the non-null ids that this view model observes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;

using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	/// The attribute pairs this view model with PackageMergeLinkUniqueSemanticViewData, the type
	/// both copy methods cast their argument to.
	/// </summary>
	[ViewModelAttribute(typeof(PackageMergeLinkUniqueSemanticViewData))]
	public class PackageMergeLinkUniqueSemanticViewModel : ValidatingViewModel
	{
        #region Fields

        private string _name;
        private string _stereoTypeName;
        /// <summary>
        /// The three EntityId fields start null; their setters treat null specially, and
        /// GetObservedEntityIds skips them while they are null.
        /// </summary>
        private EntityId _stereoTypeId;
        private EntityId _receivingPackageId;
        private EntityId _mergedPackageId;

        #endregion

        #region Constructors

        public PackageMergeLinkUniqueSemanticViewModel() : base()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Name
        /// </summary>
		public string Name
		{
			get
			{
                return this._name;
			}
			set
			{
				// String comparison is by value, so assigning the same text does nothing: no
				// validation pass and no event. Null and empty string are different values, so
				// either one replacing the other counts as a change.
				if (this._name != value)
				{
					String oldValue = this._name;
					this._name = value;
					// Validate runs before the event, so a listener reacting to Name already sees
					// refreshed validation errors for every property.
					this.Validate();
					FirePropertyChanged("Name");
				}
			}
        }

        /// <summary>
        /// StereoTypeName
        /// </summary>
		public string StereoTypeName
		{
			get
			{
                return this._stereoTypeName;
			}
			// The setter is internal and skips Validate, so changing the stereotype name never
			// refreshes validation errors; only the equality check guards the event.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
        }

        /// <summary>
        /// StereoTypeId
        /// </summary>
		public EntityId StereoTypeId
		{
			get
			{
                return this._stereoTypeId;
			}
			set
			{
                // Unlike Name, the field is assigned and Validate runs even when the value is
                // unchanged; only the event depends on a change.
                EntityId oldValue = _stereoTypeId;
				this._stereoTypeId = value;
				this.Validate();
                // Fires when going from null to an id, or when a non-null old id differs from the
                // new one in more than its version. Null to null fires nothing, and an id that
                // differs only in version is stored silently.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                    FirePropertyChanged("StereoTypeId");
			}
        }

		/// <summary>
		/// Base method to do all validations.
		/// </summary>
		protected override void Validate() 
		{
			// Each helper overwrites the error recorded for one property, so a pass resets the
			// errors under these five names.
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateReceivingPackageId();
			ValidateMergedPackageId();
		}

		/// <summary>
		/// Validates Name.
		/// </summary>
		private void ValidateName() 
		{
			// No condition is checked, so the null message always records Name as valid; the
			// helpers below have the same shape.
			string errorMessage = null;
			SetValidationError("Name", errorMessage);
		}

		/// <summary>
		/// Validates StereoTypeName.
		/// </summary>
        private void ValidateStereoTypeName() 
		{
			string errorMessage = null;
			SetValidationError("StereoTypeName", errorMessage);
        }

        /// <summary>
        /// ReceivingPackageId
        /// </summary>
		public EntityId ReceivingPackageId
		{
			get
			{
                return this._receivingPackageId;
			}
			set
			{
                EntityId oldValue = _receivingPackageId;
				this._receivingPackageId = value;
				this.Validate();
                if ((oldValue == null && _receivingPackageId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_receivingPackageId)))
                    FirePropertyChanged("ReceivingPackageId");
			}
        }

        /// <summary>
        /// MergedPackageId
        /// </summary>
		public EntityId MergedPackageId
		{
			get
			{
                return this._mergedPackageId;
			}
			set
			{
                EntityId oldValue = _mergedPackageId;
				this._mergedPackageId = value;
				this.Validate();
                if ((oldValue == null && _mergedPackageId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_mergedPackageId)))
                    FirePropertyChanged("MergedPackageId");
			}
        }

		/// <summary>
		/// Validates ReceivingPackageId.
		/// </summary>
        private void ValidateReceivingPackageId() 
		{
			string errorMessage = null;
			SetValidationError("ReceivingPackageId", errorMessage);
        }

		/// <summary>
		/// Validates MergedPackageId.
		/// </summary>
        private void ValidateMergedPackageId() 
		{
			string errorMessage = null;
			SetValidationError("MergedPackageId", errorMessage);
        }

        #endregion

        #region Methods

		/// <summary>
		/// Validates StereoTypeId.
		/// </summary>
        private void ValidateStereoTypeId() 
		{
			string errorMessage = null;
			SetValidationError("StereoTypeId", errorMessage);
        }

        /// <summary>
        /// Copies this view model's properties from given view data.
        /// </summary>
        /// <param name="viewData">View data of the data to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A view data of any other type makes this cast throw InvalidCastException.
            PackageMergeLinkUniqueSemanticViewData myViewData = (PackageMergeLinkUniqueSemanticViewData)viewData;

		    // StereoTypeName is set first and bypasses Validate. Each later setter reruns all
		    // checks and may fire its own event, so one load can raise up to five notifications.
		    StereoTypeName = myViewData.StereoTypeName;
		    StereoTypeId = myViewData.StereoTypeId;
		    Name = myViewData.Name;
		    ReceivingPackageId = myViewData.ReceivingPackageId;
		    MergedPackageId = myViewData.MergedPackageId;
        }

        /// <summary>
        /// Copies view model's properties to given view data object.
        /// </summary>
        /// <param name="viewData">View data of the data to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            PackageMergeLinkUniqueSemanticViewData myViewData = (PackageMergeLinkUniqueSemanticViewData)viewData;

		    // StereoTypeName is not copied back; it only travels from view data into this model.
		    myViewData.StereoTypeId = this.StereoTypeId;
		    myViewData.Name = this.Name;
		    myViewData.ReceivingPackageId = this.ReceivingPackageId;
		    myViewData.MergedPackageId = this.MergedPackageId;
        }

		/// <summary>
		/// Gets the EntityIds of the entities that this view model is interest in.
		/// </summary>
		/// <returns>Entity Ids of the entities observed in this view model.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazily yields this view model's own EntityId and then each non-null linked id, in
            // this order. When all are null the sequence is empty, and an id held by several
            // properties is yielded once per property.
            if (this.EntityId != null)
                yield return this.EntityId;
		    if (StereoTypeId != null)
                yield return StereoTypeId;
		    if (ReceivingPackageId != null)
                yield return ReceivingPackageId;
		    if (MergedPackageId != null)
                yield return MergedPackageId;
        }

        #endregion
    }
}
