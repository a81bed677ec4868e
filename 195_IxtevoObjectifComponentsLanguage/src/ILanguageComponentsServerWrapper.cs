/*
 * Server-side bridge between model entities, passed untyped as object, and an ILanguage: it
 * classifies an entity, builds its signature as a syntax-tree list in the IList<object> form
 * ILanguage parses and generates, writes a list back within a RiaSession, reads and sets
 * specifiers by name, and calls extension methods by name and extended type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;


namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    public interface ILanguageComponentsServerWrapper
    {
        LanguageElementType GetBasicLanguageElementType(object entity);

        IList<object> ConstructSignatureTreeAsList(LanguageElementType entityType, object entity, ILanguage language);

        void ReverseSignature(RiaSession session, LanguageElementType entityType, object entity, ILanguage language, IList<object> syntaxTreeAsList);

        string GenerateType(ILanguage language, object entity);

        string GetTypeName(ILanguage language, object entity);

        ILanguageOptionsServer LanguageOptionsServer(ILanguage language);

        bool IsSpecifierSet(object entity, string specifierName);

        void SetSpecifier(object entity, string specifierName, bool isSet);

        object InvokeExtensionMethod(string methodName, Type extendedType, object[] parameters);
    }
}
