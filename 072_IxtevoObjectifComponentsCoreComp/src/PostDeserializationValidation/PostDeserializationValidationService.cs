/*
 * Finds every exported non-abstract IPostDeserializationValidation class in the component and
 * application directories once, in the static constructor. Validate then runs those that fit an
 * element's runtime type and joins their messages. Types are found eagerly but instantiated lazily
 * on the first GetValidations call. If discovery throws, the error is logged and the list stays
 * empty, so Validate returns null for every element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationValidation
{
  public class PostDeserializationValidationService
  {
    protected static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(PostDeserializationValidationService));

    private static readonly IList<TypeInfo> KnownValidationInfos = new List<TypeInfo>();
    private static readonly Dictionary<String, IPostDeserializationValidation> KnownValidationsByFullName = new Dictionary<String, IPostDeserializationValidation>();

    private static readonly Object KnownValidationsLockObject = new Object();

    static PostDeserializationValidationService()
    {
      try
      {
        Init();
      }
      catch (Exception ex)
      {
        Logger.Error(ex);
      }
    }


    /// <summary>
    /// Calling this touches the class and so runs the static constructor, letting type discovery
    /// happen at a chosen moment rather than on the first validation.
    /// </summary>
    public static void ForceInitialize()
    {
      // don't do anything, static ctor gets called automatically
    }

    private static void Init()
    {
      TypeInfo[] knownValidations = AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(IPostDeserializationValidation) }, new[] { AssemblySearchOption.ComponentsDirectories, AssemblySearchOption.ApplicationDirectory }).ToArray();

      foreach (TypeInfo validation in knownValidations)
      {
        lock (KnownValidationsLockObject)
          KnownValidationInfos.Add(validation);
      }
    }

    public static IEnumerable<IPostDeserializationValidation> GetValidations(Type contextType)
    {
      foreach (TypeInfo info in KnownValidationInfos)
      {
        // Instances are cached by full type name, so later calls reuse one validator object per
        // type.
        if (!KnownValidationsByFullName.ContainsKey(info.Type.FullName))
        {
          lock (KnownValidationsLockObject)
            KnownValidationsByFullName[info.Type.FullName] = (IPostDeserializationValidation)info.InvokeDefaultConstructor();
        }
      }

      // Filtering uses the element's runtime type, so a validator typed on an interface applies to
      // every implementing class.
      return KnownValidationsByFullName.Values.Where(propertyInstance => propertyInstance.IsAvailableForType(contextType));
    }

    public static String Validate(RiaSession session, Object element)
    {
      if (element == null)
        return null;

      // For example, an IElement with an empty name and no owner gets both the name and owner
      // messages, joined by one space; null or empty results are dropped, and no messages at all
      // gives null.
      var validations = GetValidations(element.GetType()).Select(v => v.Validate(session, element)).Where(msg => !String.IsNullOrEmpty(msg)).ToList();

      if (!validations.Any())
        return null;

      return String.Join(" ", validations);
    }
  }
}
