/*
 * Offers one dynamic run-extension command for each extension available on each element in the
 * current context. IsValidContext and ShowDynamicCommands decide whether an entity id qualifies,
 * and the GetDynamicCommands overloads filter ids that way. InternallyGetDynamicCommands then asks
 * the extension service which extensions each element has. BuildDynamicCommands turns every
 * element-extension pair into a command through InitDynamicCommand. GetExtensionCommand builds a
 * single such command directly, skipping both the context check and the service query, while the
 * virtual members let a subclass change access, menu settings and command building.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    public class RunExtensionConfigurableCommandExtension : IGenericDynamicRunExtensionConfigurableCommand
    {
        public CommandExtensionKind CommandExtensionKind => CommandExtensionKind.Dynamic;

        public int CommandPosition => 1;

        public string ContextMenuGroupKey => string.Empty;

        public virtual AccessKind ContextRequiredAccessKind => AccessKind.List;

        public bool CreateSubMenu => false;

        public string EntityType => "*";

        public DynamicViewModelCommandExecutionContext ExecutionContext => DynamicViewModelCommandExecutionContext.None;

        public string GroupName => string.Empty;

        public bool LoadSubItemsLazy => false;

        /// <summary>
        /// Derived from the runtime type, so each subclass gets its own name without overriding
        /// this property.
        /// </summary>
        public string Name => GetType().FullName;

        public string NoLazySubItemsMessage => string.Empty;

        public virtual bool RequiresEqualityAccessKindCheck => false;

        public virtual bool ShowInContextMenu => false;

        public virtual bool ShowInExtendedContextMenuOnly => false;

        public string SubMenuName => LocalizationService.Localize("DynamicMenuHeader_RunExtension");

        public bool SupportSharedContextMenuGroup => false;

        public long Weight => 1L;

        public string DevianceSubMenuName { get; }

        public string GetSubMenuIconName()
        {
            return string.Empty;
        }

        public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            return string.Empty;
        }

        /// <summary>
        /// An empty array returned as IList&lt;string&gt; is fixed-size, so a caller that tries to
        /// add to it gets a NotSupportedException; a subclass can override this to supply entries.
        /// </summary>
        public virtual IList<string> GetBlacklistedEntityTypes()
        {
            return new string[0];
        }

        public virtual IList<string> GetContextViewModelTypes()
        {
            return new string[0];
        }

        public bool IsValidContext(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            return ShowDynamicCommands(contextViewModel, devianceEntityId);
        }

        public bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // An explicit deviance id takes precedence; the context view model's own entity is
            // checked only when that id is null.
            var entityId = devianceEntityId ?? contextViewModel.EntityId;
            if (entityId == null)
            {
                return false;
            }
            // 1. Exclude everything but iElements
            if (entityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
            {
                return false;
            }
            // 2. Exclude states
            if (entityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
            {
                return false;
            }
            // 3. Only if the concrete element is of the given ElementType, ignore if defined as '*'
            if (EntityType != "*" && entityId.EntityTypeId != EntityType)
            {
                return false;
            }
            // The session-context test runs last, only after all the string tests have passed.
            if (CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(entityId) == false)
            {
                return false;
            }

            return true;
        }

        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // A null deviance id is resolved to the context view model's own entity, as
            // IsValidContext does.
            return (IsValidContext(contextViewModel, devianceEntityId))
                ? InternallyGetDynamicCommands(contextViewModel, new List<EntityId> { devianceEntityId ?? contextViewModel.EntityId })
                : Enumerable.Empty<DynamicViewModelCommand>();
        }

        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
        {
            // Each id is checked on its own, so a mix of valid and invalid ids yields commands for
            // the valid ones only. A null context view model makes every check fail and gives an
            // empty result.
            var entityIds = devianceEntityIds.Where(dei => IsValidContext(contextViewModel, dei)).ToList();
            if (entityIds.Count != 0)
            {
                return InternallyGetDynamicCommands(contextViewModel, entityIds);
            }
            IEnumerable<DynamicViewModelCommand> emptyList = new List<DynamicViewModelCommand>();
            return emptyList;
        }

        private IEnumerable<DynamicViewModelCommand> InternallyGetDynamicCommands(ViewModel contextViewModel, IList<EntityId> devianceEntityIds)
        {
            var simpleElementsViewModels = new List<SimpleElementViewModel>();
            foreach (var devianceEntityId in devianceEntityIds)
            {
                var simpleElement = new SimpleElementViewModel();
                // Each id is wrapped in its own element view model, which is the form in which the
                // ids are handed to the service operation below.
                simpleElement.Init(devianceEntityId, null);
                simpleElementsViewModels.Add(simpleElement);
            }

            // The result is cast with as, so a null result or a result of another type gives no
            // commands rather than an exception.
            var viewModel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionService", "QueryAvailableElementExtensions", contextViewModel, simpleElementsViewModels, Enumerable.Empty<ViewModel>(), false, null) as ElementsWithExtensionsViewModel;
            if (viewModel == null)
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }
            // Elements with no available extension are dropped. For example, given two elements
            // with three and zero extensions, only the first is kept and it yields three commands.
            var elementsWithDocumentTemplates = viewModel.ElementsWithExtensions.Where(aa => aa.AvailableExtensions.Count > 0).ToList();

            if (elementsWithDocumentTemplates.Count == 0)
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }
            return BuildDynamicCommands(contextViewModel, elementsWithDocumentTemplates);
        }

        /// <summary>
        /// Produces one command per element-extension pair, element by element in the order the
        /// service returned them. Overriding this changes how the filtered result becomes commands.
        /// </summary>
        protected virtual IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel contextViewModel, IList<ElementWithExtensionsViewModel> elementsWithDocumentTemplates)
        {
            IList<DynamicViewModelCommand> dynamicCommands = new List<DynamicViewModelCommand>();
            foreach (var elementsWithDocumentTemplate in elementsWithDocumentTemplates)
            {
                var devianceEntityId = elementsWithDocumentTemplate.EntityId;
                foreach (var docTemplate in elementsWithDocumentTemplate.AvailableExtensions)
                {
                    var docTemplateId = docTemplate.EntityId;
                    var docTemplateName = docTemplate.Name;

                    var dynamicCommand = InitDynamicCommand(contextViewModel, devianceEntityId, docTemplateId, docTemplateName);
                    dynamicCommands.Add(dynamicCommand);
                }
            }

            return dynamicCommands;
        }

        private DynamicViewModelCommand InitDynamicCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId extensionId, string extensionName)
        {
            // The inner command carries the extension id, the extension name as CommandName, and
            // the element it runs on. The outer command is keyed by the extension id's Id and
            // takes the inner command's DisplayNameFallback as its text.
            var userDefinedExtensionCommand = new UserDefinedProductlineExtensionCommand(null, extensionId) {CommandName = extensionName, DevianceContextEntityId = devianceEntityId};
            var dynamicCommand = new ProductlineExtensionDynamicViewModelCommand(extensionId.Id, userDefinedExtensionCommand.DisplayNameFallback, string.Empty, userDefinedExtensionCommand, devianceEntityId, null);
            return dynamicCommand;
        }

        /// <summary>
        /// Builds one command without IsValidContext or the service query, so the caller must
        /// already know the extension applies to the element. When no name is given, CommandName
        /// stays null.
        /// </summary>
        public DynamicViewModelCommand GetExtensionCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId extensionId, string extensionName = null)
        {
            return InitDynamicCommand(contextViewModel, devianceEntityId, extensionId, extensionName);
        }
    }
}
