/*
 * Static helpers that check and navigate a profile package holding a source (PIM) and a target
 * (PSM) metamodel for model transformation. Callers locate the two metamodel packages, collect
 * their classes keyed by id, and then gather the <<Transform>> dependencies that link them. A
 * class's element type is the name of the class at the top of its single-inheritance chain, and
 * that name drives interface names and the test for package-to-package model-service
 * transformations. Rule violations are passed to RejectWithException with a descriptive message.
 * No state is shared between calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.MetaTransformer
{
    public class MetaTransformerUtils
    {
        /// <summary>
        /// Supported only when all three element types equal "Package". An empty element type,
        /// which GetElementType returns for non-metaclasses, therefore gives false.
        /// </summary>
        public static bool SupportsModelServiceTransformation(string sourceElementType, string targetElementType, string targetParentElementType)
        {
            return (sourceElementType == "Package") && (targetElementType == "Package") && (targetParentElementType == "Package");
        }
        
        /// <summary>
        /// Compares the stereotype name exactly, unlike GetMetaClassType, which also accepts
        /// sub-stereotypes. A class stereotyped with a sub-stereotype of Element returns false
        /// here.
        /// </summary>
        public static bool IsValidPimMetaClass(IClass cls)
        {
            if (cls == null)
            {
                return false;
            }

            return cls.StereoType.Name == "Stereotype" || cls.StereoType.Name == "Element" || cls.StereoType.Name == "XSDElement";
        }

        /// <summary>
        /// Accepts the same three technical names that GetSourceMetaModelPackage searches for.
        /// </summary>
        public static bool IsValidPimMetamodelPackage(IPackage package)
        {
            if (package == null)
            {
                return false;
            }

            return package.TechnicalName == "PIM" || package.TechnicalName == "PIM_Metamodel" || package.TechnicalName == "Source";
        }

        /// <summary>
        /// Accepts the same three technical names that GetTargetMetaModelPackage searches for.
        /// </summary>
        public static bool IsValidPsmMetamodelPackage(IPackage package)
        {
            if (package == null)
            {
                return false;
            }
            return package.TechnicalName == "PSM" || package.TechnicalName == "PSM_Metamodel" || package.TechnicalName == "Target";
        }

        /// <summary>
        /// Applies the same stereotype-name test as IsValidPimMetaClass.
        /// </summary>
        public static bool IsValidPsmMetaClass(IClass cls)
        {
            if (cls == null)
            {
                return false;
            }
            return cls.StereoType.Name == "Stereotype" || cls.StereoType.Name == "Element" || cls.StereoType.Name == "XSDElement";
        }

        /// <summary>
        /// Expects exactly one aggregation in Containers and returns that aggregation's Parent.
        /// </summary>
        public static IClass GetParentMetaClass(IClass cls)
        {
             var aggregations = cls.Containers;
            
            if (aggregations.Count() != 1)
            {
                // The message names the class and the count, then one line per container. For
                // example, two containers give "(found 2)" followed by "Parent #1: ..." and
                // "Parent #2: ...", each with a dot-separated qualified name.
                var builder = new StringBuilder(100);
                                builder.Append("Transformation target ");
                                builder.Append(cls.GetQualifiedTechnicalName("."));
                                builder.Append(" must have exactly one containing class (found ");
                                builder.Append(aggregations.Count());
                                builder.Append("):\n");

                                int ctr = 1;
                                foreach (IAggregation aggregation in aggregations)
                                {
                                    builder.Append("Parent #" + ctr + ": ");
                                    builder.Append(aggregation.Container.GetQualifiedTechnicalName("."));
                                    builder.Append("\n");
                                    ctr++;
                                }

                                RejectWithException.Always(builder.ToString());
                            }
            
            return aggregations.First().Parent;
        }
        
        /// <summary>
        /// Sub-stereotypes count as well. Element and Stereotype are tested before XSDElement, so a
        /// class that matches both hierarchies is classified as Uml. Anything else is None.
        /// </summary>
        public static MetaClassType GetMetaClassType(IClass cls)
        {
            
            if (cls.StereoType.IsStereotypeOrSubStereotypeOf("Element") || cls.StereoType.IsStereotypeOrSubStereotypeOf("Stereotype"))
            {
                return MetaClassType.Uml;
            }

            if (cls.StereoType.IsStereotypeOrSubStereotypeOf("XSDElement"))
            {
                return MetaClassType.Xsd;
            }

            return MetaClassType.None;
        }

        public static string GetInterfaceName(IClass cls)
        {
           
            // This check mirrors GetElementType, so classes that are no metaclass map to an empty
            // interface name.
            if (GetMetaClassType(cls) == MetaClassType.None)
            {
                return string.Empty;
            }
            
            // The element type, which is the topmost superclass name, is what gets mapped to an
            // interface name, not the class's own name.
            return Util.GetModelInterfaceName(GetElementType(cls));
        }

        /// <summary>
        /// Returns an empty string for classes that are not stereotyped Element, Stereotype or
        /// XSDElement and do not derive from one of them. For any metaclass, the name of its
        /// topmost superclass is taken as the element type.
        /// </summary>
        public static string GetElementType(IClass cls)
        {
            if (GetMetaClassType(cls) == MetaClassType.None)
            {
                return string.Empty;
            }
            
            // If the class has no supertypes, it is its own topmost superclass, so its own name
            // becomes the element type.
            IClass topmostSuperClass = GetTopmostSuperMetaClass(cls);
            RejectWithException.IfNull(topmostSuperClass, "None of the direct or indirect superclasses of stereotype '" + cls.Name + "' in package " + cls.GetEnclosingPackage().GetQualifiedTechnicalName( ".") + " is an <<Element>> class. Make sure your stereotype inherits from exactly one metaclass stereotyped <<Element>>.");
            
            return topmostSuperClass.Name;
        }

        /// <summary>
        /// Follows SuperTypes one link at a time until it reaches a class without supertypes. For
        /// example, with A deriving from B, B from C, and C from nothing, A resolves to C. Any
        /// class in the chain with two or more supertypes is rejected. The starting class is
        /// returned unchanged when it has no supertypes.
        /// </summary>
        public static IClass GetTopmostSuperMetaClass(IClass cls)
        {
            bool done = false;
            IClass superclass = cls;

            do
            {
                var superTypes = superclass.SuperTypes;
                var cntSupertypes = superTypes.Count();
               
                if (cntSupertypes == 0)
                {
                    done = true;
                }
                else if (cntSupertypes == 1)
                {
                    // Only the single supertype's SuperClass is followed, so the walk stays on one
                    // linear path.
                    superclass = superTypes.First().SuperClass;
                }
                else
                {
                    RejectWithException.Always(string.Format("Metaclass '{0}' requires exactly one superclass (found: {1}.", superclass.Name,cntSupertypes));
                }
            } while (!done);

            return superclass;
        }
        
         /// <summary>
         /// The three names are tried in the order PIM, Source, PIM_Metamodel. If several of these
         /// packages exist, the earliest name in that order wins.
         /// </summary>
         public static IPackage GetSourceMetaModelPackage(IPackage profilePackage)
        {
            IPackage sourceMetaModelPackage = profilePackage.Packages.FirstOrDefault(p => p.TechnicalName == "PIM");

            if (sourceMetaModelPackage == null)
            {
                sourceMetaModelPackage = profilePackage.Packages.FirstOrDefault(p => p.TechnicalName == "Source");
            }
            if (sourceMetaModelPackage == null)
            {
                sourceMetaModelPackage = profilePackage.Packages.FirstOrDefault(p => p.TechnicalName == "PIM_Metamodel");
            }

            RejectWithException.IfNull(sourceMetaModelPackage, string.Format("No source metamodel package found in <<Profile>> package. Use either '{0}', '{1}' or '{2}' as technical name of the source metamodel package.", "PIM", "PIM_Metamodel", "Source"));
            return sourceMetaModelPackage;
        }
         
         /// <summary>
         /// The three names are tried in the order PSM, Target, PSM_Metamodel. If several of these
         /// packages exist, the earliest name in that order wins.
         /// </summary>
         public static IPackage GetTargetMetaModelPackage(IPackage profilePackage)
        {
            IPackage targetMetaModelPackage = profilePackage.Packages.FirstOrDefault(p => p.TechnicalName == "PSM");

            if (targetMetaModelPackage == null)
            {
                targetMetaModelPackage = profilePackage.Packages.FirstOrDefault(p => p.TechnicalName == "Target");
            }
            if (targetMetaModelPackage == null)
            {
                targetMetaModelPackage = profilePackage.Packages.FirstOrDefault(p => p.TechnicalName == "PSM_Metamodel");
            }

            RejectWithException.IfNull(targetMetaModelPackage, string.Format("No target metamodel package found in <<Profile>> package. Use either '{0}', '{1}' or '{2}' as technical name of the target metamodel package.", "PSM", "PSM_Metamodel", "Target"));
            return targetMetaModelPackage;
        }
         
        /// <summary>
        /// Keys are class Id strings. Dictionary.Add throws ArgumentException if two classes share
        /// an id. An empty package yields an empty dictionary.
        /// </summary>
        public static IDictionary<string, IClass> GetSourceMetaClasses(IPackage sourceMetaModelPackage)
        {
            IDictionary<string, IClass> sourceMetaClasses = new Dictionary<string, IClass>();

            foreach (IClass sourceMetaClass in sourceMetaModelPackage.Classes)
            {
                // Each class must pass IsValidPimMetaClass, which needs an exact Element,
                // Stereotype or XSDElement stereotype name.
                RejectWithException.IfFalse(
                     IsValidPimMetaClass(sourceMetaClass),
                     string.Format(
                         "Source metamodel package ({0}) must not contain classes with a stereotype other than <<{1}>>, <<{2}>> or <<{3}>>.",
                         sourceMetaModelPackage.Name, "Element", "Stereotype", "XSDElement"));

                sourceMetaClasses.Add(sourceMetaClass.Id.ToString(), sourceMetaClass);
            }

            return sourceMetaClasses;
        }

        /// <summary>
        /// Mirrors GetSourceMetaClasses: every class is checked with IsValidPsmMetaClass and keyed
        /// by its Id string.
        /// </summary>
        public static IDictionary<string, IClass> GetTargetMetaClasses(IPackage targetMetaModelPackage)
        {
            IDictionary<string, IClass> targetMetaClasses = new Dictionary<string, IClass>();

            foreach (IClass targetMetaClass in targetMetaModelPackage.Classes)
            {
                RejectWithException.IfFalse(
                    IsValidPsmMetaClass(targetMetaClass),
                    string.Format("Target metamodel package ({0}) must not contain classes with a stereotype other than <<{1}>>, <<{2}>> or <<{3}>>.", targetMetaModelPackage.Name, "Element", "Stereotype", "XSDElement"));

                targetMetaClasses.Add(targetMetaClass.Id.ToString(), targetMetaClass);
            }
            return targetMetaClasses;
        }

        /// <summary>
        /// Runs in two passes. First it collects &lt;&lt;Transform&gt;&gt; dependencies found on
        /// the source classes, keyed by dependency Id. Then it checks that each dependency's server
        /// class lies in the source package and its client class in the target package.
        /// </summary>
        public static IDictionary<string, IDependsRelationship> GetTransformDependencies(IPackage sourceMetaModelPackage,
                                                                                   IPackage targetMetaModelPackage,
                                                                                   IDictionary<string, IClass>
                                                                                       sourceMetaClasses,
                                                                                   IDictionary<string, IClass>
                                                                                       targetMetaClasses)
        {
            IDictionary<string, IDependsRelationship> namedDependencies = new Dictionary<string, IDependsRelationship>();
            foreach (IClass sourceMetaClass in sourceMetaClasses.Values)
                            {
                                // Only dependencies in which the source class acts as the client
                                // are visited.
                                foreach (IDependsRelationship dependsRelationship in sourceMetaClass.GetDependencies(
                                        DependencyDirection.ELEMENT_AS_CLIENT))
                                {
                                    if (dependsRelationship.StereoType.Name == "Transform")
                    {
                        // The same dependency can be reached from more than one class, so its Id
                        // is checked before Add to avoid a duplicate-key exception.
                        if (!namedDependencies.ContainsKey(dependsRelationship.Id.ToString()))
                                        {
                        	namedDependencies.Add(dependsRelationship.Id.ToString(), dependsRelationship);
                                                                }
                                                        }
                                }
                            }

            foreach (IDependsRelationship dependsRelationship in namedDependencies.Values)
            {

                // Both ends are cast to IClass, which throws InvalidCastException if either end is
                // not a class.
                IClass sourceMetaClass = (IClass) dependsRelationship.ServerElement;
                IClass targetMetaClass = (IClass) dependsRelationship.ClientElement;

                // Compares package references, so the class must sit directly in the metamodel
                // package, not in a nested subpackage.
                bool isServedByMetaModelPackage = sourceMetaClass.GetEnclosingPackage() == sourceMetaModelPackage;
                bool isClientedByMetaModelPackage = targetMetaClass.GetEnclosingPackage() == targetMetaModelPackage;

                RejectWithException.IfFalse(isServedByMetaModelPackage, string.Format("There is a <<Transform>> dependency between server class {0} and client class {1}, but the server class is not in profile package 'PIM'.", sourceMetaClass.Name, targetMetaClass.Name));
                RejectWithException.IfFalse(isClientedByMetaModelPackage, string.Format("There is a <<Transform>> dependency between server class {0} and client class {1}, but the client class is not in profile package 'PSM'.", sourceMetaClass.Name, targetMetaClass.Name));

                // When either check fails, null is returned for the whole result, not a partial
                // dictionary.
                if (!isClientedByMetaModelPackage || !isServedByMetaModelPackage)
                {
                    return null;
                }
                    }
            return namedDependencies;
        }

        /// <summary>
        /// A lazy iterator: nothing is evaluated until enumeration, so rejections from
        /// GetParentMetaClass or GetElementType surface while the caller iterates.
        /// </summary>
        public static IEnumerable<IDependsRelationship> GetModelServiceTransformDependencies(IEnumerable<IDependsRelationship> dependsRelationships)
        {
            foreach (IDependsRelationship dependsRelationship in dependsRelationships.Where(x => x.StereoType.Name == "Transform"))
            {
                IClass target = (IClass) dependsRelationship.ClientElement;
                // Targets classified as XSD are skipped without further checks.
                if (GetMetaClassType(target) != MetaClassType.Xsd)
                {
                    string sourceElementType = GetElementType((IClass)dependsRelationship.ServerElement);
                    string targetElementType = GetElementType(target);
                    // The target must have exactly one containing class, otherwise
                    // GetParentMetaClass rejects it. That container's element type must also be
                    // "Package" for the dependency to be yielded.
                    string targetParentElementType = GetElementType(GetParentMetaClass(target));

                    if (SupportsModelServiceTransformation(sourceElementType, targetElementType, targetParentElementType))
                    {
                        yield return dependsRelationship;
                    }
                }
            }
        }
    }
}
