/*
 * Hooks into the pre-update and validation of ConfigurableAiAssistant entities. OnUpdate clears
 * ApiAssistantId when any of four configuration properties changes. OnValidate checks the storage
 * location against the target stereo type and returns a message key when the check fails.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Event;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.Extensions
{
  /// <summary>
  /// The server side extension implementation of the <see cref="ConfigurableAiAssistant" /> change event.
  /// </summary>
  public class ConfigurableAiAssistantChangedExtensions : EntityExtensionBase<ConfigurableAiAssistant>
  {
    #region Public methods

    /// <inheritdoc />
    public override EntityExtensionType GetExtensionType()
    {
      // The two flags are combined with bitwise OR, so one extension registers for both pre-update
      // and validation.
      return EntityExtensionType.PreUpdate | EntityExtensionType.Validate;
    }

    /// <inheritdoc />
    public override void OnUpdate(ISession session, ConfigurableAiAssistant configurableAiAssistant, string propertyName)
    {
      // Clear the assistant id of the API when the configuration has changed
      if (propertyName == nameof(ConfigurableAiAssistant.ConfigurableAiAssistantTypeFullName)
          || propertyName == nameof(ConfigurableAiAssistant.ConfiguredInstruction)
          || propertyName == nameof(ConfigurableAiAssistant.GenerationTargetLanguage)
          || propertyName == nameof(ConfigurableAiAssistant.Name))
      {
        // Only these four property names reset the id; changes to other properties keep it.
        configurableAiAssistant.ApiAssistantId = null;
      }
    }

    /// <inheritdoc />
    public override string OnValidate(ISession session, ConfigurableAiAssistant configurableAiAssistant)
    {
      string result = string.Empty;

      var riaSession = session.GetRiaSession();

      var owningParent = configurableAiAssistant.AiAssistantStorageLocation;
      // A null storage location skips the owner check, so validation passes.
      if (owningParent != null && !DeriveElementsFromElementAssistant.IsValidOwner(riaSession, owningParent, configurableAiAssistant.TargetElementStereoType))
      {
        // The format string has no placeholders, so the key is returned unchanged.
        result = string.Format("_MESSAGE_|AiAssistant_ConfiguredOwnerNotValid");
      }

      return result;
    }

    #endregion
  }
}
