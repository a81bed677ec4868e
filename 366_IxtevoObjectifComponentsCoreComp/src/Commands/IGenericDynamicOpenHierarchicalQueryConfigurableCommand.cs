/*
 * Declares a configurable generic command that opens hierarchical queries. Implementations build
 * one command per query, derive a command id from the query id and stereotype name, and recover
 * the query id from such a command id. They also supply the localization string of a built
 * command.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands
{
	using RiaFramework.RiaViewData;
	using RiaFramework.RiaViewModel;
	using RiaFramework.RiaViewModel.Commands;

	public interface IGenericDynamicOpenHierarchicalQueryConfigurableCommand
		: IConfigurableCommand
		, IGenericDynamicViewModelCommandExtension
	{
		DynamicProceedToNextViewCmd GetDynamicQueryCommand(
			ViewModel contextViewModel,
			EntityId devianceEntityId,
			EntityId hierarchicalQueryEntityId,
			string stereoTypeNameOfDynamicHierarchicalQuery,
			string hierarchicalQueryName = null);

		string ConstructCommandId(
			EntityId dynamicHierarchicalQueryId,
			string stereoTypeNameOfDynamicHierarchicalQuery);
		
		string GetDynamicHierarchicalQueryIdFromCommandId(string commandId);
		
		string GetCommandLocalizationString(DynamicProceedToNextViewCmd commandToLocalize);
	}
}
