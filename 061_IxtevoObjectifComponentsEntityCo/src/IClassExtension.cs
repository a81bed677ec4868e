using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class IClassExtension
    {
        #region IClass extensions
        public static IPackage GetEnclosingPackage(this IClass cls)
        {
            // A class always has to lie inside a package; a missing package is treated as an error
            // instead of returning null.
            IPackage result = IElementExtension.GetEnclosingPackage(cls);
            if (result == null)
            {
                throw new Exception("EnclosingPackage from class is null.");
            }
            return result;
        }

        /// <summary>
        /// allows a CONE user to find an already in the class modelled generalisation
        /// </summary>
        /// <param name="cls">the class to search for the generalisation</param>
        /// <param name="qualifiedTypeClass">the super class of the generalisation</param>
        /// <returns>the generalisation or null in case it does not exist</returns>
        public static IGeneralisation FindGeneralization(this IClass cls, IClass qualifiedTypeClass)
        {
            IGeneralisation result = null;
            // Only the first generalisation whose super class is the same instance is returned;
            // entries without a super class are skipped.
            foreach (IGeneralisation generalization in cls.SuperTypes)
            {
                IType type = generalization.SuperClass;
                if (type != null)
                {
                    // A super type that is not an IClass throws InvalidCastException here.
                    IClass nextClass = (IClass)type;
                    if (qualifiedTypeClass == nextClass)
                    {
                        result = generalization;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Tries to create an inheritance relationship from the given cls to the class defined
        /// by the passed qualifiedTypeName parameter. For example,<code>cls.AddGeneralization( session, contextProjOrOrg, "ClassName" )</code>.
        /// </summary>
        public static void AddGeneralization(this IClass cls, RiaSession session,
            IElement contextProjectOrOrganization, string qualifiedSuperTypeName)
        {
            AddGeneralization(cls, session, contextProjectOrOrganization,
                qualifiedSuperTypeName, null);
        }
        /// <summary>
        /// Tries to create an inheritance relationship from the given cls to the class defined
        /// by the passed qualifiedTypeName parameter
        /// together with the type arguments for a generic type (e.g. List<Item>)
        /// For example,<code>cls.AddGeneralization( session, contextProjOrOrg, "ClassName", new string[]{ "Item" } )</code>.
        /// </summary>
        public static void AddGeneralization(this IClass cls, RiaSession session,
            IElement contextProjectOrOrganization, string qualifiedSuperTypeName, string[] typeArguments)
        {
            string ns = string.Empty;
            string typeName = qualifiedSuperTypeName;

            // Splits at the last dot, so "A.B.Cls" gives package "A.B" and type "Cls"; with idx 0
            // or -1 the whole string is the type name and the package stays empty.
            int idx = qualifiedSuperTypeName.LastIndexOf('.');
            if (idx > 0)
            {
                ns = qualifiedSuperTypeName.Substring(0, idx);
                typeName = qualifiedSuperTypeName.Substring(idx + 1);
            }

            AddGeneralization(cls, session, contextProjectOrOrganization, ns, typeName,
                string.Empty, typeArguments);
        }

        /// <summary>
        /// Tries to create an inheritance relationship from the given cls to the class defined
        /// by the passed qualifiedTypeClass parameter and the namespace.
        /// </summary>
        public static void AddGeneralization(this IClass cls, RiaSession session,
            IElement contextProjectOrOrganization, string qualifiedPackageName, string typeName,
            string namespaceName, string[] typeArguments)
        {
            // A null typeArguments leaves the generic filter unset so LocateClass is not
            // constrained; an empty array asks for a non-generic type and a non-empty one for a
            // generic type.
            bool? isGenericType = typeArguments == null ? new bool?() : (typeArguments.Count() > 0);
            IType locatedClassOrEnumeration = ProjectExtension.LocateClass(
                cls.GetEnclosingPackage().GetProject(),
                qualifiedPackageName + "." + typeName, isGenericType);

            // A type that cannot be located is tolerated only when an explicit namespace is given;
            // the where clause is then written to the "Base" named code without creating a
            // generalisation.
            if (locatedClassOrEnumeration == null && string.IsNullOrEmpty(namespaceName))
            {
                throw new Exception(string.Format("Class {0}.{1} was not found.", qualifiedPackageName, typeName));
            }

            IGeneralisation gen = null;
            if (locatedClassOrEnumeration != null)
            {
                // The located type is cast to IClass, so an enumeration found here throws
                // InvalidCastException instead of being accepted as a super type.
                IClass qualifiedTypeClass = (IClass)locatedClassOrEnumeration;
                gen = FindGeneralization(cls, qualifiedTypeClass);

                if (gen == null && qualifiedTypeClass != null)
                {
                    gen = CreateInheritanceRelationship(cls, session, qualifiedTypeClass, false);
                    // Type arguments are set on a new generalisation right after creation, so a
                    // generic super type never stays without its arguments.
                    gen.SetTypeArguments(typeArguments);
                }
                else if (gen != null)
                {
                    string[] genTypeArguments = gen.GetTypeArguments();
                    // comparison based on the string representation of the arguments, because arrays do no support verbous comparison
                    if ((typeArguments == null ? null : typeArguments.Aggregate(string.Empty, (acc, ta) => acc = (acc == string.Empty) ? acc + ta : acc + ", " + ta)) !=
                       (genTypeArguments == null ? null : genTypeArguments.Aggregate(string.Empty, (acc, ta) => acc = (acc == string.Empty) ? acc + ta : acc + ", " + ta)) )
                    {
                        gen.SetTypeArguments(typeArguments);
                    }
                }
            }

            if (locatedClassOrEnumeration != null)
            {
                // A namespace given by the caller must match the namespace of the located type; on
                // a match or when none is given, the located type's namespace replaces it.
                string classNs = locatedClassOrEnumeration.GetEnclosingPackage().GetNamespaceName(contextProjectOrOrganization);
                if (!string.IsNullOrEmpty(namespaceName) && classNs != namespaceName)
                {
                    throw new Exception(string.Format("Namespace of found type '{0}' is different than '{1}'.", typeName, namespaceName));
                }

                namespaceName = classNs;
            }

            // superName always contains the dot, so it is never empty and the check below never
            // throws; with no namespace it starts with ".".
            string superName = namespaceName + "." + typeName;
            if (string.IsNullOrEmpty(superName))
            {
                throw new ArgumentException("No valid name for super type provided.");
            }
            // The where clause is the super name plus its joined arguments, for example "Ns.List"
            // with ["Item","Key"] gives "Ns.List<Item, Key>"; it must match how
            // RemoveGeneralization builds it or a later removal finds nothing.
            string whereClause = superName.Trim() + ((typeArguments == null || typeArguments.Length < 1) ? string.Empty : "<" + typeArguments.Aggregate(string.Empty, (acc, ta) => acc = (acc == string.Empty) ? acc + ta : acc + ", " + ta) + ">");

            // and add the whereClause as a constraint of the generic type to the Base nameddata
            INamedCode namedCode = cls.GetNamedCode("Base");
            // When a real generalisation exists and no "Base" named code exists, there is no stale
            // where clause to clean up, so nothing is created.
            if (namedCode == null && gen != null)
            {
                return;
            }
            if (namedCode == null)
                namedCode = cls.CreateNamedCode("Base", true);

            IList<string> whereClauses;
            if (string.IsNullOrEmpty(namedCode.String))
            {
                whereClauses = new List<string>();
            }
            else
            {
                // The "Base" named code stores where clauses separated by '|'; empty segments are
                // dropped so a leading, trailing or doubled separator does not produce an empty
                // entry.
                whereClauses = namedCode.String.Split('|').Where(s => !string.IsNullOrEmpty(s)).ToList();
            }

            // A where clause is kept only for a super type without a generalisation; once a
            // generalisation exists, the matching text entry is removed so the inheritance is not
            // recorded twice.
            if (!whereClauses.Contains(whereClause) && gen == null)
            {
                whereClauses.Add(whereClause);
                // Joined back with '|' and no trailing separator, for example ["A","B<C>"] becomes
                // "A|B<C>".
                namedCode.String = whereClauses.Aggregate(string.Empty, (acc, st) => acc = (acc == string.Empty) ? acc + st : acc + "|" + st);
            }
            else if (gen != null)
            {
                whereClauses.Remove(whereClause);
                namedCode.String = whereClauses.Aggregate(string.Empty, (acc, st) => acc = (acc == string.Empty) ? acc + st : acc + "|" + st);
            }
        }

        /// <summary>
        /// Tries to remove an inheritance relationship between the given cls and the class defined
        /// by the passed qualifiedTypeName parameter. For example,<code>cls.RemoveGeneralization( session, contextProjOrOrg, "Namespace.ClassName" )</code>.
        /// </summary>
        public static void RemoveGeneralization(this IClass cls, RiaSession session,
            IElement contextProjectOrOrganization, string qualifiedSuperTypeName)
        {
            RemoveGeneralization(cls, session, contextProjectOrOrganization,
                    qualifiedSuperTypeName, null);
        }

        /// <summary>
        /// Tries to remove an inheritance relationship between the given cls and the class defined
        /// by the passed qualifiedTypeName parameter, together with a set of type arguments for a generic type argument list (e.g. List<Item>)
        /// For example,<code>cls.RemoveGeneralization( session, contextProjOrOrg, "Namespace.ClassName", new string[]{ "Item" } )</code>.
        /// 
        /// For removing the type argument, the enclosing class is the 
        /// class holding the generalization.
        /// The super class is the class which is generalized.
        /// The type argument holding class is the class holding a dependency, 
        /// stereo-typed ssi_clr_type_argument, to a NamedCode element containing the 
        /// type argument strings separated by ",". 
        /// The order of the names in the "String" attribute of the NamedCode represents 
        /// the ordering of the type argument.
        /// </summary>
        public static void RemoveGeneralization(this IClass cls, RiaSession session, 
            IElement contextProjectOrOrganization, string qualifiedSuperTypeName, string[] typeArguments)
        {
            if (string.IsNullOrEmpty(qualifiedSuperTypeName))
            {
                throw new ArgumentException("No valid name for super type provided.");
            }

            string ns = string.Empty;
            string typeName = qualifiedSuperTypeName;

            // Splits at the last dot, so "A.B.Cls" gives package "A.B" and type "Cls"; a name with
            // no dot or only a leading dot is taken whole as the type name with an empty package.
            int idx = qualifiedSuperTypeName.LastIndexOf('.');
            if (idx > 0)
            {
                ns = qualifiedSuperTypeName.Substring(0, idx);
                typeName = qualifiedSuperTypeName.Substring(idx + 1);
            }

            RemoveGeneralization(cls, session, contextProjectOrOrganization, ns, typeName,
                string.Empty, typeArguments);
        }

        /// <summary>
        /// Tries to remove an inheritance relationship between the given cls and the class defined
        /// by the passed qualifiedTypeClass parameter. The type is qualified by
        /// the package given in qualifiedPackageName parameter and the typename. For example,
        /// <code>cls.RemoveGeneralization( session, contextProjOrOrg, "Package.SubPackage", "ClassName" )</code>.
        /// </summary>
        public static void RemoveGeneralization(this IClass cls, RiaSession session,
            IElement contextProjectOrOrganization, string qualifiedPackageName, string typeName,
            string namespaceName, string[] typeArguments)
        {
            bool? isGenericType = typeArguments == null ? new bool?() : (typeArguments.Count() > 0);
            IType locatedClassOrEnumeration = ProjectExtension.LocateClass(
                cls.GetEnclosingPackage().GetProject(),
                qualifiedPackageName + "." + typeName, isGenericType);

            // An unknown type with no namespace is silently ignored, because there is neither a
            // generalisation nor a where clause that could be removed.
            if (locatedClassOrEnumeration == null && string.IsNullOrEmpty(namespaceName))
            {
                return;
            }

            IGeneralisation gen = null;
            if (locatedClassOrEnumeration != null)
            {
                IClass qualifiedTypeClass = (IClass)locatedClassOrEnumeration;
                gen = FindGeneralization(cls, qualifiedTypeClass);

                if (gen != null)
                {
                    // The generalisation is removed before the namespace check below, so a
                    // namespace mismatch throws after the removal has already taken place.
                    gen.Remove();
                }
            }

            if (locatedClassOrEnumeration != null)
            {
                string classNs = locatedClassOrEnumeration.GetEnclosingPackage().GetNamespaceName(contextProjectOrOrganization);
                if (!string.IsNullOrEmpty(namespaceName) && classNs != namespaceName)
                {
                    throw new Exception(string.Format("Namespace of found type '{0}' is different than '{1}'.", typeName, namespaceName));
                }

                namespaceName = classNs;
            }

            string superName = namespaceName + "." + typeName;
            if (string.IsNullOrEmpty(superName))
            {
                throw new System.ArgumentException("No valid name for super type provided.");
            }
            // Built exactly like the where clause in AddGeneralization, so the string can be
            // matched and removed from the "Base" entry.
            string whereClause = superName.Trim() + ((typeArguments == null || typeArguments.Length < 1) ?
                string.Empty : "<" + typeArguments.Aggregate(string.Empty, (acc, ta) => acc = (acc == string.Empty) ? acc + ta : acc + ", " + ta) + ">");

            // and remove the whereClause from the Base nameddata
            INamedCode namedCode = cls.GetNamedCode("Base");
            // Without stored where clauses there is nothing more to remove.
            if (namedCode == null || string.IsNullOrEmpty(namedCode.String))
            {
                return;
            }

            IList<string> whereClauses = namedCode.String.Split('|').Where(s => !string.IsNullOrEmpty(s)).ToList();

            if (whereClauses.Contains(whereClause))
            {
                whereClauses.Remove(whereClause);
                namedCode.String = whereClauses.Aggregate(string.Empty, (acc, st) => acc = (acc == string.Empty) ? acc + st : acc + "|" + st);
            }
        }

        /// <summary>
        /// extension convennience method allowing to simply look up a method by it's name
        /// </summary>
        public static IMethod GetMethod(this IClass cls, RiaSession session, string methodName)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (string.IsNullOrEmpty(methodName))
                throw new ArgumentNullException("methodName");

            // Only a parameterless method with that name matches; overloads with parameters are
            // never returned.
            return cls.Methods.FirstOrDefault(m => (m.Name == methodName) && (m.Parameters.Count == 0));
        }

        /// <summary>
        /// Creates a relationship from the given class to the passed base class. The inheritance relationship
        /// will have accessright public, and no further gimmicky things. The relationship will be named with
        /// the string representation of it's uuid. If the relationship should have special accessright or
        /// other attributes, please handcrank it!
        /// </summary>
        /// <param name="session">a valid RIA session object</param>
        /// <param name="baseClass">the base class this class shall inherit from</param>
        public static IGeneralisation CreateInheritanceRelationship(this IClass cls, RiaSession session,
                                                                        IClass baseClass,
                                                                        bool withoutImport)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            // The Uuid is read right after construction and used as the name, so it must already
            // be assigned by the constructor.
            IGeneralisation result = new IGeneralisation();

            result.Name = result.Uuid.ToString();
            result.StereoType = cls.GetProject().GetStereoTypeByName(session, "Generalization");
            result.Code = new ICode();
            result.SubClass = cls;
            result.SuperClass = baseClass;
            result.AccessType = AccessRight.ACCESS_PUBLIC;
            // The public access and non-virtual flag are fixed; the withoutImport argument is not
            // used here.
            result.Virtual = 0;

            session.SaveOrUpdate(result);

            return result;
        }

        /// <summary>
        /// Creates or updates a attribute with the given signature string. The attribute is identified using
        /// the passed semanticName. The declaration has to be 'CLR attribute' valid, which means that it has to
        /// fulflil all the requirements of the CLR attribute language grammer. 
        /// ACCESSRIGHT IS *NOT* UPDATED IF A PRE-EXISTING ATTRIBUTE IS *UPDATED*
        /// </summary>
        public static IAttribute CreateOrUpdateAttributeByCode(this IClass cls, RiaSession session,
                                                            string semanticName, string declaration)
        {
            if (string.IsNullOrEmpty(semanticName))
                throw new System.ArgumentException("semanticName must not be null or empty.");
            if (string.IsNullOrEmpty(declaration))
                throw new System.ArgumentException("declaration must not be null or empty.");

            // check if added code is valid
            ILanguage language = LC.GetLanguage(cls.GetAssignedLanguage());
            object tmpResult = null;
            // The language component checks the declaration and, when an attribute with that
            // declaration already exists, returns it through tmpResult.
            CanAddResult ret = LC.GetLanguageComponentsServerWrapper().LanguageOptionsServer(language)
                .CanAddAttribute(cls, declaration, out tmpResult);
            
            IAttribute newOrUpdatedAttribute = null;
            switch (ret)
            {
                case CanAddResult.ItemCanBeAdded:
                    {
                        newOrUpdatedAttribute = new IAttribute();
                        newOrUpdatedAttribute.Owner = cls;
                        newOrUpdatedAttribute.Name = semanticName;
                        newOrUpdatedAttribute.SetTargetStereoType(session, "Attribute");
                        newOrUpdatedAttribute.SetSignature(session, declaration);
                        session.SaveOrUpdate(newOrUpdatedAttribute);
                    }
                    break;
                case CanAddResult.ItemAlreadyExists:
                    {
                        // On EditByCode the existing attribute from the language check is updated;
                        // its name and access right stay as they are.
                        newOrUpdatedAttribute = (IAttribute)tmpResult;
                        newOrUpdatedAttribute.SetSignature(session, declaration);
                    }
                    break;
                // Any other result, including a declaration the language rejects, aborts without
                // creating an element.
                default:
                    {
                        throw new Exception("Attribute cannot be added.");
                    }
            }

            return newOrUpdatedAttribute;
        }

        /// <summary>
        /// Creates or updates an attribute with the given accessright and signature. The attribute is identified using
        /// the passed technicalName. The signature has to be valid regarding the used programming language`s
        /// attribute declaration grammer. ACCESSRIGHT IS UPDATED IF A PRE-EXISTING ATTRIBUTE IS UPDATED.
        /// </summary>
        public static IAttribute CreateOrUpdateAttribute(this IClass cls, RiaSession session,
                                                        string semanticName,
                                                        string technicalName,
                                                        AccessRight accessRight,
                                                        string signature)
        {
            IAttribute attribute = cls.Attributes.FirstOrDefault(attr => attr.TechnicalName == technicalName);
            if (attribute == null)
            {
                // A new attribute is created via its declaration; if the language check finds an
                // existing match by declaration, that one is updated instead of a new one being
                // created.
                attribute = CreateOrUpdateAttributeByCode(cls, session, semanticName, signature);
            }
            else
            {
                attribute.SetSignature(session, signature);
            }
            // Unlike CreateOrUpdateAttributeByCode, the access right is always overwritten here,
            // for both new and existing attributes.
            attribute.AccessType = accessRight;

            return attribute;
        }

        /// <summary>
        /// Creates a new class with the given semantic and technical name. The semantic name goes to the 'name' attribute
        /// of the class. The given technical name goes to the technicalName attribute. No init string, stereotype or anything
        /// else is initialized. This means that this class might serve as a template for a callable, but it won`t probably
        /// be a valid production-used class. Please hand crank gimmickz afterwards!!
        /// </summary>
        public static IClass CreateClass(this IClass cls, RiaSession session,
                                                            string semanticName,
                                                            string technicalName)
        {
            if (semanticName == null) throw new ArgumentNullException("semanticName");
            if (technicalName == null) throw new ArgumentNullException("technicalName");

            IClass newClass = new IClass();
            newClass.Owner = cls;
            newClass.Name = semanticName;
            newClass.TechnicalName = technicalName;
            newClass.SetTargetStereoType(session, "Class");
            newClass.ClassKey = "class";

            // The new class is not saved to the session here; the caller must persist it.
            return newClass;
        }

        /// <summary>
        /// creates a new code file with the given stereotype and the technical name. The filename includes the file extension.
        /// This method creates a source file
        /// assigned to the package holding the class and another source file item holding the class.
        /// </summary>
        public static SourceFile CreateCodeFile(this IClass cls, RiaSession session,
                                                                string technicalName,
                                                                IStereoType fileStereoType)
        {
            if (technicalName == null) throw new ArgumentNullException("technicalName");
            if (fileStereoType == null)
                throw new ArgumentNullException("fileStereoType");

            // The source file is created in the package that encloses the class;
            // GetEnclosingPackage throws if the class has none.
            SourceFile sourceFile = cls.GetEnclosingPackage().CreateCodeFile(session, technicalName, fileStereoType);

            // Position 0 puts the class first in the file's items.
            FileItem sourceFileItem = new FileItem()
                                           {
                                               Element = cls,
                                               Position = 0,
                                               SourceFile = sourceFile
                                           };

            session.SaveOrUpdate(sourceFileItem);

            sourceFile.AddItemToSourceFileItems(sourceFileItem);

            return sourceFile;
        }

        /// <summary>
        /// Creates a new class event with the given semantic name and type which is instantiated using the passed technical string.
        /// The event declaration item
        /// </summary>
        public static IClassEvent CreateClassEvent(this IClass cls, RiaSession session,
                                                          string semanticName,
                                                          IDelegate _delegate,
                                                          string technicalString)
        {
            if (semanticName == null)
                throw new ArgumentNullException("semanticName");
            if (_delegate == null)
                throw new ArgumentNullException("_delegate");
            if (technicalString == null)
                throw new ArgumentNullException("technicalString");
            
            return cls.CreateClassEventByCode(session, semanticName, 
                string.Format("event {0} {1}", _delegate.TechnicalName, technicalString));
        }

        /// <summary>
        /// Creates a new class event with the given semantic name and type which is instantiated using the passed technical string.
        /// The event declaration item
        /// </summary>
        public static IClassEvent CreateClassEventByCode(this IClass cls, RiaSession session,
                                                        string semanticName,
                                                        string declaration)
        {
            if (semanticName == null)
                throw new ArgumentNullException("semanticName");
            if (declaration == null)
                throw new ArgumentNullException("declaration");

            IClassEvent newClassEvent = new IClassEvent();
            newClassEvent.Owner = cls;
            newClassEvent.Name = semanticName;

            newClassEvent.SetTargetStereoType(session, "Event");
            newClassEvent.SetSignature(session, declaration);

            // Unlike attributes and methods, the event is not saved to the session here.
            return newClassEvent;
        }

        /// <summary>
        /// Creates or updates a new constructor. The constructor is identified using
        /// the technical name of the class. The signature has to be valid regarding the used programming language`s
        /// method declaration grammar. ACCESSRIGHT IS UPDATED IF A PRE-EXISTING CONSTRUCTOR IS UPDATED.
        /// </summary>
        public static IMethod CreateOrUpdateTheOneAndOnlyConstructor(this IClass cls, RiaSession session, AccessRight accessRight, string signature)
        {
            // The constructor is recognised as the method whose technical name equals the class's
            // technical name; the first match is used if there are several.
            IMethod constructor = cls.Methods.FirstOrDefault(m => m.TechnicalName == cls.TechnicalName);

            if (constructor == null)
            {
                // A new constructor is named with the class's semantic name, not with its
                // technical name.
                constructor = CreateOrUpdateMethodByCode(cls, session, cls.Name, signature);
            }
            else
            {
                constructor.SetSignature(session, signature);
            }

            constructor.AccessType = accessRight;

            return constructor;
        }

        /// <summary>
        /// Creates or updates a new delegate. The delegate is identified using
        /// the passed semanticName. The signature has to be valid regarding the used programming language`s
        /// delegate declaration grammer.
        /// </summary>
        public static IDelegate CreateOrUpdateDelegateByCode(this IClass cls, RiaSession session,
                                                            string semanticName, string declaration)
        {
            if (semanticName == null)
                throw new ArgumentNullException("semanticName");
            if (declaration == null)
                throw new ArgumentNullException("declaration");
            // check if added code is valid
            ILanguage language = LC.GetLanguage(cls.GetAssignedLanguage());
            object tmpResult;
            CanAddResult ret = LC.GetLanguageComponentsServerWrapper().LanguageOptionsServer(language)
                .CanAddDelegate(cls, declaration, out tmpResult);

            IDelegate newOrUpdatedDelegate;
            switch (ret)
            {
                case CanAddResult.ItemCanBeAdded:
                    {
                        newOrUpdatedDelegate = new IDelegate();
                        newOrUpdatedDelegate.Owner = cls;
                        newOrUpdatedDelegate.Name = semanticName;
                        newOrUpdatedDelegate.SetTargetStereoType(session, "Delegate");
                        newOrUpdatedDelegate.SetSignature(session, declaration);
                    }
                    break;
                case CanAddResult.ItemAlreadyExists:
                case CanAddResult.TypeNameExists:
                    {
                        newOrUpdatedDelegate = (IDelegate)tmpResult;
                        newOrUpdatedDelegate.SetSignature(session, declaration);
                    }
                    break;
                default:
                    throw new Exception("Delegate cannot be found or added.");
            }

            return newOrUpdatedDelegate;
        }

        /// <summary>
        /// Creates or updates a new delegate. The delegate is identified using
        /// the passed technicalName. The signature has to be valid regarding the used programming language`s
        /// delegate declaration grammer.
        /// </summary>
        public static IDelegate CreateOrUpdateDelegateByTechnicalName(this IClass cls, RiaSession session,
                                                        string semanticName,
                                                        string technicalName,
                                                        AccessRight accessRight,
                                                        string signature)
        {
            IDelegate del = cls.Delegates.FirstOrDefault(d => d.TechnicalName == technicalName);

            if (del == null)
            {
                del = cls.CreateOrUpdateDelegateByCode(session, semanticName, signature);
            }
            else
            {
                del.SetSignature(session, signature);
            }

            // The access right is always overwritten, including on a delegate found by its
            // declaration.
            del.AccessType = accessRight;

            return del;
        }

        /// <summary>
        /// Creates or updates the default destructor of the class. The destructor is named with the semantic
        /// name of the class.
        /// </summary>
        public static IMethod CreateDefaultDestructor(this IClass cls, RiaSession session)
        {
            // For a class with technical name "Foo" the declaration is "~Foo()"; if it already
            // exists, the language check turns this into an update.
            return cls.CreateOrUpdateMethodByCode(session, cls.Name, "~" + cls.TechnicalName + "()");
        }

        /// <summary>
        /// Creates a new enumeration with the given name and the given declaration.
        /// </summary>
        public static IEnumeration CreateEnumeration(this IClass cls, RiaSession session,
            string semanticName, string signature)
        {
            if (semanticName == null)
                throw new ArgumentNullException("semanticName");
            if (signature == null)
                throw new ArgumentNullException("signature");

            IEnumeration newEnum = new IEnumeration();
            newEnum.Owner = cls;
            newEnum.Name = semanticName;
            // The enumeration gets the "Enumeration" target stereotype, and it is not saved to the
            // session here.
            newEnum.SetTargetStereoType(session, "Enumeration");
            newEnum.SetDeclaration(session, signature);

            return newEnum;
        }

        /// <summary>
        /// Method for class property creation. ACCESS RIGHT IS NOT UPDATED for a pre-existing attribute.
        /// </summary>
        public static IClassProperty CreateOrUpdateClassPropertyByCode(this IClass cls, RiaSession session,
                                                            string semanticName,
                                                            string declaration)
        {
            if (semanticName == null)
                throw new ArgumentNullException("semanticName");
            if (declaration == null)
                throw new ArgumentNullException("declaration");

            // check if added code is valid
            ILanguage language = LC.GetLanguage(cls.GetAssignedLanguage());
            object tmpResult;
            CanAddResult ret = LC.GetLanguageComponentsServerWrapper().LanguageOptionsServer(language)
                .CanAddClassProperty(cls, declaration, out tmpResult);
            IClassProperty newOrUpdatedProperty;
            switch (ret)
            {
                case CanAddResult.ItemCanBeAdded:
                    {
                        newOrUpdatedProperty = new IClassProperty();
                        newOrUpdatedProperty.Owner = cls;
                        newOrUpdatedProperty.Name = semanticName;
                        newOrUpdatedProperty.SetTargetStereoType(session, "Property");
                        newOrUpdatedProperty.SetSignature(session, declaration);
                        session.SaveOrUpdate(newOrUpdatedProperty);
                    }
                    break;
                case CanAddResult.ItemAlreadyExists:
                case CanAddResult.PropertyNameExists:
                    {
                        newOrUpdatedProperty = (IClassProperty)tmpResult;
                        newOrUpdatedProperty.SetSignature(session, declaration);
                    }
                    break;
                default:
                    throw new Exception("Property cannot be found or added.");
            }

            return newOrUpdatedProperty;
        }

        /// <summary>
        /// Method for method creation. ACCESS RIGHT IS NOT UPDATED for a pre-existing method.
        /// </summary>
        public static IMethod CreateOrUpdateMethodByCode(this IClass cls, RiaSession session,
                                                            string semanticName,
                                                            string declaration)
        {
            if (semanticName == null)
                throw new ArgumentNullException("semanticName");
            if (declaration == null)
                throw new ArgumentNullException("declaration");

            // check if added code is valid
            ILanguage language = LC.GetLanguage(cls.GetAssignedLanguage());
            object tmpResult;
            CanAddResult ret = LC.GetLanguageComponentsServerWrapper().LanguageOptionsServer(language)
                .CanAddClassMethod(cls, declaration, out tmpResult);
            IMethod newOrUpdatedMethod;
            switch (ret)
            {
                case CanAddResult.ItemCanBeAdded:
                    {
                        newOrUpdatedMethod = new IMethod();
                        newOrUpdatedMethod.Owner = cls;
                        // A new method gets an empty code body before its signature is set.
                        newOrUpdatedMethod.Code = new ICode();
                        newOrUpdatedMethod.Name = semanticName;
                        newOrUpdatedMethod.SetTargetStereoType(session, "Method");
                        newOrUpdatedMethod.SetSignature(session, declaration);
                        session.SaveOrUpdate(newOrUpdatedMethod);
                    }
                    break;
                case CanAddResult.ItemAlreadyExists:
                case CanAddResult.MethodNameExists:
                    {
                        newOrUpdatedMethod = (IMethod)tmpResult;
                        newOrUpdatedMethod.SetSignature(session, declaration);
                    }
                    break;
                default:
                    throw new Exception("Method cannot be found or added.");
            }

            return newOrUpdatedMethod;
        }

        /// <summary>
        /// Creates a composition relationship from the given class as container to the passed class as part.
        /// The technical names of the classes are set as rolenames (like .NET members).
        /// The cardinality of the container is 1, the cardinality of the part is *.
        /// </summary>
        public static IAggregation CreateAggregationRelationship(this IClass cls, RiaSession session,
                                                                 IClass subClass)
        {
            if (cls == null)
                throw new ArgumentNullException("cls");
            if (subClass == null)
                throw new ArgumentNullException("subClass");

            IAggregation aggregation = new IAggregation();

            aggregation.Owner = cls;

            aggregation.Composition = true;
            aggregation.Container = cls;
            aggregation.ContainerRoleName = cls.TechnicalName;
            aggregation.ContainerCardinality = "1";
            aggregation.Part = subClass;
            aggregation.PartRoleName = subClass.TechnicalName;
            aggregation.PartCardinality = "*";

            aggregation.Name = "Aggregation";
            aggregation.SetTargetStereoType(session, "Aggregation");

            session.SaveOrUpdate(aggregation);

            return aggregation;
        }

        /// <summary>
        /// Creates another class relationship kind. This dependency has no source and target rolename, it is unidirectional
        /// and has the cardinality one to one.
        /// </summary>
        public static ClassExtendsRelationship CreateClassExtendsRelationship(this IClass extendingClass,
                                                                                    RiaSession session,
                                                                                    IClass extendedClass)
        {
            if (extendedClass == null)
                throw new ArgumentNullException("extendedClass");
            if (session == null)
                throw new ArgumentNullException("session");
            if (extendingClass == null)
                throw new ArgumentNullException("extendingClass");

            ClassExtendsRelationship dependency = new ClassExtendsRelationship();
            dependency.Owner = extendingClass;

            dependency.ExtendingClass = extendingClass;
            dependency.ExtendedClass = extendedClass;

            // The name is taken from the Uuid, which must already be set after construction.
            dependency.Name = dependency.Uuid.ToString();

            dependency.SetTargetStereoType(session, "ClassExtendsRelationship");

            session.SaveOrUpdate(dependency);

            return dependency;
        }

        /// <summary>
        /// Creates an association relationship from the given class as first class to the passed second class.
        /// The technical names of the classes are set as rolenames (like .NET members).
        /// The cardinality of the first class is 1, the cardinality of the second class is *.
        /// </summary>
        public static IAssociation CreateAssociationRelationship(this IClass firstClass,
                                                                 RiaSession session,
                                                                 IClass secondClass)
        {
            if (firstClass == null)
                throw new ArgumentNullException("cls");
            if (secondClass == null)
                throw new ArgumentNullException("secondClass");

            IAssociation association = new IAssociation();
            association.Owner = firstClass;
            association.FirstClass = firstClass;
            association.FirstRoleName = firstClass.TechnicalName;
            association.FirstCardinality = "1";
            association.SecondClass = secondClass;
            association.SecondRoleName = secondClass.TechnicalName;
            association.SecondCardinality = "*";

            association.Name = "Association";
            association.SetTargetStereoType(session, "Association");

            session.SaveOrUpdate(association);

            return association;
        }

        /// <summary>
        /// creates a new text field with the given name and the value. Important: the parent specifies
        /// the root file name, the name holds the field name, the parent-mother the section name in the 
        /// directory) This is just a pattern creation method.
        /// </summary>
        public static IUninterpretedTextField CreateTextField(this IClass cls, RiaSession session,
                                                                string name, string body)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (body == null)
                throw new ArgumentNullException("body");

            IUninterpretedTextField textField = new IUninterpretedTextField();

            textField.Owner = cls;
            textField.Name = name;
            textField.SetText(body);
            textField.SetTargetStereoType(session, "TextField");

            // The text field is not saved to the session here.
            return textField;
        }

        /// <summary>
        /// returns all classrelations which are assigned to this class (either as first or second class in a class relation
        /// </summary>
        public static IEnumerable<IAssociation> GetAssociations(this IClass cls)
        {
            // A class linked to itself appears in both lists and is returned twice.
            return cls.FirstClasses.Concat(cls.SecondClasses);
        }

        /// <summary>
        /// returns all sourcefiles either assigned by reference or by sourcefileitem
        /// </summary>
        public static IEnumerable<SourceFile> GetAssignedSourceFiles(this IClass cls)
        {
            IClass enclosingClass = cls;
            // Source files are always resolved through the outermost enclosing class, because
            // nested classes are placed inside their top-level class's file items.
            while (enclosingClass.ParentAsClass != null)
            {
                enclosingClass = enclosingClass.ParentAsClass;
            }

            return enclosingClass.GetEnclosingPackage().SourceFiles.
                Where(sf => sf.SourceFileItems.FirstOrDefault(sfi => sfi.Element.Equals(enclosingClass)) != null);
        }

        /// <summary>
        /// return the type parameter string of the class in this form "TypeParam1, TypeParam2, TypeParam3" ...
        /// </summary>
        public static string GetTemplateParameterString(this IClass cls)
        {
            // Starts at -1 so a class without type parameters returns an empty string.
            long max = -1L;

            foreach (TypeParameter typeParameter in cls.TypeParameters)
            {
                max = Math.Max(max, typeParameter.GetPosition());
            }

            if (max < 0)
            {
                return string.Empty;
            }

            // Indexed by position, so gaps stay null and are skipped below; positions 0 and 2
            // named "T" and "U" give "T, U". Two parameters at the same position keep the one
            // listed last.
            string[] tmp = new string[max + 1];

            foreach (TypeParameter typeParameter in cls.TypeParameters)
            {
                tmp[typeParameter.GetPosition()] = typeParameter.TechnicalName;
            }

            return tmp.Aggregate(string.Empty, (acc, s) =>
            {
                if (!string.IsNullOrEmpty(s))
                {
                    acc = (acc == string.Empty) ? acc + s : acc + ", " + s;
                }

                return acc;
            });
        }

        /// <summary>
        /// set the type parameter string for the class in this form "TypeParam1, TypeParam2, TypeParam3" ...
        /// </summary>
        public static void SetTemplateParameterString(this IClass cls, RiaSession session, string templateParameterString)
        {
            // Empty entries from ",," are dropped, but blank entries such as " " remain and become
            // type parameters with an empty name after Trim.
            string[] typeParameterNames =
                (templateParameterString == null ? string.Empty : templateParameterString).Split(new Char[] { ',' },
                    StringSplitOptions.RemoveEmptyEntries);

            // mark all typeparameter which are no more used for removal
            ReadOnlyCollection<TypeParameter> typeParameters = cls.TypeParameters;
            List<TypeParameter> mapped = new List<TypeParameter>();

            for (int i = 0; i < typeParameterNames.Length; ++i)
            {
                string typeParameterName = typeParameterNames[i].Trim();
                // Matched by technical name, so a rename appears as removing one parameter and
                // adding another instead of moving it.
                TypeParameter typeParameter = cls.TypeParameters.FirstOrDefault(tp => tp.TechnicalName == typeParameterName);

                // create a new Typeparameter
                if (typeParameter == null)
                {
                    typeParameter = new TypeParameter();
                    typeParameter.Owner = cls;
                    typeParameter.StereoType = cls.GetProject(session).GetStereoTypeByName(session, "TypeParameter");
                }
                else
                {
                    mapped.Add(typeParameter);
                }

                typeParameter.Name = typeParameterName;
                typeParameter.TechnicalName = typeParameterName;
                // Positions follow the order in the string, 0-based, which is what
                // GetTemplateParameterString reads back.
                typeParameter.SetPosition(i);
            }

            // remove all type parameter still unmapped fromthe class, because the class
            // doesn`t have them anymore
            foreach (TypeParameter typeParameter in typeParameters)
            {
                // Parameters not named in the new string are removed; an empty or null string
                // removes all of them.
                if (!mapped.Contains(typeParameter))
                {
                    typeParameter.Remove();
                }
            }
        }

        /// <summary>
        /// creates new code and populate it with cls
        /// </summary>
        public static ICode CreateCode(this IClass cls)
        {
            return new ICode()
                {
                    Element = cls
                };
        }

        /// <summary>
        /// Returns true if the subClass inherits from superClass.
        /// </summary>
        public static bool InheritsFrom(this IClass subClass, IClass superClass)
        {
            // Walks up the super types recursively, either directly or through any ancestor; a
            // cycle in the generalisations would recurse without end, and a null SuperClass
            // throws.
            foreach (var generalisation in subClass.SuperTypes)
            {
                if (generalisation.SuperClass == superClass)
                {
                    return true;
                }

                if (InheritsFrom(generalisation.SuperClass, superClass))
                {
                    return true;
                }
            }
            return false;
        }

        public static IMethod GetMethodByTechnicalName(this IClass cls, string technicalName)
        {
            IEnumerable<IMethod> methods = cls.Methods.Where(c => c.TechnicalName == technicalName);

            // More than one match is treated as an error instead of picking one.
            if (methods.Count() > 1)
            {
                throw new Exception(string.Format("There is more than one Method in Class {0} with name {1}", cls.TechnicalName, technicalName));
            }

            return methods.FirstOrDefault();
        }

        public static IMethod GetMethodByDeclaration(this IClass cls, RiaSession session, string declaration)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException("declaration");
            }

            ILanguage language = LC.GetLanguage(cls.GetAssignedLanguage());
            object outObject;
            // Only the existing-method lookup of the language check is used; the add/edit result
            // is ignored and null is returned when nothing matches.
            LC.GetLanguageComponentsServerWrapper().LanguageOptionsServer(language)
                .CanAddClassMethod(cls, declaration, out outObject);

            return outObject as IMethod;
        }

        public static bool IsInterface(this IClass cls)
        {
            // Sub-stereotypes of "Interface" also count as interfaces.
            return cls.StereoType.IsStereotypeOrSubStereotypeOf("Interface");
        }

        public static bool IsStruct(this IClass cls)
        {
            return cls.ClassKey == "struct";
        }

        public static bool IsClass(this IClass cls)
        {
            // Anything that is neither a struct nor an interface counts as a class.
            return (!cls.IsStruct() && !cls.IsInterface());
        }
        #endregion
    }
}
