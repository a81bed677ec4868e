/*
 * Wraps two server operations on the dashboard service that save a dialog's item and return the
 * refreshed dashboard. Both send the dialog as the operation's model, with the dialog and the
 * window as parent models. Each returns null when the result is not a DashBoardWindowModel.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services
{
	using System.Collections.Generic;

	using Ixtevo.RiaFramework.RiaViewModel;

	public class DashBoardItemQueryService
	{
		private const string ServiceId = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardService";

		public static DashBoardWindowModel UpdateItemAndQueryDashboard(ViewModel dialogModel, DashBoardWindowModel windowModel)
		{
			var parentModels = new List<ViewModel> { dialogModel, windowModel };
			return ViewModelService.ExecuteOperation(ServiceId, "UpdateItemAndQueryDashboard", dialogModel, parentModels, null, false, null) as DashBoardWindowModel;
		}
		
		public static DashBoardWindowModel InsertItemAndQueryDashboard(ViewModel dialogModel, DashBoardWindowModel windowModel)
		{
			var parentModels = new List<ViewModel> { dialogModel, windowModel };
			return ViewModelService.ExecuteOperation(ServiceId, "InsertItemAndQueryDashboard", dialogModel, parentModels, null, false, null) as DashBoardWindowModel;
		}
	}
}
