/*
 * Declares a configurable generic command for document templates. It builds a dynamic command per
 * template and generates a document within a conversation. It also maps between template ids and
 * command ids: ConstructCommandId builds an id from a template id and stereotype name, and
 * GetDynamicDocumentTemplateIdFromCommandId reads the template id back out.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands
{
	using RiaFramework.RiaViewData;
	using RiaFramework.RiaViewData.RiaConversation;
	using RiaFramework.RiaViewModel;
	using RiaFramework.RiaViewModel.Commands;

	public interface IGenericDynamicGenerateDocumentConfigurableCommand
		: IConfigurableCommand
		, IGenericDynamicViewModelCommandExtension
	{
		DynamicViewModelCommand GetDynamicDocumentTemplateCommand(
			ViewModel contextViewModel,
			EntityId devianceEntityId,
			EntityId documentTemplateEntityId,
			string stereoTypeNameOfDynamicDocumentTemplate,
			string documentTemplateName = null);

		ViewModel GenerateDocument(
			ViewModel contextViewModel,
			EntityId devianceEntityId,
			EntityId documentTemplateId,
			string contextStereoTpeName,
			ConversationData conversation);

		string ConstructCommandId(
			EntityId dynamicDocumentTemplateId,
			string stereoTypeNameOfDynamicDocumentTemplate);

		string GetDynamicDocumentTemplateIdFromCommandId(string commandId);

		string GetCommandLocalizationString(DynamicViewModelCommand commandToLocalize);
	}
}
