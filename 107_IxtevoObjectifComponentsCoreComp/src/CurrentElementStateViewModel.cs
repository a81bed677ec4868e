/*
 * Read-only view model that tracks the state entity an element is currently in, loaded from
 * CurrentElementStateViewData. Both its own EntityId and the current state id are observed.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

	[ViewModelAttribute(typeof(CurrentElementStateViewData))]
	public class CurrentElementStateViewModel : ViewModel
	{
		private EntityId _currentStateId;
		public EntityId CurrentStateId
		{
			get
			{
				return _currentStateId;
			}
			internal set
			{
				// The field is always overwritten. The notification fires only on a change from
				// null to non-null, or when old.EqualsIgnoreVersion(value) is false; a change from
				// null to null stays silent.
				var old = this._currentStateId;
				this._currentStateId = value;
				if ( ((old == null) && (this._currentStateId != null)) 
					|| ((old != null) && !old.EqualsIgnoreVersion(this._currentStateId)))
				{
					FirePropertyChanged("CurrentStateId");
				}
			}
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (CurrentElementStateViewData)viewData;
			CurrentStateId = typedViewData.CurrentStateId;
		}

		/// <summary>
		/// Provides all RiaEntities that are used in the ViewModel and that should be observed.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (this.CurrentStateId != null)
			{
				yield return this.CurrentStateId;
			}
		}

		public CurrentElementStateViewModel()
			: base()
		{}
	}
}
