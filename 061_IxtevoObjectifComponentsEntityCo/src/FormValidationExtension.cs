/*
 * Checks that a form that is not deleted has a name and a context stereotype. It returns at most
 * one message key, testing the name first, or an empty string when both are present.
 */
using NHibernate;
using NHibernate.Criterion;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public class FormValidationExtension : EntityExtensionBase<Form>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validate;
    }

    public override string OnValidate(ISession session, Form form)
    {
      string messageOutput = "";

      if (!form.IsEntityDeleted)
      {
        // Null and empty names are both rejected. If the name is missing, the stereotype is not
        // checked, so only one problem is reported at a time.
        if (string.IsNullOrEmpty(form.Name))
        {
          messageOutput = string.Format("_MESSAGE_|FormValidationExtension_NameIsNullOrEmpty");
        }
        else if (form.ContextStereoType == null)
        {
          messageOutput = string.Format("_MESSAGE_|FormValidationExtension_ContextStereoTypeIsNull");
        }
      }

      return messageOutput;
    }
  }
}
