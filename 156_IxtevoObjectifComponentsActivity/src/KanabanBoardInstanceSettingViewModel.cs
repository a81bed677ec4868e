/*
 * Mirrors the Kanban board instance settings held in KanabanBoardInstanceSettingViewData: a view
 * id, a flag to show only associated requirements, and a sorting kind. The sorting kind is kept
 * both as a long and as a KanbanBoardRequirementsSortingKind. Every public setter acts only when
 * the value differs; it stores the value, reruns the whole validation pass and then raises its
 * change notification. The enum setter also writes the long, but the long setter does not write
 * the enum, so the long is what CopyToViewData writes back for both.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(KanabanBoardInstanceSettingViewData))]
	public class KanabanBoardInstanceSettingViewModel : ValidatingViewModel
	{
		public KanabanBoardInstanceSettingViewModel()
		{
		}

		protected override void Validate()
		{
			ValidateViewUuid();
			ValidateOnlyShowAssociatedRequirements();
			ValidateSortingKind();
			ValidateSortingKindAsEnum();
		}

		private string _viewUuid;

		public string ViewUuid
		{
			get { return _viewUuid; }
			set
			{
				if (_viewUuid != value)
				{
					var oldValue = _viewUuid;
					_viewUuid = value;
					Validate();
					FirePropertyChanged("ViewUuid");
				}
			}
		}

		private void ValidateViewUuid()
		{
			string errorMessage = null;
			SetValidationError("ViewUuid", errorMessage);
		}

		/// <summary>
		/// SortingKind is assigned after SortingKindAsEnum because the enum setter overwrites
		/// SortingKind, and this later line restores the stored long. If the data holds an enum
		/// whose long value is 2 and a SortingKind of 3, the result is SortingKind 3 while
		/// SortingKindAsEnum keeps its enum value.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (KanabanBoardInstanceSettingViewData) viewData;
			ViewUuid = data.ViewUuid;
			OnlyShowAssociatedRequirements = data.OnlyShowAssociatedRequirements;
			SortingKindAsEnum = data.SortingKindAsEnum;
			SortingKind = data.SortingKind;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (KanabanBoardInstanceSettingViewData) viewData;
			data.ViewUuid = ViewUuid;
			data.OnlyShowAssociatedRequirements = OnlyShowAssociatedRequirements;
			data.SortingKind = SortingKind;
			// The enum is rebuilt from the long. In the example above, both fields of the view
			// data therefore leave with the value 3.
			data.SortingKindAsEnum = (KanbanBoardRequirementsSortingKind) SortingKind;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
		}

		private bool _onlyShowAssociatedRequirements;

		public bool OnlyShowAssociatedRequirements
		{
			get { return _onlyShowAssociatedRequirements; }
			set
			{
				if (_onlyShowAssociatedRequirements != value)
				{
					var oldValue = _onlyShowAssociatedRequirements;
					_onlyShowAssociatedRequirements = value;
					Validate();
					FirePropertyChanged("OnlyShowAssociatedRequirements");
				}
			}
		}

		private void ValidateOnlyShowAssociatedRequirements()
		{
			string errorMessage = null;
			SetValidationError("OnlyShowAssociatedRequirements", errorMessage);
		}

		private long _sortingKind;

		public long SortingKind
		{
			get { return _sortingKind; }
			set
			{
				if (_sortingKind != value)
				{
					var oldValue = _sortingKind;
					_sortingKind = value;
					Validate();
					FirePropertyChanged("SortingKind");
				}
			}
		}

		private void ValidateSortingKind()
		{
			string errorMessage = null;
			SetValidationError("SortingKind", errorMessage);
		}

		private KanbanBoardRequirementsSortingKind _sortingKindAsEnum;

		public KanbanBoardRequirementsSortingKind SortingKindAsEnum
		{
			get { return _sortingKindAsEnum; }
			set
			{
				if (_sortingKindAsEnum != value)
				{
					var oldValue = _sortingKindAsEnum;
					_sortingKindAsEnum = value;
					// Keeps the long in step. That setter runs its own Validate and raises its own
					// notification before this one continues.
					SortingKind = (long)value;
					Validate();
					FirePropertyChanged("SortingKindAsEnum");
				}
			}
		}

		private void ValidateSortingKindAsEnum()
		{
			string errorMessage = null;
			SetValidationError("SortingKindAsEnum", errorMessage);
		}
	}
}
