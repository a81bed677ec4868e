/*
 * Holds a stereotype name and three entity ids copied in from QueryReferenceViewData. The ids have
 * public setters that validate and raise change events, and they are written back to the view
 * data. The name is set only internally and is read-only toward the view data.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
	/// <summary>
	///  Spezifikation, um eine QueryDefinition, die als Baustein innerhalb einer BasePattern liegt, zu finden.
	/// </summary>
	[ViewModel(typeof(QueryReferenceViewData))]
	public class QueryReferenceViewModel : ValidatingViewModel
	{
		#region Members

		// der Typ der für dieses ViewModel gültig ist (der Typ der die Column fomuliert)
		private string _stereoTypeName;
		// in Abhängigkeit des ColumnTyps kann das Detail auf eine Id referenzieren
		private EntityId _stereoTypeId;

		// der Package-Kontext
		private EntityId _contextPackageId;

		// der Record-Query-Kontext
		private EntityId _queryInstanceId;
		#endregion

		#region Constructor

		public QueryReferenceViewModel()
		{
		}
		
		#endregion

		#region Properties

		/// <summary>
		/// Set only internally, without validation, and not copied back by CopyToViewData.
		/// </summary>
		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			// Validate runs on every assignment. The event fires only when the id differs with
			// versions ignored; null to an id fires. ContextPackageId and QueryInstanceId follow
			// the same rule.
			set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value; Validate();
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public EntityId ContextPackageId
		{
			get
			{
				return _contextPackageId;
			}
			set
			{
				var oldValue = _contextPackageId;
				_contextPackageId = value; Validate();
				if ((oldValue == null && _contextPackageId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextPackageId)))
				{
					FirePropertyChanged("ContextPackageId");
				}
			}
		}

		public EntityId QueryInstanceId
		{
			get
			{
				return _queryInstanceId;
			}
			set
			{
				var oldValue = _queryInstanceId;
				_queryInstanceId = value; Validate();
				if ((oldValue == null && _queryInstanceId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_queryInstanceId)))
				{
					FirePropertyChanged("QueryInstanceId");
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs all four checks in a fixed order; each id setter calls it, so one assignment
		/// refreshes every error.
		/// </summary>
		protected override void Validate()
		{
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateContextPackageId();
			ValidateQueryInstanceId();
		}

		/// <summary>
		/// Passes a null error, so the name counts as valid after each pass; the three id checks
		/// below do the same.
		/// </summary>
		private void ValidateStereoTypeName()
		{
			string error = null;
			SetValidationError("StereoTypeName", error);
		}

		private void ValidateStereoTypeId()
		{
			string error = null;
			SetValidationError("StereoTypeId", error);
		}

		private void ValidateContextPackageId()
		{
			string error = null;
			SetValidationError("ContextPackageId", error);
		}

		private void ValidateQueryInstanceId()
		{
			string error = null;
			SetValidationError("QueryInstanceId", error);
		}

		/// <summary>
		/// Copies the name, then StereoTypeId, QueryInstanceId and ContextPackageId. Each id setter
		/// calls Validate, so one load runs three validation passes.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (QueryReferenceViewData)viewData;
			StereoTypeName = typedViewData.StereoTypeName;
			StereoTypeId = typedViewData.StereoTypeId;
			QueryInstanceId = typedViewData.QueryInstanceId;
			ContextPackageId = typedViewData.ContextPackageId;
		}

		/// <summary>
		/// Writes back only the three ids; StereoTypeName stays on the view model side.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var typedViewData = (QueryReferenceViewData)viewData;
			typedViewData.StereoTypeId = StereoTypeId;
			typedViewData.QueryInstanceId = QueryInstanceId;
			typedViewData.ContextPackageId = ContextPackageId;
		} 
		
		/// <summary>
		/// Yields the own id and then the three reference ids in a fixed order, skipping nulls, so
		/// between zero and four ids.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) { yield return EntityId; }
			if (StereoTypeId != null) { yield return StereoTypeId; }
			if (ContextPackageId != null) { yield return ContextPackageId; }
			if (QueryInstanceId != null) { yield return QueryInstanceId; }
		}

        #endregion

	}
} 
