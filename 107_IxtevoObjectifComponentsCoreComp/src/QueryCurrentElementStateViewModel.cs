/*
 * Query view model that carries the entity id of a parent view, copied to and from
 * QueryCurrentElementStateViewData. That id is observed alongside this model's own EntityId.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

	[ViewModelAttribute(typeof(QueryCurrentElementStateViewData))]
	public class QueryCurrentElementStateViewModel : ValidatingViewModel
	{
		private EntityId _parentViewEntityId;
		public QueryCurrentElementStateViewModel()
			: base()
		{}

		public EntityId ParentViewEntityId
		{
			get
			{
				return _parentViewEntityId;
			}
			set
			{
				// Unlike the change-checked setters, this one stores and validates on every
				// assignment, even an equal id. Only the notification is gated: it fires for null
				// to non-null, or when old.EqualsIgnoreVersion(value) is false.
				var old = this._parentViewEntityId;
				this._parentViewEntityId = value;
				Validate();
				if ( ((old == null) && (this._parentViewEntityId != null)) 
					|| ((old != null) && !old.EqualsIgnoreVersion(this._parentViewEntityId)))
				{
					FirePropertyChanged("ParentViewEntityId");
				}
			}
		}

		protected override void Validate()
		{
			ValidateParentViewEntityId();
		}

		private void ValidateParentViewEntityId()
		{
			string error = null; 
			this.SetValidationError("ParentViewEntityId", error);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (QueryCurrentElementStateViewData)viewData;
			ParentViewEntityId = typedViewData.ParentViewEntityId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var typedViewData = (QueryCurrentElementStateViewData)viewData;
			typedViewData.ParentViewEntityId = ParentViewEntityId;
		}

		/// <summary>
		/// Provides all RiaEntities that are used in the ViewModel and that should be observed.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields zero to two ids: this model's EntityId, then ParentViewEntityId, each skipped
			// when null.
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (this.ParentViewEntityId != null)
			{
				yield return this.ParentViewEntityId;
			}
		}
	}
}
