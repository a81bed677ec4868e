/*
 * Implements the language-components server interface, mostly by forwarding each call to static
 * LCServer methods. The specifier operations are the exception: they read and write a long bit
 * mask stored on the entity itself. The specifier helpers test the entity against the same ordered
 * list of entity interfaces plus TypeParameter, and the first match wins. Setting a specifier
 * reads the mask, changes one flag and writes the mask back, so GetSpecifiers and SetSpecifiers
 * must keep recognizing the same types.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageServer
{
	public class LCServerWrapper : ILanguageComponentsServerWrapper
	{
		#region ILanguageComponentsServerWrapper Members

		public LanguageElementType GetBasicLanguageElementType(object entity)
		{
			return LCServer.GetBasicLanguageElementType(entity);
		}

		public IList<object> ConstructSignatureTreeAsList(LanguageElementType languageElementType,
			object entity, ILanguage language)
		{
			// The timestamp returned through the out parameter is discarded; the tree is built
			// with no construct options and false for the boolean flag.
			DateTime _;
			return LCServer.ConstructTreeAsList(languageElementType, entity, language,
				TreeWalkerConstructOptions.None, false, out _);
		}

		public void ReverseSignature(RiaSession session, LanguageElementType languageElementType,
			object entity, ILanguage language, IList<object> syntaxTreeAsList)
		{
			LCServer.ReverseEngineering(session, languageElementType, entity, language, syntaxTreeAsList);
		}

		public string GenerateType(ILanguage language, object entity)
		{
			return LCServer.GenerateType(language, entity);
		}

		public string GetTypeName(ILanguage language, object entity)
		{
			return LCServer.GetTypeName(language, entity);
		}

		/// <summary>
		/// Each call creates a new options server over language.Options.
		/// </summary>
		public ILanguageOptionsServer LanguageOptionsServer(ILanguage language)
		{
			return new LanguageOptionsServer(language.Options);
		}

		/// <summary>
		/// Any entity that matches none of the listed types, including null, yields 0, so it reads
		/// as having no specifiers set.
		/// </summary>
		private long GetSpecifiers(object entity)
		{
			if (entity is IAttribute)
				return (entity as IAttribute).Specifiers;
			if (entity is IClassProperty)
				return (entity as IClassProperty).Specifiers;
			if (entity is IMethod)
				return (entity as IMethod).Specifiers;
			if (entity is IClass)
				return (entity as IClass).Specifiers;
			if (entity is IEnumeration)
				return (entity as IEnumeration).Specifiers;
			if (entity is IClassEvent)
				return (entity as IClassEvent).Specifiers;
			if (entity is IDelegate)
				return (entity as IDelegate).Specifiers;
			if (entity is IParameter)
				return (entity as IParameter).Specifiers;
			if (entity is TypeParameter)
				return (entity as TypeParameter).Specifiers;

			return 0;
		}

		/// <summary>
		/// An entity of an unlisted type is left unchanged, so SetSpecifier silently has no effect
		/// on it.
		/// </summary>
		private void SetSpecifiers(object entity, long specifiers)
		{
			if (entity is IAttribute)
				(entity as IAttribute).Specifiers = specifiers;
			else if (entity is IClassProperty)
				(entity as IClassProperty).Specifiers = specifiers;
			else if (entity is IMethod)
				(entity as IMethod).Specifiers = specifiers;
			else if (entity is IClass)
				(entity as IClass).Specifiers = specifiers;
			else if (entity is IEnumeration)
				(entity as IEnumeration).Specifiers = specifiers;
			else if (entity is IClassEvent)
				(entity as IClassEvent).Specifiers = specifiers;
			else if (entity is IDelegate)
				(entity as IDelegate).Specifiers = specifiers;
			else if (entity is IParameter)
				(entity as IParameter).Specifiers = specifiers;
			else if (entity is TypeParameter)
				(entity as TypeParameter).Specifiers = specifiers;
		}

		public bool IsSpecifierSet(object entity, string specifierName)
		{
			long specifiers = GetSpecifiers(entity);
			// Enum.Parse matches the name case-insensitively and throws for a name not defined in
			// Specifier. For example, a mask of 5 tested against a flag of 4 gives 5 & 4 = 4,
			// which is non-zero, so the result is true.
			long specifierFlag = (long)Enum.Parse(typeof(Specifier), specifierName, true);
			return (specifiers & specifierFlag) != 0;
		}

		public void SetSpecifier(object entity, string specifierName, bool isSet)
		{
			long specifiers = GetSpecifiers(entity);
			long specifierFlag = (long)Enum.Parse(typeof(Specifier), specifierName, true);
			// Only the parsed flag's bits change and all other bits are kept. For example, setting
			// flag 2 on mask 5 gives 7, and clearing flag 4 from 5 gives 1.
			if (isSet)
				specifiers |= specifierFlag;
			else
				specifiers &= ~specifierFlag;

			SetSpecifiers(entity, specifiers);
		}

		public object InvokeExtensionMethod(string methodName, Type extendedType, object[] parameters)
		{
			return LCServer.InvokeExtensionMethod(methodName, extendedType, parameters);
		}
		#endregion
	}
}
