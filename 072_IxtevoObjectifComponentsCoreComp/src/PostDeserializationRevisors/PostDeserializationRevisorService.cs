using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationRevisors
{
  /// <summary>
  /// Finds the IPostDeserializationRevisor classes of the components and lets those meant for an
  /// element's type revise it after deserialization.
  /// </summary>
  public class PostDeserializationRevisorService
  {
    protected static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(PostDeserializationRevisorService));

    private static readonly List<IPostDeserializationRevisor> KnownRevisors = new List<IPostDeserializationRevisor>();

    /// <summary>
    /// Init failures are logged and swallowed, leaving the revisor list empty.
    /// </summary>
    static PostDeserializationRevisorService()
    {
      try
      {
        foreach (TypeInfo revisor in AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(IPostDeserializationRevisor) }, new[] { AssemblySearchOption.ComponentsDirectories, AssemblySearchOption.ApplicationDirectory }))
        {
          KnownRevisors.Add((IPostDeserializationRevisor)revisor.InvokeDefaultConstructor());
        }
      }
      catch (Exception ex)
      {
        Logger.Error(ex);
      }
    }

    /// <summary>
    /// Calling this forces the static constructor to run, which triggers the assembly scan.
    /// </summary>
    public static void ForceInitialize()
    {
      // don't do anything, static ctor gets called automatically
    }

    public static void Revise(RiaSession session, Object element)
    {
      if (element == null)
        return;

      foreach (var revisor in KnownRevisors.Where(r => r.IsAvailableForType(element.GetType())))
      {
        revisor.Revise(session, element);
      }
    }
  }
}
