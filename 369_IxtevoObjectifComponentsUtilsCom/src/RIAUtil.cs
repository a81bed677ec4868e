/*
 * Follows stereotyped dependency relationships through a model to find an element's counterparts
 * in other layers, and builds C# type strings for generated code. Most lookups call
 * GetDependencies in one direction, filter on the dependency stereotype ("Transformed", "Binding",
 * "Query" and others) and on the stereotype of the element at the far end, and return the first
 * match or null. CreateTypeString ties several lookups together: an attribute bound to an entity
 * gets an id type, or a List of it, decided by walking its "QueryPath" relation ids through
 * IsListOfEntityIDs. Any other attribute gets a mapped semantic, PIM or enumeration type, and the
 * method imports the packages that type needs. QueryElement keeps one oid-to-element dictionary
 * per session under "ElementByOid", so every caller in that session shares the cached lookups. The
 * query-path helpers join ordered property references into comma-separated UUID strings, the same
 * shape that IsListOfEntityIDs splits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Assert = Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils
{
  /// <summary>
  /// Holds only static helpers and a constant; it has no instance state, so nothing needs setting
  /// up before the methods are called.
  /// </summary>
  public class RIAUtil
  {
    #region Constants

    private const string CS_FILE = "C# Source File";

    #endregion

    #region EntityUtils

    /// <summary>
    /// Gets the corresponding entity class of businssesView
    /// </summary>
    public static IClass GetEntity(IClass businessView)
    {
      // A null view throws at once instead of failing later inside the dependency loop.
      Assert.RejectWithException.IfNull(businessView, "BusinessView not found.");
      // Only outgoing dependencies count here, where the view is the client and the entity or
      // stereotype is the server.
      foreach( IDependsRelationship dep in businessView.GetDependencies( DependencyDirection.ELEMENT_AS_CLIENT ) )
      {
        // Other dependency stereotypes on the view are ignored, so a view that reaches an entity
        // only through them returns null.
        if( dep.StereoType.Name == "Query" || dep.StereoType.Name == "CmdDependency" )
        {
          string stereoTypeName = dep.ServerElement.StereoType.Name;
          // Direct case: the query or command dependency points straight at an entity class.
          if( stereoTypeName == "BusinessEntity" || stereoTypeName == "DomainEntity" )
          {
            return (IClass)dep.ServerElement;
          }

          // Indirect case: the server is a class stereotyped "Stereotype" that leads to an entity
          // through a chain of "StereotypeComposition" dependencies. The as-cast yields null for a
          // server that isn't an IClass, which skips the chain.
          IClass stereotype = dep.ServerElement as IClass;
          // Each step follows the first outgoing "StereotypeComposition". For example, view
          // -Query-> S1 -> S2 -> E, where S1 and S2 are Stereotype classes and E is a
          // DomainEntity, ends with stereotype = E.
          while( stereotype != null && stereotype.StereoType.Name == "Stereotype" )
          {
            IDependsRelationship stereotypeComposition = stereotype.GetDependencies( DependencyDirection.ELEMENT_AS_CLIENT ).FirstOrDefault( d => d.StereoType.Name == "StereotypeComposition" );
            // When the chain stops at a Stereotype class with no composition, that class is still
            // the candidate, so the check below fails and the outer loop moves on to the next
            // dependency.
            if( stereotypeComposition == null )
              break;
            stereotype = stereotypeComposition.ServerElement as IClass;
          }
          if( stereotype != null )
          {
            if( stereotype.StereoType.Name == "BusinessEntity" || stereotype.StereoType.Name == "DomainEntity" )
            {
              return stereotype;
            }
          }
        }
      }

      // Reached when no Query or CmdDependency leads to a BusinessEntity or DomainEntity.
      return null;
    }

    #endregion

    #region PIM model util methods

    /// <summary>
    /// Returns pim element of type ViewData which is the Transformed dependency of specified business view.
    /// </summary>
    public static IClass GetViewDataClass( IClass businessView )
    {
      IClass viewData =  null;
      // The ViewData class is the client of a "Transformed" dependency that points at the view, so
      // incoming dependencies are searched here. The first match wins and null means none was
      // found.
      foreach( IDependsRelationship dep in businessView.GetDependencies( DependencyDirection.ELEMENT_AS_SERVER ) )
      {
        if( dep.StereoType.Name == "Transformed" && dep.ClientElement.StereoType.Name == "ViewData" )
        {
          viewData = (IClass)dep.ClientElement;
          break;
        }
      }
      return viewData;
    }

    /// <summary>
    /// Returns pim element of type ViewDataService which is the Transformed dependency of specified business view.
    /// </summary>
    public static IClass GetViewDataServiceClass(IClass businessView)
    {
      IClass viewDataService = null;
      // Works the same way as GetViewDataClass, but the client must be stereotyped
      // "ViewDataService".
      foreach (IDependsRelationship dep in businessView.GetDependencies(DependencyDirection.ELEMENT_AS_SERVER))
      {
        if (dep.StereoType.Name == "Transformed" && dep.ClientElement.StereoType.Name == "ViewDataService")
        {
          viewDataService = (IClass)dep.ClientElement;
          break;
        }
      }
      return viewDataService;
    }


    /// <summary>
    /// Returns pim element of type ViewModel which is the Transformed dependency of specified business view.
    /// </summary>
    public static IClass GetViewModelClass(IClass businessView)
    {
      IClass viewModel = null;
      // Works the same way as GetViewDataClass, but the client must be stereotyped "ViewModel".
      foreach (IDependsRelationship dep in businessView.GetDependencies(DependencyDirection.ELEMENT_AS_SERVER))
      {
        if (dep.StereoType.Name == "Transformed" && dep.ClientElement.StereoType.Name == "ViewModel")
        {
          viewModel = (IClass)dep.ClientElement;
          break;
        }
      }
      return viewModel;
    }

    /// <summary>
    /// Returns pim element of type DomainEntityWrapper which is the Transformed dependency of specified business entity.
    /// </summary>
    public static IClass GetDomainEntityWrapperClass(IClass businessEntity)
    {
      IClass domainEntityWrapper = null;
      // Searches the entity's incoming "Transformed" dependencies for a client stereotyped
      // "DomainEntityWrapper". The first one found is returned, or null.
      foreach (IDependsRelationship dep in businessEntity.GetDependencies(DependencyDirection.ELEMENT_AS_SERVER))
      {
        if (dep.StereoType.Name == "Transformed" && dep.ClientElement.StereoType.Name == "DomainEntityWrapper")
        {
          domainEntityWrapper = (IClass)dep.ClientElement;
          break;
        }
      }
      return domainEntityWrapper;
    }

    /// <summary>
    /// Returns pim element of type NhClass which is the Transformed dependency of specified business entity.
    /// </summary>
    public static IClass GetNHibernateClass( IClass businessEntity )
    {
      IClass nHibernateClass = null;
      // Searches incoming "Transformed" dependencies for a client stereotyped "NHibernateClass".
      // Only the first is returned.
      foreach( IDependsRelationship dep in businessEntity.GetDependencies( DependencyDirection.ELEMENT_AS_SERVER ) )
      {
        if( dep.StereoType.Name == "Transformed" && dep.ClientElement.StereoType.Name == "NHibernateClass" )
        {
          nHibernateClass = (IClass)dep.ClientElement;
          break;
        }
      }
      return nHibernateClass;
    }

    /// <summary>
    /// Returns pim element of type EntityRevision which is the Transformed dependency of specified business entity.
    /// </summary>
    public static IClass GetNHibernateRevisionClass(IClass businessEntity)
    {
      IClass nHibernateClass = null;
      // Matches a client stereotyped "EntityRevision". Apart from that it works like
      // GetNHibernateClass.
      foreach (IDependsRelationship dep in businessEntity.GetDependencies(DependencyDirection.ELEMENT_AS_SERVER))
      {
        if (dep.StereoType.Name == "Transformed" && dep.ClientElement.StereoType.Name == "EntityRevision")
        {
          nHibernateClass = (IClass)dep.ClientElement;
          break;
        }
      }
      return nHibernateClass;
    }

    /// <summary>
    /// Returns pim class which is the Transformed dependency of the specified nhClass.
    /// </summary>
    public static IClass GetPimClass( IClass nHibernateClass )
    {
      IClass pim = null;
      // This is the reverse of GetNHibernateClass: the given class is the client and the entity is
      // the server. Only a "BusinessEntity" server matches; a DomainEntity is not returned.
      foreach( IDependsRelationship dep in nHibernateClass.GetDependencies( DependencyDirection.ELEMENT_AS_CLIENT ) )
      {
        if( dep.StereoType.Name == "Transformed" && dep.ServerElement.StereoType.Name == "BusinessEntity" )
        {
          pim = (IClass)dep.ServerElement;
          break;
        }
      }
      return pim;
    }

    #endregion

    #region PSM model with transformation dependency util methods

    /// <summary>
    /// Gets the dependend class.
    /// </summary>
    public static IClass GetDependedClass(IClass cls, params String[] acceptedPsmStereotypes)
    {
      IClass dependedClass = null;
      Assert.RejectWithException.IfNull(cls, "PIM class not found.");
      // The accepted stereotypes come from params. An empty argument list matches nothing, so the
      // method returns null.
      IList<string> acceptedStereotypes = new List<string>(acceptedPsmStereotypes);
      // Both directions are searched, so each dependency has to be checked to see which end is cls
      // before the opposite end is tested.
      foreach (IDependsRelationship dep in cls.GetDependencies(DependencyDirection.ELEMENT_AS_BOTH))
      {
        if (dep.StereoType.Name == "Transformed")
        {
          // Reference comparison: when cls is the client, the candidate is the server, and
          // otherwise cls is the server and the candidate is the client.
          if (dep.ClientElement == cls)
          {
            // Uses continue rather than break, so a non-matching outgoing transformation still
            // lets the later dependencies be examined.
            if (!acceptedStereotypes.Contains(dep.ServerElement.StereoType.Name))
              continue;
            dependedClass = (IClass)dep.ServerElement;
            break;
          }
          else
          {
            if (acceptedStereotypes.Contains(dep.ClientElement.StereoType.Name))
            {
              dependedClass = (IClass)dep.ClientElement;
              break;
            }
          }
        }
      }
      return dependedClass;
    }

    #endregion

    #region UUID/OID and StereoType
    
    public static bool IsWritableBusinessView(IClass businessView)
    {
      Assert.RejectWithException.IfNull(businessView, "BusinessView not found.");
      // Exact, case-sensitive string match on the "AccessMode" property. Any other value,
      // including an empty one, counts as not writable.
      return businessView.GetPropertyValueAsString("AccessMode") == "Query and Save";
    }

    public static IAttribute GetEntityAttribute( IAttribute viewAttribute)
    {
      IAttribute entityAttribute = null;
      // Follows outgoing "Binding" dependencies. It differs from GetBoundedEntity because here the
      // binding must point at an attribute of an entity rather than at the entity class.
      foreach( IDependsRelationship dep in viewAttribute.GetDependencies( DependencyDirection.ELEMENT_AS_CLIENT ) )
      {
        if( dep.StereoType.Name == "Binding" )
        {
          // The cast below is reached only after this stereotype check, so it applies only to
          // Attribute or FileStreamAttribute servers.
          if( dep.ServerElement.StereoType.Name == "Attribute" || dep.ServerElement.StereoType.Name == "FileStreamAttribute")
          {
            string stereoTypeName = ((IAttribute)dep.ServerElement).Parent.StereoType.Name;
            if( stereoTypeName == "BusinessEntity" || stereoTypeName == "DomainEntity" )
            {
              entityAttribute = (IAttribute)dep.ServerElement;
              break;
            }
          }
        }
      }
      return entityAttribute;
    }

    public static IClassProperty GetViewDataProperty(IElement element)
    {
      // Unlike most lookups here, a null element is tolerated and yields null.
      if (element == null)
      {
        return null;
      }
      IClassProperty viewDataProperty = null;
      foreach (IDependsRelationship dep in element.GetDependencies(DependencyDirection.ELEMENT_AS_SERVER))
      {
        // The short-circuit && makes sure the IClassProperty cast runs only once the client is
        // known to be a "Property". The property must also belong to a ViewData class.
        if (dep.StereoType.Name == "Transformed" && dep.ClientElement.StereoType.Name == "Property" && ((IClassProperty)dep.ClientElement).Parent.StereoType.Name == "ViewData")
        {
          viewDataProperty = (IClassProperty)dep.ClientElement;
          break;
        }
      }
      return viewDataProperty;
    }
   
    /// <summary>
    /// Returns <see langword="true"/> if the specified <see cref="IAttribute"/> element has been transformed.
    /// <para/>
    /// This means the psm-attribute named <paramref name="viewAttribute"/> has a transformation-dependency to a pim-objekt
    /// be of type <see cref="IClassProperty"/>.
    /// </summary>
    public static bool CheckViewAttributeWasTransformed(IAttribute viewAttribute)
    {
      // A view attribute counts as transformed exactly when GetViewDataProperty finds a ViewData
      // property produced from it.
      return GetViewDataProperty(viewAttribute) != null;
    }

    /// <summary>
    /// Returns <see langword="true"/> if the specified <see cref="IClassProperty"/> element has been transformed.
    /// <para/>
    /// This means the psm-property named <paramref name="viewDataProperty"/> has a transformation-dependency to a pim-objekt
    /// be of type <see cref="IClassProperty"/>.
    /// </summary>
    public static bool CheckViewDataAttributeWasTransformed(IClassProperty viewDataProperty)
    {
      bool wasTransformed = false;
      // Any outgoing "Transformed" dependency is enough, whatever the stereotype of its target.
      foreach (IDependsRelationship dep in viewDataProperty.GetDependencies(DependencyDirection.ELEMENT_AS_CLIENT))
      {
        if (dep.StereoType.Name == "Transformed")
        {
          wasTransformed = true;
          break;
        }
      }
      return wasTransformed;
    }

    /// <summary>
    /// Returns <see langword="true"/> if the <see cref="IAttribute"/> exists a binding-dependency targeting a <em>businessEntityType</em>.
    /// </summary>
    public static bool IsBoundedToEntity(IAttribute viewAttribute)
    {
      return GetBoundedEntity(viewAttribute) != null;
    }

    /// <summary>
    /// If the <see cref="IAttribute"/> exists a binding-dependency targeting a <em>businessEntityType</em> -> returns it. Otherweise it returns <see langword="null"/>.
    /// </summary>
    public static IClass GetBoundedEntity(IAttribute viewAttribute)
    {
      // Only a "Binding" whose server is the entity class itself qualifies. The first such
      // dependency is returned.
      foreach (IDependsRelationship dep in viewAttribute.GetDependencies(DependencyDirection.ELEMENT_AS_CLIENT))
      {
        if (dep.StereoType.Name == "Binding")
        {
          string stereoTypeName = dep.ServerElement.StereoType.Name;
          if (stereoTypeName == "BusinessEntity" || stereoTypeName == "DomainEntity")
          {
            return (IClass)dep.ServerElement;
          }
        }
      }
      return null;
    }


    /// <summary>
    /// Resolves one relation id against the entity's aggregations (both ends), associations (both
    /// ends) and generalisations. It moves the ref entity to the element at the far end and reports
    /// whether that end has multiple cardinality.
    /// </summary>
    public static bool IsMultipleCardinalityRelation(string relationId, ref IClass businessEntity)
    {
      bool isMulCard = false;
      IClass newBusinessEntity = null;

      // No loop breaks early, and later loops overwrite earlier matches. If one id shows up in
      // several collections, the last collection searched decides both outputs.
      foreach (IAggregation ag in businessEntity.Parts)
      {
        if (ag.Uuid.ToString() == relationId)
        {
          newBusinessEntity = ag.Part;
          isMulCard = Util.IsMultipleCardinality(ag.PartCardinality);
        }
      }

      foreach (IAggregation ag in businessEntity.Containers)
      {
        if (ag.Uuid.ToString() == relationId)
        {
          newBusinessEntity = ag.Container;
          isMulCard = Util.IsMultipleCardinality(ag.ContainerCardinality);
        }
      }

      foreach (IAssociation ass in businessEntity.FirstClasses)
      {
        if (ass.Uuid.ToString() == relationId)
        {
          newBusinessEntity = ass.FirstClass;
          isMulCard = Util.IsMultipleCardinality(ass.FirstCardinality);
        }
      }

      foreach (IAssociation ass in businessEntity.SecondClasses)
      {
        if (ass.Uuid.ToString() == relationId)
        {
          newBusinessEntity = ass.SecondClass;
          isMulCard = Util.IsMultipleCardinality(ass.SecondCardinality);
        }
      }

      foreach (IGeneralisation gen in businessEntity.SuperTypes)
      {
        if (gen.Uuid.ToString() == relationId)
        {
          newBusinessEntity = gen.SuperClass;
          // A generalisation hop never counts as multiple cardinality.
          isMulCard = false;
        }
      }

      // The caller's variable is always replaced, and it becomes null when relationId matched
      // nothing.
      businessEntity = newBusinessEntity;

      return isMulCard;
    }

    public static bool IsListOfEntityIDs(IClass businessEntity, string oidPath)
    {
      // Consumes the comma-separated path one relation id at a time. It returns false for a null
      // or empty path, or when no hop is multiple.
      while (!String.IsNullOrEmpty(oidPath))
      {
        string relationId;

        if (oidPath.Contains(","))
        {
          // For example, "a,b,c" gives relationId "a" and leaves "b,c". The +1 on the next line
          // also removes the comma.
          relationId = oidPath.Substring(0, oidPath.IndexOf(','));
          oidPath = oidPath.Remove(0, relationId.Length + 1);
        }
        else
        {
          relationId = oidPath;
          oidPath = "";
        }

        // businessEntity moves along the path through the ref parameter, so each id is resolved
        // against the entity reached by the previous hop. The first multiple-cardinality hop makes
        // the whole path a list.
        if (IsMultipleCardinalityRelation(relationId, ref businessEntity))
          return true;
      }

      return false;
    }
    #endregion

    /// <summary>
    /// Returns <see langword="true"/> if the <paramref name="relationOID"/> is a OID of a composition, association or generalization.
    /// The relation must near point to a <em>bussinesEntity</em> and far reference <em>domainEntities</em>.
    /// </summary>
    public static bool IsRelationFromEntityToDomainEntity(RiaSession session, Project project, string relationOID)
    {
      bool result = false;
      // A path with more than one relation id is never resolved and yields false.
      if (!relationOID.Contains(","))
      {
        // Goes through the session cache. A null or unrecognised element falls through every
        // is-check and leaves the result false.
        object element = QueryElement(session, project, relationOID);
        if (element is IAggregation)
        {
          IAggregation agg = (IAggregation)element;
          // Direction matters: the container must be the BusinessEntity and the part the
          // DomainEntity.
          result = agg.Container.StereoType.Name == "BusinessEntity" && agg.Part.StereoType.Name == "DomainEntity";
        }
        else if (element is IAssociation)
        {
          IAssociation assoc = (IAssociation)element;
          string stereoType1 = assoc.FirstClass.StereoType.Name;
          string stereoType2 = assoc.SecondClass.StereoType.Name;
          // Associations have no direction here, so either end may be the BusinessEntity.
          result = (stereoType1 == "BusinessEntity" && stereoType2 == "DomainEntity") || (stereoType1 == "DomainEntity" && stereoType2 == "BusinessEntity");
        }
        else if (element is IGeneralisation)
        {
          IGeneralisation generalitsation = (IGeneralisation)element;
          // Only a BusinessEntity superclass with a DomainEntity subclass qualifies.
          result = generalitsation.SuperClass.StereoType.Name == "BusinessEntity" && generalitsation.SubClass.StereoType.Name == "DomainEntity";
        }
      }
      return result;
    }

    public static string CreateTypeString(RiaSession session, Project project, string sourceTypeName, IAttribute source, IClass targetClass, string signatureWithoutAssignment, string typeEntityID)
    {
      // An attribute bound directly to an entity becomes the id type. It becomes "List<" +
      // typeEntityID + ">" when its query path, walked from the owning view's entity, crosses a
      // multiple-cardinality relation.
      if (IsBoundedToEntity(source))
      {
        if (!IsListOfEntityIDs(GetEntity(source.Parent), source.GetPropertyValueAsString("QueryPath")))
          return typeEntityID;
        return "List<" + typeEntityID + ">";
      }

      //remove comments
      signatureWithoutAssignment = Regex.Replace(signatureWithoutAssignment, "(//.*(\\n)?)|(/\\*(.|\\n)*?\\*/)", String.Empty);

      CSharpTypeMapper typeMapper = new CSharpTypeMapper();
      IPackage semanticTypesPackage = project.LocatePackage("SemanticTypes");

      //remove type parameters
      int nestedBracketIndex = sourceTypeName.IndexOf('<');
      // For example, "Range<Date>" becomes "Range", which is then trimmed and looked up by name in
      // the "SemanticTypes" package.
      string sourceTypeWithoutBrackets = (nestedBracketIndex != -1) ? sourceTypeName.Substring(0, nestedBracketIndex) : sourceTypeName;

      //check if semantic-type
      string targetTechnicalName = "";
      IType semanticType = semanticTypesPackage.Classes.FirstOrDefault(cls => cls.Name == sourceTypeWithoutBrackets.Trim());
      IType targetType = null;
      // Anything that is not a semantic class has its type resolved from the attribute's model
      // type. There are three cases: PIM class, enumeration, or no type at all.
      if (semanticType == null || !Util.IsSemanticType((IClass)semanticType))
      {
        if (source.Type != null && !(source.Type is IEnumeration))
        {
          // A non-enumeration model type must live in a PIM package. Its target is then
          // targetClass itself, which must not be null.
          Assert.RejectWithException.IfFalse(IsPIMType(project, source.Type), $"Failed to transform {sourceTypeName}: <<Attribute>> can only be used with a semantic type or a pim type.");
          Assert.RejectWithException.IfNull(targetClass, $"Failed to transform {sourceTypeName}: <<Attribute>> no target class found.");
          targetTechnicalName = targetClass.TechnicalName;
          targetType = targetClass;
        }
        else if (source.Type is IEnumeration)
        {
          // An enumeration maps to its transformed PSM enumeration, and that enumeration's package
          // is imported into targetClass's package.
          IEnumeration target = GetPsmEnumerationAndImportParentPackage(session, source.Type, targetClass);
          targetTechnicalName = target.GetNamespaceName();
          targetType = target;
        }
        else
        {
          // Reached when the attribute has no model type.
          Assert.RejectWithException.Always($"failed to get psm-type for type'{sourceTypeName}'");
        }
      }
      else
      {
        // The semantic "Key" type always becomes the caller-supplied entity id type, without
        // mapping or wrapping.
        if (semanticType.TechnicalName == "Key")
          return typeEntityID;

        targetTechnicalName = typeMapper.GetTechnicalType(semanticType);
        // If no model type has the mapped name, the mapped name is returned as it is, with no
        // import and no generic handling. It is still subject to the Nullable check below.
        IType newTargetType = project.LocateType(targetTechnicalName);

        if (newTargetType != null)
        {
          IPackage targetPackage = targetClass.GetEnclosingPackage();
          //import parent package if type is in another package
          if (!targetTechnicalName.StartsWith(targetPackage.GetNamespaceName()))
            targetTechnicalName = newTargetType.GetNamespaceName();
          // The type import is created whether or not the name was replaced above.
          targetPackage.CreateTypeImport(session, newTargetType);

          //generic types
          if (semanticType.IsGeneric() && newTargetType.IsGeneric() && semanticType.TypeParameters.Count > 0)
          {
            int countOfTypeParameter = semanticType.TypeParameters.Count;
            // PIM and PSM generic types must have the same parameter count, or the method throws.
            Assert.RejectWithException.IfFalse(countOfTypeParameter.Equals(newTargetType.TypeParameters.Count), $"Failed to transform {sourceTypeName}: PIM and PSM types have a different number of type parameters.");

            //get TypeParameters
            Regex regex = new Regex("^[^<]*<(?<typeParameters>.+)>");
            Match typeParameterMatch = regex.Match(signatureWithoutAssignment);
            string typeParameters = typeParameterMatch.Groups["typeParameters"].Value;

            string targetTypeParameters = "";
            int numberOfOpenTypeParameters = 0;
            string currentTypeParameter = "";
            // Pieces split on commas are joined again until '<' and '>' balance. For "Pair<A, B>,
            // C", the piece "Pair<A" leaves one bracket open, " B>" closes it, and "Pair<A, B>" is
            // handled as one parameter.
            foreach (string typeParameter in typeParameters.Split(','))
            {
              // Split(c).Length is the number of c characters plus one. The two +1 terms cancel,
              // so the counter grows by the piece's '<' count minus its '>' count.
              numberOfOpenTypeParameters += typeParameter.Split('<').Length;
              numberOfOpenTypeParameters -= typeParameter.Split('>').Length;
              currentTypeParameter += "," + typeParameter;
              if (numberOfOpenTypeParameters == 0)
              {
                if (currentTypeParameter.Contains("<"))
                {
                  currentTypeParameter = currentTypeParameter.TrimStart(',');
                  // A nested generic parameter is converted by calling this method recursively,
                  // with the parameter text serving as both type name and signature.
                  targetTypeParameters += "," + CreateTypeString(session, project, currentTypeParameter, source, targetClass, currentTypeParameter, typeEntityID);
                }
                else
                {
                  IClass typeParameterPimSemanticClass = null;
                  // This is a single-piece parameter, so typeParameter and the accumulated text
                  // match. It must name a class in SemanticTypes, or an exception is thrown.
                  if (semanticTypesPackage.Classes.TryGetItem(typeParameter.Trim(), out typeParameterPimSemanticClass))
                  {
                    string typeParameterTargetTechnicalName;
                    if (typeParameterPimSemanticClass.TechnicalName == "Key")
                    {
                      typeParameterTargetTechnicalName = typeEntityID;
                    }
                    else
                    {
                      typeParameterTargetTechnicalName = typeMapper.GetTechnicalType(typeParameterPimSemanticClass);
                    }
                    targetTypeParameters += "," + typeParameterTargetTechnicalName;
                  }
                  else
                  {
                    throw new Exception($"No Class found for type {typeParameter.Trim()}.");
                  }
                }
                currentTypeParameter = "";
              }
            }
            // The joined parameters are wrapped in angle brackets. A trailing space is also
            // appended to the result.
            targetTechnicalName += "<" + targetTypeParameters.TrimStart(',') + "> ";
          }
        }
      }

      //wrap nullable value types
      if ((GetEntityAttribute(source) ?? source).GetPropertyValueAsBool("Nullable"))
      {
        // A known target type is checked directly. Semantic-type results leave targetType null and
        // are checked by name through the project on the next branch.
        if (targetType != null && CSharpTypeMapper.TypeIsNullable(targetType))
          targetTechnicalName = $"Nullable<{targetTechnicalName}>";
        else if (CSharpTypeMapper.TypeIsNullable(project, targetTechnicalName))
          targetTechnicalName = $"Nullable<{targetTechnicalName}>";
      }
      return targetTechnicalName;
    }

    public static bool IsPIMType(Project project, IType typeToTest)
    {
      // Semantic types never count as PIM types, even when they sit in a PIM package.
      if (typeToTest is IClass && (Util.IsSemanticType((IClass)typeToTest)))
      {
        return false;
      }

      IPackage enclosingPackage = typeToTest.GetEnclosingPackage();
      // A type without an enclosing package throws, with its technical name in the message.
      Assert.RejectWithException.IfNull(enclosingPackage, "Type has to be defined in a package (" + typeToTest.TechnicalName + ")");

      return enclosingPackage.IsPimPackage();
    }

    private static IEnumeration GetPsmEnumerationAndImportParentPackage(RiaSession session, IType pimEnumerationType, IClass targetClass)
    {
      // The as-cast turns a non-enumeration into null, which then makes GetPsmEnumeration throw.
      IEnumeration pimEnumeration = pimEnumerationType as IEnumeration;
      IEnumeration targetType = GetPsmEnumeration(pimEnumeration);
      Assert.RejectWithException.IfNull(targetType, $"Failed to find psm-enumeration-type for {pimEnumerationType.Name}.");
      IPackage targetPackage = targetType.GetEnclosingPackage();
      // Imports the enumeration's package into the target class's package so that the returned
      // namespace name can be referenced there.
      targetClass.GetEnclosingPackage().CreatePackageImport(session, targetPackage);

      return targetType;
    }
        
    public static IEnumeration GetPsmEnumeration(IEnumeration pimEnumeration)
    {
      IEnumeration psmEnumeretion = null;

      Assert.RejectWithException.IfNull(pimEnumeration, "Enumeration not found.");
      // The PSM enumeration is the client of an incoming "Transformed" dependency. Either
      // "Enumeration" or "ModelEnumeration" is accepted, and the first match is returned.
      foreach (IDependsRelationship dep in pimEnumeration.GetDependencies(DependencyDirection.ELEMENT_AS_SERVER))
      {
        string stereoTypeName = dep.ClientElement.StereoType.Name;
        if (dep.StereoType.Name == "Transformed")
        {
          if (stereoTypeName == "Enumeration" || stereoTypeName == "ModelEnumeration")
          {
            psmEnumeretion = (IEnumeration)dep.ClientElement;
            break;
          }
        }
      }

      return psmEnumeretion;
    }

    public static string GetExtensRelationshipQueryPathReferenceListAsString(ClassExtendsRelationship element, string propertyName)
    {
      // The property is found by the name of its property type, not by its value.
      var property = element.AllProperties.FirstOrDefault(p => p.PropertyType.Name == propertyName);

      if (property == null)
        return String.Empty;

      // A property that exists but is not an XHTML property is treated as a model error and
      // throws.
      if (property.PropertyType.Type != PropertyTypeType.PTT_XHTMLPROPERTY)
        throw new Exception(String.Format("Property '{0}' must have the property type of type '{1}.", propertyName, PropertyTypeType.PTT_XHTMLPROPERTY));

      // A property that exists but has no references yields the literal "Extension". A missing
      // property yields an empty string.
      if (property.ElementPropertyReferences.Count == 0)
        return "Extension";

      // References are sorted by Position and their UUIDs joined with commas. For example,
      // positions 2 and 1 holding U2 and U1 give "U1,U2".
      return property.ElementPropertyReferences.OrderBy(p => p.Position).Aggregate("", (s, t) =>
      {
        if (!String.IsNullOrEmpty(s))
          return s + "," + t.ReferencedElement.Uuid.ToString();
        else
          return t.ReferencedElement.Uuid.ToString();
      });
    }

    /// <summary>
    /// Returns the references themselves, sorted by Position, instead of a joined string. Both a
    /// missing property and an empty one give an empty list, never null.
    /// </summary>
    public static IList<ElementPropertyReference> GetExtendsRelationshipQueryPathReferences(ClassExtendsRelationship element, string propertyName)
    {
      IList<ElementPropertyReference> result = new List<ElementPropertyReference>();

      var property = element.AllProperties.FirstOrDefault(p => p.PropertyType.Name == propertyName);

      if (property == null)
        return result;

      if (property.PropertyType.Type != PropertyTypeType.PTT_XHTMLPROPERTY)
        throw new Exception(String.Format("Property '{0}' must have the property type of type '{1}.", propertyName, PropertyTypeType.PTT_XHTMLPROPERTY));

      if (property.ElementPropertyReferences.Count == 0)
        return result;

      result = property.ElementPropertyReferences.OrderBy(p => p.Position).ToList();

      return result;
    }

    public static string GetViewCompositionQueryPathReferenceListAsString(IAggregation element, string propertyName)
    {
      var property = element.AllProperties.FirstOrDefault(p => p.PropertyType.Name == propertyName);

      if (property == null)
        return String.Empty;

      if (property.PropertyType.Type != PropertyTypeType.PTT_XHTMLPROPERTY)
        throw new Exception(String.Format("Property '{0}' must have the property type of type '{1}.", propertyName, PropertyTypeType.PTT_XHTMLPROPERTY));

      if (property.ElementPropertyReferences.Count == 0)
      {
        // With no references, "Extension" is returned only for a non-composition aggregation with
        // simple cardinality on both ends whose container and part resolve through GetEntity to
        // the same entity. Every other case gives an empty string.
        if (!element.Composition && Util.IsSimpleCardinality(element.ContainerCardinality) && Util.IsSimpleCardinality(element.PartCardinality))
        {
          IClass container = GetEntity(element.Container);
          IClass part = GetEntity(element.Part);
          if (container != null && container == part)
            return "Extension";
        }
        return String.Empty;
      }

      return property.ElementPropertyReferences.OrderBy(p => p.Position).Aggregate("", (s, t) =>
      {
        if (!String.IsNullOrEmpty(s))
          return s + "," + t.ReferencedElement.Uuid.ToString();
        else
          return t.ReferencedElement.Uuid.ToString();
      });
    }

    public static string GetViewAttributeQueryPathReferenceListAsString(IAttribute element, string propertyName)
    {
      var property = element.AllProperties.FirstOrDefault(p => p.PropertyType.Name == propertyName);

      if (property == null)
        return String.Empty;

      if (property.PropertyType.Type != PropertyTypeType.PTT_XHTMLPROPERTY)
        throw new Exception(String.Format("Property '{0}' must have the property type of type '{1}.", propertyName, PropertyTypeType.PTT_XHTMLPROPERTY));

      // Unlike the extends and composition variants, there is no "Extension" fallback here: no
      // references means an empty string.
      if (property.ElementPropertyReferences.Count == 0)
        return String.Empty;

      return property.ElementPropertyReferences.OrderBy(p => p.Position).Aggregate("", (s, t) =>
      {
        if (!String.IsNullOrEmpty(s))
          return s + "," + t.ReferencedElement.Uuid.ToString();
        else
          return t.ReferencedElement.Uuid.ToString();
      });
    }



    public static bool IsKnownEntityOrDomainEntity( IClass pimClientClass, IClass pimServerEntityOrDomainEntity)
    {
      // A BusinessEntity server always counts as known. A DomainEntity server needs the checks
      // below.
      if( pimServerEntityOrDomainEntity.StereoType.Name == "BusinessEntity" )
      {
        return true;
      }
      else
      {
        switch( pimServerEntityOrDomainEntity.StereoType.Name )
        {
          case "DomainEntity":
            // A domain entity referenced from another domain entity in the same package needs no
            // import.
            if( pimClientClass.StereoType.Name == "DomainEntity" && pimClientClass.ParentAsPackage == pimServerEntityOrDomainEntity.ParentAsPackage )
            {
              // nur EntityModell muss kein Import hinzugefügt werden.
              return true;
            }
            else
            {
              // Looks for a package stereotyped "DomainEntityModel" among the child packages of
              // the client package's own parent package.
              IPackage domainModel = pimClientClass.ParentAsPackage.ParentAsPackage.Packages.FirstOrDefault( p => p.StereoType.Name == "DomainEntityModel" );
              if (domainModel == null)
              {
                // if there is no domain model defined we cannot make any assumptions about the domain entity type
                // we will assume that it is known
                return true;
              }
              // A domain entity outside that model package is known only when the model package
              // imports the entity's package.
              if( domainModel != pimServerEntityOrDomainEntity.ParentAsPackage )
              {
                return domainModel.PackageImports.FirstOrDefault( pi => pi.ServerElement == pimServerEntityOrDomainEntity.ParentAsPackage ) != null;
              }
              else
              {
                return true;
              }
            }
        }
      }
      // Server stereotypes other than BusinessEntity and DomainEntity are not known.
      return false;
    }

    public static IElement QueryElement(RiaSession session, Project project, string oid)
    {
      Dictionary<string, IElement> dict;

      // The cache lives in the session's extended data, so it is created on the first call and
      // every later call in the same session reuses it.
      if (!session.TryGetExtendedSessionData<Dictionary<string, IElement>>("ElementByOid", out dict))
      {
        dict = new Dictionary<string, IElement>();
        session.SetExtendedSessionData("ElementByOid", dict);
      }

      IElement e;

      // Whatever project.QueryElement returns is stored. A repeated oid is then answered from the
      // dictionary without querying the project again, and entries stay for the life of the
      // session data.
      if (!dict.TryGetValue(oid, out e))
      {
        e = project.QueryElement(session, oid);
        dict.Add(oid, e);
      }

      return e;
    }
  }
}
