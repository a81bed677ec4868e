/*
 * Defines the Modeling language for the surrounding language framework. It publishes fixed
 * keyword, type and modifier lists, parses short declaration snippets into ANTLR syntax trees, and
 * turns such trees back into text through a StringTemplate-based generator. Text goes in through
 * the Parse overloads, which pick a standalone parser rule from the element type. Text comes back
 * out through the Generate overloads, which pick the matching generator rule for the same element
 * type, so both switches must stay in step. Each parse and generate call builds its own lexer,
 * parser or generator, so the only state kept between calls is LastError and the lazily created
 * options object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;
using Ixtevo.Objectif.Components.ModelingLanguage.Modeling.Grammar;

using Const = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using ST = Antlr3.ST.StringTemplate;

using Antlr.Runtime;
using Antlr.Runtime.Tree;

namespace Ixtevo.Objectif.Components.ModelingLanguage.Modeling
{
	/// <summary>
	/// ModelingLanguage[Grammar] provides the language definition for the Modeling language.
	/// This class implements the pseudo language ("one rule") MDD requires in addition
	/// to the original parser's full grammar implementation.
	/// </summary>
	[LanguageName("Modeling", "Modeling")]
	[LanguageType(Const.LanguageType.ModelingLanguage)]
	public class ModelingLanguage : LanguageBase, ILanguage, ILanguageInternal
	{
		#region Member implementations.
		#region Private attributes.
		/// <summary>
		/// Stays null until Options is first read; the getter then creates it once and returns the
		/// same instance afterwards.
		/// </summary>
		private ILanguageOptions options = null;
		#endregion

		#region Constructors.
		/// <summary>
		/// Initializes a new instance of the ModelingLanguage class.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", 
						 "CA2214:DoNotCallOverridableMethodsInConstructors", 
						 Justification="this one seems to be uncritical")]
		public ModelingLanguage() : base(typeof(ModelingGenerator).Name) {}
		#endregion

		#region ILanguage-related members.
		#region Provided via ILanguage.
		/// <summary>
		/// Implements ILanguage.Options.
		/// Returns an instance of the programming language options.
		/// </summary>
		/// <returns> 
		/// The language's options.
		/// </returns>
		public ILanguageOptions Options
		{
			get
			{
				// Created on first access rather than in the constructor, passing this language
				// instance to the options object.
				if (options == null)
				{
					options = new LanguageOptions(this);
				}

				return (options);
			}
		}

		/// <summary>
		/// Implements ILanguage.GetElementaryTypes.
		/// </summary>
		public IList<String> GetElementaryTypes()
		{
			// A new list is built on every call, so callers may change the result without
			// affecting later calls.
			List<String> elementaryTypes = new List<String>();

			elementaryTypes.Add("nothing");

			return (elementaryTypes);
		}

		/// <summary>
		/// Implements ILanguage.GetMethodElementaryTypes.
		/// </summary>
		public IList<String> GetMethodElementaryTypes()
		{
			// Method types allow both "nothing" and "object", while fields allow only "object" and
			// the general list only "nothing".
			List<String> elementaryTypes = new List<String>();

			elementaryTypes.Add("nothing");
			elementaryTypes.Add("object");

			return (elementaryTypes);
		}

		/// <summary>
		/// Implements ILanguage.GetFieldElementaryTypes.
		/// </summary>
		public IList<String> GetFieldElementaryTypes()
		{
			List<String> elementaryTypes = new List<String>();

			elementaryTypes.Add("object");

			return (elementaryTypes);
		}

		/// <summary>
		/// Implements ILanguage.GetKeywords.
		/// </summary>
		public IList<String> GetKeywords()
		{
			// Each call returns a fresh list of six entries; GetMethodKeywords and
			// GetAttributeKeywords rely on this, since they append to the returned list.
			List<String> keywords = new List<String>();

			keywords.Add("private");
			keywords.Add("public");
			keywords.Add("internal");
			keywords.Add("protected");
			keywords.Add("static");
			keywords.Add("enum");

			return (keywords);
		}

		/// <summary>
		/// Implements ILanguage.GetMethodKeywords
		/// </summary>
		public IList<String> GetMethodKeywords()
		{
			// Appending is harmless here because GetKeywords hands out a new list; the result has
			// eight entries, the six base keywords plus "nothing" and "object".
			IList<String> keywords = GetKeywords();

            keywords.Add("nothing"); // void as 'nothing'
            keywords.Add("object");

			return (keywords);
		}

		/// <summary>
		/// Returns the six base keywords plus "object", seven entries in all; GetSyntaxTokens uses
		/// this list for fields and field declarations.
		/// </summary>
		public IList<String> GetAttributeKeywords()
		{
			IList<String> keywords = GetKeywords();
		
			keywords.Add("object");

			return (keywords);
		}

		/// <summary>
		/// Implements ILanguage.TypeKeywordToTypeString.
		/// </summary>
		public String TypeKeywordToTypeString(String keyword)
		{
			// Every call throws NotSupportedException, whatever the keyword, so no keyword to type
			// string mapping is offered by this language.
			throw (new NotSupportedException());
		}

		/// <summary>
		/// Implements ILanguage.TypeStringToTypeKeyword.
		/// </summary>
		public String TypeStringToTypeKeyword(String type)
		{
			// Likewise throws NotSupportedException for any input.
			throw (new NotSupportedException());
		}

		/// <summary>
		/// Implements ILanguage.HasMddTags.
		/// </summary>
		public Boolean HasMddTags() { return (false); }

		/// <summary>
		/// Implements ILanguage.KnowsElementsOfType.
		/// </summary>
		public Boolean KnowsElementsOfType(Const.LanguageElementType languageElementType)
		{
			Boolean known = false; // assume

			// The incoming value is first reduced with ExtractLanguageElements, and only that
			// reduced value is compared against the seven element kinds below.
			Const.LanguageElementType idealLanguageElementType = 
				Const.EntityTypeExtensions.ExtractLanguageElements(languageElementType);

			switch (idealLanguageElementType)
			{
				case Const.LanguageElementType.CLASS:
				case Const.LanguageElementType.ENUMERATION:
				case Const.LanguageElementType.CONSTRUCTOR:
				case Const.LanguageElementType.DESTRUCTOR:
				case Const.LanguageElementType.FIELD:
				case Const.LanguageElementType.METHOD:
				case Const.LanguageElementType.ENUMERATION_VALUE:
				{
					known = true;
					break;
				}
			} // switch

			// Any reduced kind not listed, such as an interface or a parameter, yields false.
			return (known);
		}

		/// <summary>
		/// Implements ILanguage.GetVisibilities.
		/// </summary>
		public ModifierCombination GetVisibilities(Const.LanguageElementType languageElementType)
		{
			// The element type is ignored, so every kind gets the same four visibilities.
			ModifierCombination modifierCombination = 
				new ModifierCombination(null, ModifierCombinationCheck.All);
		
			// Each visibility gets its own bit: private 1, protected 2, public 4, internal 8.
			modifierCombination.AddModifier("protected", 2L);
			modifierCombination.AddModifier("internal", 8L);
			// Whitelists the value 10, which is protected (2) plus internal (8); it is added
			// before public and private are registered.
			modifierCombination.AddCombinationToWhitelist(10L);
			modifierCombination.AddModifier("public", 4L);
			modifierCombination.AddModifier("private", 1L);

			return (modifierCombination);
		}

		/// <summary>
		/// Implements ILanguage.GetSpecifiers.
		/// </summary>
		public ModifierCombination GetSpecifiers(Const.LanguageElementType languageElementType)
		{
			// Starts empty with the UseWhitelist check; only member kinds receive a modifier
			// below.
			ModifierCombination modifierCombination = 
				new ModifierCombination(null, ModifierCombinationCheck.UseWhitelist);

			// Unlike KnowsElementsOfType, this switches on the raw element type, so combined flags
			// must match a case exactly; PROCEDURE | DECLARATION is therefore listed as its own
			// case.
			switch (languageElementType)
			{
				case Const.LanguageElementType.FIELD:
				case Const.LanguageElementType.CLASS_ATTRIBUTE:
				case Const.LanguageElementType.METHOD:
				case Const.LanguageElementType.PROCEDURE:
				case Const.LanguageElementType.CLASS_METHOD:
				case Const.LanguageElementType.CLASS_MEMBER:
				case Const.LanguageElementType.FIELD_DECLARATION:
				case Const.LanguageElementType.CLASS_ATTRIBUTE_DECLARATION:
				case Const.LanguageElementType.METHOD_DECLARATION:
				case Const.LanguageElementType.PROCEDURE | Const.LanguageElementType.DECLARATION:
				case Const.LanguageElementType.INTERN_METHOD_DECLARATION:
				case Const.LanguageElementType.CLASS_METHOD_DECLARATION:
				case Const.LanguageElementType.CLASS_MEMBER_DECLARATION:
				{
					// "static" with bit 1 is the only specifier, offered for fields, methods,
					// procedures, class attributes and class members, in both plain and
					// declaration form.
					modifierCombination.AddModifier("static", 1L);
					break;
				}
				case Const.LanguageElementType.CLASS:
				case Const.LanguageElementType.INTERFACE:
				case Const.LanguageElementType.ENUMERATION:
				case Const.LanguageElementType.INTERFACE_MEMBER:
				case Const.LanguageElementType.CONSTRUCTOR:
				case Const.LanguageElementType.DESTRUCTOR:
				case Const.LanguageElementType.ENUMERATION_VALUE:
				case Const.LanguageElementType.PARAMETER:
				case Const.LanguageElementType.CLASS_DECLARATION:
				case Const.LanguageElementType.INTERFACE_DECLARATION:
				case Const.LanguageElementType.ENUMERATION_DECLARATION:
				case Const.LanguageElementType.INTERFACE_MEMBER_DECLARATION:
				case Const.LanguageElementType.CONSTRUCTOR_DECLARATION:
				case Const.LanguageElementType.DESTRUCTOR_DECLARATION:
				case Const.LanguageElementType.ENUMERATION_VALUE_DECLARATION:
				case Const.LanguageElementType.PARAMETER_DECLARATION:
				{
                    // Types, constructors, destructors, enumeration values and parameters get an
                    // empty combination, since no specifier applies to them.
                    break;
				}
				default:
				{
					// Any other element type is rejected with an exception rather than given an
					// empty set.
					throw (new ArgumentException(String.Format("Unknown LanguageElementType '{0}'.", languageElementType), "languageElementType"));
				}
			} // switch

			return (modifierCombination);
		}

		/// <summary>
		/// Implements ILanguage.Parse.
		/// </summary>
		public Boolean Parse(Const.LanguageElementType languageElementType, 
							 String content)
		{
			ITree syntaxTree;
			// Delegates to the tree overload and discards the tree, returning only whether the
			// content parsed.
			return (Parse(languageElementType, content, out syntaxTree));
		}

		/// <summary>
		/// Implements ILanguage.Parse.
		/// </summary>
		public Boolean Parse(Const.LanguageElementType languageElementType, 
							 String content, 
						 out IList<Object> syntaxTreeAsList)
		{
			// Stays null when parsing fails; the tree is converted to a list only on success.
			syntaxTreeAsList = null;
			ITree syntaxTree = null;

			Boolean result = Parse(languageElementType, content, out syntaxTree);

			if (result)
			{
				syntaxTreeAsList = SyntaxTreeConverter.SyntaxTreeToList(syntaxTree);
			}

			return (result);
		}
		#endregion

		#region Fully implemented here.
		/// <summary>
		/// Implements ILanguage.LastError.
		/// </summary>
		public String LastError { get; private set; }

		/// <summary>
		/// Implements ILanguage.Parse.
		/// </summary>
		public Boolean Parse(Const.LanguageElementType languageElementType, 
							 String content, 
						 out ITree syntaxTree)
		{
			// Cleared first so a value from an earlier call never outlives this one.
			LastError = null;

            syntaxTree = null;

            // Null or empty input fails before any lexer is created, with LastError set to "Empty
            // content"; whitespace-only content still goes to the parser.
            if (String.IsNullOrEmpty(content))
			{
                LastError = "Empty content";
				return (false);
			}

			// A fresh chain is built per call: the string stream feeds the lexer, the token stream
			// buffers its tokens, and the parser reads from that buffer, so no token state carries
			// over between calls.
			ICharStream charStream = new ANTLRStringStream(content);
            ModelingLexer lexer = new ModelingLexer(charStream);
		    CommonTokenStream tokenStream = new CommonTokenStream(lexer);
            ModelingParser modelerParser = new ModelingParser(tokenStream);
		
			AstParserRuleReturnScope<Object, IToken> result = null;

			// Each element type maps to a standalone parser rule; Generate maps the same types to
			// the matching lg_ generator rules, so that a parsed tree can be turned back into
			// text.
			switch (languageElementType)
			{
				case Const.LanguageElementType.CONSTRUCTOR_DECLARATION:
				{
					result = modelerParser.constructor_declaration_standalone();
					break;
				}
				case Const.LanguageElementType.DESTRUCTOR_DECLARATION:
				{
					result = modelerParser.destructor_declaration_standalone();
					break;
				}
				case Const.LanguageElementType.ENUMERATION_DECLARATION:
				{
					result = modelerParser.enumeration_declaration_standalone();
					break;
				}
				case Const.LanguageElementType.ENUMERATION_VALUE_DECLARATION:
				{
					result = modelerParser.enumeration_value_declaration_standalone();
					break;
				}
				case Const.LanguageElementType.FIELD_DECLARATION:
				{
					result = modelerParser.field_declaration_standalone();
					break;
				}
				// Method, internal method and procedure declarations all share the single method
				// rule.
				case Const.LanguageElementType.METHOD_DECLARATION:
				case Const.LanguageElementType.INTERN_METHOD_DECLARATION:
				case Const.LanguageElementType.PROCEDURE | Const.LanguageElementType.DECLARATION:
				{
					result = modelerParser.method_declaration_standalone();
					break;
				}
				case Const.LanguageElementType.PARAMETER_DECLARATION:
				{
					result = modelerParser.parameter_declaration_standalone();
					break;
				}
				default:
				{
                    // Element types with no standalone rule, such as a class declaration, throw
                    // ArgumentException instead of returning false.
                    throw (new ArgumentException(String.Format("Unknown LanguageElementType '{0}'.", languageElementType), "languageElementType"));
				}
			} // switch

			// Lexer and parser errors are summed; a single error from either makes the result
			// false, even if the parser still returned a tree.
			Int32 errors = (lexer.ErrorMessages.Count + modelerParser.NumberOfSyntaxErrors);

			if ((errors < 1) && (result != null))
			{
				// The tree is handed out only when there were no errors, so on failure the out
				// value stays null.
				syntaxTree = (ITree) result.Tree; // store syntax tree here ...
			}

			return (errors < 1);
		}

		/// <summary>
		/// Implements ILanguage.ParseReturnType.
		/// </summary>
		public Boolean ParseReturnType(String content, 
								   out ITree returnTypeSyntaxTree)
		{
			LastError = null;

			returnTypeSyntaxTree = null;

            if (String.IsNullOrEmpty(content))
			{
                LastError = "Empty content";
				return (false);
			}

			ICharStream charStream = new ANTLRStringStream(content);
            ModelingLexer lexer = new ModelingLexer(charStream);
		    CommonTokenStream tokenStream = new CommonTokenStream(lexer);
            ModelingParser modelerParser = new ModelingParser(tokenStream);
			AstParserRuleReturnScope<Object, IToken> result = null;

			// Uses the return_type rule, which is separate from the type rule used by ParseType;
			// GenerateReturnType is its counterpart.
			result = modelerParser.return_type();

			// The lexer's and the parser's errors are counted here, and LastError below prefers the
			// lexer's first message when there is one.
			Int32 errors = (lexer.ErrorMessages.Count + modelerParser.NumberOfSyntaxErrors);

			if ((errors < 1) && (result != null))
			{
				returnTypeSyntaxTree = (ITree) result.Tree; // store syntax tree here ...
			}

			if (errors > 0)
			{
				LastError = lexer.ErrorMessages.FirstOrDefault() ?? modelerParser.ErrorMessages.FirstOrDefault();
			}

			return (errors < 1);
		}

		/// <summary>
		/// Implements ILanguage.ParseType.
		/// </summary>
		public Boolean ParseType(String content, 
							 out ITree typeSyntaxTree)
		{
			LastError = null;

			typeSyntaxTree = null;

            if (String.IsNullOrEmpty(content))
			{
                LastError = "Empty content";
				return (false);
			}

			ICharStream charStream = new ANTLRStringStream(content);
            ModelingLexer lexer = new ModelingLexer(charStream);
		    CommonTokenStream tokenStream = new CommonTokenStream(lexer);
            ModelingParser modelerParser = new ModelingParser(tokenStream);
			AstParserRuleReturnScope<Object, IToken> result = null;

			// Uses the type rule; the resulting tree is the input GenerateType expects.
			result = modelerParser.type();

			Int32 errors = (lexer.ErrorMessages.Count + modelerParser.NumberOfSyntaxErrors);

			if ((errors < 1) && (result != null))
			{
				typeSyntaxTree = (ITree) result.Tree; // store syntax tree here ...
			}

			if (errors > 0)
			{
				// As in ParseReturnType, the lexer's first message wins over the parser's.
				LastError = lexer.ErrorMessages.FirstOrDefault() ?? modelerParser.ErrorMessages.FirstOrDefault();
			}

			return (errors < 1);
		}

		/// <summary>
		/// Implements ILanguage.FindTypes.
		/// </summary>
		public IList<TypeReference> FindTypes(String content, ITree syntaxTreeOfContent)
		{
			// Returns an empty list, not null, when either the content or the tree is missing.
			IList<TypeReference> typeReferences = new List<TypeReference>();
			
			if ((syntaxTreeOfContent == null) ||
				(String.IsNullOrEmpty(content)))
			{
				return (typeReferences);
			}

			// An explicit stack instead of recursion walks the tree depth-first, visiting each
			// node before its children.
			Stack<ITree> nextNode = new Stack<ITree>();
			nextNode.Push(syntaxTreeOfContent);
			
			while (nextNode.Count > 0)
			{
				ITree tn = nextNode.Pop(); // current node
                
				// Only nodes whose token type is 49 produce a reference; all other nodes are just
				// traversed.
				if (tn.Type == 49)
				{
					ITree typeName = null;

					if (tn.Type == 49)
					{
							// The name token is the first child of the subtree that TreeWalker
							// finds under "TN_NAME"; its line and column locate it in the content.
							typeName = TreeWalker.GetSubTree(tn, this, "TN_NAME").GetChild(0);
					}

					// CalculateContentIndex turns the token's line and column into an offset into
					// content, so the reference points back into the original text.
					Int32 startOffset = this.CalculateContentIndex(content, 
																   typeName.Line, 
																   typeName.CharPositionInLine);
					// The end is exclusive: a name "Foo" starting at offset 10 gives the range 10
					// to 13.
					Int32 endOffset = (startOffset + typeName.Text.Length);

					typeReferences.Add(new TypeReference(typeName.Text, 
														 startOffset,
														 endOffset));
				}

				// add new elements in reverse order to stack iteration through nodes in tree order
				for (Int32 i = tn.ChildCount - 1; (i >= 0); i--)
				{
                    ITree child = tn.GetChild(i);
                    nextNode.Push(child);
				}
			}

			// References come out in the order their nodes appear in the tree.
			return (typeReferences);
		}

		/// <summary>
		/// Implements ILanguage.Generate.
		/// </summary>
		public Boolean Generate(Const.LanguageElementType languageElementType, 
                                ITree               syntaxTree,
							out String              generatedCode)
		{
			// Both values are reset per call; generatedCode starts empty so a failed run never
			// returns stale text.
			LastError = null;
			generatedCode = String.Empty;

			// The syntax tree is read as a node stream by a new generator on each call.
			ITreeNodeStream nds = new CommonTreeNodeStream(syntaxTree);

            ModelingGenerator generator = new ModelingGenerator(nds); 

            // The template group from TemplateLib is assigned before any rule runs, since each
            // rule's result is a template (ST) rendered to a string below.
            generator.TemplateGroup = TemplateLib;
			TemplateTreeRuleReturnScope<ST, CommonTree> result = null;

			// Mirrors the switch in Parse: the same element types select the lg_ counterpart of
			// the rule that built the tree.
			switch (languageElementType)
			{
				case Const.LanguageElementType.CONSTRUCTOR_DECLARATION:
				{
					result = generator.lg_constructor_declaration_standalone();
					break;
				}
				case Const.LanguageElementType.DESTRUCTOR_DECLARATION:
				{
					result = generator.lg_destructor_declaration_standalone();
					break;
				}
				case Const.LanguageElementType.ENUMERATION_DECLARATION:
				{
					result = generator.lg_enumeration_declaration_standalone();
					break;
				}
				case Const.LanguageElementType.ENUMERATION_VALUE_DECLARATION:
				{
					result = generator.lg_enumeration_value_declaration_standalone();
					break;
				}
				case Const.LanguageElementType.FIELD_DECLARATION:
				{
					result = generator.lg_field_declaration_standalone();
					break;
				}
				case Const.LanguageElementType.METHOD_DECLARATION:
				case Const.LanguageElementType.INTERN_METHOD_DECLARATION:
				case Const.LanguageElementType.PROCEDURE | Const.LanguageElementType.DECLARATION:
				{
					result = generator.lg_method_declaration_standalone();
					break;
				}
				case Const.LanguageElementType.PARAMETER_DECLARATION:
				{
					result = generator.lg_parameter_declaration_standalone();
					break;
				}
				default:
				{
					throw (new ArgumentException(String.Format("Unknown LanguageElementType '{0}'.", languageElementType), "languageElementType"));
				}
			} // switch

			// Only the generator's own syntax errors are counted here.
			Int32 errors = generator.NumberOfSyntaxErrors;
			
			if ((errors < 1) && (result != null))
			{
				// A successful rule may still return no template; that case yields an empty string
				// rather than null.
				generatedCode = (result.Template == null) ? String.Empty : result.Template.ToString();
			}

			if (errors > 0)
			{
				// Only the first generator message is kept in LastError.
				LastError = generator.ErrorMessages.FirstOrDefault();
			}

			return (errors < 1);
		}

		/// <summary>
		/// Implements ILanguage.Generate.
		/// </summary>
		public Boolean Generate(Const.LanguageElementType languageElementType, 
								IList<Object> syntaxTreeAsList, 
							out String generatedCode)
		{
			// The list form is turned back into a tree with SyntaxTreeConverter and handed to the
			// tree overload, the reverse of what the list-returning Parse does.
			return (Generate(languageElementType, 
							 SyntaxTreeConverter.ListToSyntaxTree(syntaxTreeAsList), 
							 out generatedCode));
		}

		/// <summary>
		/// Implements ILanguage.GenerateType.
		/// </summary>
		public Boolean GenerateType(ITree typeSyntaxTree, 
							    out String generatedTypeString)
		{
			LastError = null;
			generatedTypeString = String.Empty;

			ITreeNodeStream nds = new CommonTreeNodeStream(typeSyntaxTree);

            ModelingGenerator generator = new ModelingGenerator(nds); 

            generator.TemplateGroup = TemplateLib;

			TemplateTreeRuleReturnScope<ST, CommonTree> result = null;
			// Generates from a tree shaped like those ParseType produces, via the lg_type rule.
			result = generator.lg_type();

			Int32 errors = generator.NumberOfSyntaxErrors;
			
			if ((errors < 1) && (result != null))
			{
				generatedTypeString = (result.Template == null) ? String.Empty : result.Template.ToString();
			}

			if (errors > 0)
			{
				LastError = generator.ErrorMessages.FirstOrDefault();
			}

			return (errors < 1);
		}

		/// <summary>
		/// Implements ILanguage.GenerateReturnType.
		/// </summary>
		public Boolean GenerateReturnType(ITree typeSyntaxTree,
									  out String generatedTypeString)
		{
			LastError = null;
			generatedTypeString = String.Empty;

			ITreeNodeStream nds = new CommonTreeNodeStream(typeSyntaxTree);

            ModelingGenerator generator = new ModelingGenerator(nds); 

            generator.TemplateGroup = TemplateLib;

			TemplateTreeRuleReturnScope<ST, CommonTree> result = null;
			// Counterpart of ParseReturnType, using the lg_return_type rule.
			result = generator.lg_return_type();

			Int32 errors = generator.NumberOfSyntaxErrors;
			
			if ((errors < 1) && (result != null))
			{
				generatedTypeString = (result.Template == null) ? String.Empty : result.Template.ToString();
			}

			if (errors > 0)
			{
				LastError = generator.ErrorMessages.FirstOrDefault();
			}

			return (errors < 1);
		}

		/// <summary>
		/// Implements ILanguage.ToIdentifier.
		/// </summary>
		public String ToIdentifier(Const.LanguageElementType languageElementType, 
							   String name)
		{
			// Null or empty names give an empty string, and so do names that are only whitespace
			// (checked after trimming).
			if (String.IsNullOrEmpty(name))
			{
				return (String.Empty);
			}

			// trim
			String identifier = name.Trim();

			if (String.IsNullOrEmpty(identifier))
			{
				return (String.Empty);
			}

			// if starts with digit or not an alpha character or underscore, prefix result with an underscore character
			if (new Regex("^[^a-zA-Z_]").IsMatch(identifier.Substring(0, 1)))
			{
				// Example: " 3rd-party " trims to "3rd-party"; its first character '3' is outside
				// [a-zA-Z_], so it becomes "_3rd-party", and the replace below turns it into
				// "_3rd_party". Only ASCII letters count, so a leading 'é' also gets the prefix.
				identifier = String.Format("_{0}", identifier);
			}

			// replace non alphanumeric characters with underscore
			identifier = Regex.Replace(identifier, "[^0-9a-zA-Z_]", "_");

			// The result is as long as the trimmed name or one character longer; the element type
			// does not affect it.
			return (identifier);
		}

		/// <summary>
		/// Implements ILanguage.GetSyntaxTokens.
		/// </summary>
		public SyntaxTokens GetSyntaxTokens(Const.LanguageElementType languageElementType, 
											IEnumerable<String> systemTypes)
		{
			// The keyword list is chosen by element kind, then categories, groups and rules are
			// added between BeginUpdate and EndUpdate.
			SyntaxTokens syntaxTokens = new SyntaxTokens();

			Const.LanguageElementType idealLanguageElementType = 
				Const.EntityTypeExtensions.ExtractLanguageElements(languageElementType);

			// BeginUpdate sits before the try and EndUpdate in the finally, so EndUpdate runs even
			// when an unknown element type throws below.
			syntaxTokens.BeginUpdate();

			switch (idealLanguageElementType)
			{
				case Const.LanguageElementType.FIELD:
				case Const.LanguageElementType.FIELD_DECLARATION:
				{
					syntaxTokens.Keywords = GetAttributeKeywords();
					break;
				}
				case Const.LanguageElementType.METHOD:
				case Const.LanguageElementType.METHOD_DECLARATION:
				{
					syntaxTokens.Keywords = GetMethodKeywords();
					break;
				}
				default:
				{
					// All other kinds fall back to the six base keywords.
					syntaxTokens.Keywords = GetKeywords();
					break;
				}
			} // switch

			// These characters split input into tokens for the rules set up below.
			syntaxTokens.SplitCharacters = " {}[]().,:;+-*/%|^!~=?@#";
			// Three categories numbered 1 to 3: modifiers (shared by the visibility and specifier
			// groups), keywords and types.
			SyntaxTokenCategory categoryModifier   = syntaxTokens.AddCategory("Modifier",   1);
			SyntaxTokenCategory categoryKeyword    = syntaxTokens.AddCategory("Keyword",    2);
			SyntaxTokenCategory categoryTypeLiteral = syntaxTokens.AddCategory("Type", 3);

			SyntaxTokenGroup groupVisibility = syntaxTokens.AddGroup("Visibility", categoryModifier);
			SyntaxTokenGroup groupSpecifier  = syntaxTokens.AddGroup("Specifier",  categoryModifier);
			SyntaxTokenGroup groupTypeLiteral = syntaxTokens.AddGroup("Type", categoryTypeLiteral);

			// The type group is filled with every caller-supplied system type, and the same
			// sequence is stored as TypeNames; a null systemTypes would throw in the foreach.
			if (groupTypeLiteral != null)
			{
				foreach (String item in systemTypes)
				{
					groupTypeLiteral.AddItem(item);
				} // foreach

				syntaxTokens.TypeNames = systemTypes;
			}

			try
			{
				switch (idealLanguageElementType)
				{
					case Const.LanguageElementType.CONSTRUCTOR:
					case Const.LanguageElementType.DESTRUCTOR:
					case Const.LanguageElementType.FIELD:
					case Const.LanguageElementType.CONSTRUCTOR_DECLARATION:
					case Const.LanguageElementType.DESTRUCTOR_DECLARATION:
					case Const.LanguageElementType.FIELD_DECLARATION:
					{
						// Marks protected and internal as a permitted pair in both directions,
						// mirroring the protected plus internal value 10 whitelisted in
						// GetVisibilities.
						groupVisibility.AddItem("public").AddItem("private").AddItem("protected")
									  .AddItem("internal")
									  .AddBidirectionalPermission("protected", "internal");
						groupSpecifier.AddItem("static");

						// Adds one-way prohibitions from the type group to the visibility and
						// specifier groups; the default stack lists visibility, then specifier,
						// then type.
						syntaxTokens.AddUnidirectionalProhibition(groupTypeLiteral, groupVisibility)
								   .AddUnidirectionalProhibition(groupTypeLiteral, groupSpecifier);
						syntaxTokens.DefaultGroupStack.AddGroup(groupVisibility)
													 .AddGroup(groupSpecifier)
													 .AddGroup(groupTypeLiteral);
						break;
					}
					case Const.LanguageElementType.METHOD:
					case Const.LanguageElementType.METHOD_DECLARATION:
					{
						groupVisibility.AddItem("public").AddItem("private").AddItem("protected")
									  .AddItem("internal")
									  .AddBidirectionalPermission("protected", "internal");
						groupSpecifier.AddItem("static");

						syntaxTokens.AddUnidirectionalProhibition(groupTypeLiteral, groupVisibility)
								   .AddUnidirectionalProhibition(groupTypeLiteral, groupSpecifier);
						syntaxTokens.DefaultGroupStack.AddGroup(groupVisibility)
													 .AddGroup(groupSpecifier)
													 .AddGroup(groupTypeLiteral);
						// Methods also get a "Param" group stack opened by '(' and separated by
						// ',', whose entries come from the type group.
						syntaxTokens.AddGroupStack("Param", '(', ',').AddGroup(groupTypeLiteral);
						break;
					}
					case Const.LanguageElementType.ENUMERATION:
					case Const.LanguageElementType.ENUMERATION_DECLARATION:
					{
						groupVisibility.AddItem("public").AddItem("private").AddItem("protected")
									  .AddItem("internal")
									  .AddBidirectionalPermission("protected", "internal");

						// Enumerations have no specifier group; instead an "enum" keyword group
						// follows the visibility group.
						SyntaxTokenGroup groupConstant = syntaxTokens.AddGroup("Keyword", categoryKeyword);
						groupConstant.AddItem("enum");

						syntaxTokens.AddUnidirectionalProhibition(groupConstant, groupVisibility);
						syntaxTokens.DefaultGroupStack.AddGroup(groupVisibility)
													 .AddGroup(groupConstant);
						break;
					}
					case Const.LanguageElementType.ENUMERATION_VALUE:
					case Const.LanguageElementType.ENUMERATION_VALUE_DECLARATION:
					{
						// Enumeration values get no groups or rules, only the keywords and system
						// types added above.
						break;
					}
					default:
					{
						// Kinds without token rules, such as a class, throw here; EndUpdate still
						// runs from the finally.
						throw (new ArgumentException(String.Format("Unknown LanguageElementType '{0}'.", languageElementType), "languageElementType"));
					}
				} // switch

	            // Elementary types are added last and only for fields ("object") and methods
	            // ("nothing", "object"); other kinds keep just the supplied system types.
	            switch (idealLanguageElementType)
	            {
	                case Const.LanguageElementType.FIELD:
	                case Const.LanguageElementType.FIELD_DECLARATION:
	                {
	                    if (groupTypeLiteral != null)
	                    {
	                        groupTypeLiteral.AddItems(GetFieldElementaryTypes());
	                    }

	                    break;
	                }
	                case Const.LanguageElementType.METHOD:
	                case Const.LanguageElementType.METHOD_DECLARATION:
	                {
	                    if (groupTypeLiteral != null)
	                    {
	                        groupTypeLiteral.AddItems(GetMethodElementaryTypes());
	                    }

	                    break;
	                }
	            } // switch
			}
			finally
			{
				syntaxTokens.EndUpdate();
			}

			return (syntaxTokens);
		}
		#endregion

		#region Must be implemented in the derived classes.
		/// <summary>
		/// Implements ILanguage.KnowsParserTokenType.
		/// </summary>
		public Boolean KnowsParserTokenType(String parserTokenTypeName)
		{
			// Checks for an exact, case-sensitive match against the generated parser's token name
			// table.
			return (ModelingParser.tokenNames.Contains(parserTokenTypeName));
		}

		/// <summary>
		/// Implements ILanguage.GetParserTokenType.
		/// Returns a - in the generated ModelingParser class defined - token name's type value.
		/// </summary>
		/// <param name="parserTokenTypeName"> 
		/// Identifies the parser token type.
		/// </param>
		/// <returns> 
		/// The parser token type.
		/// </returns>
		public Int32 GetParserTokenType(String parserTokenTypeName)
		{
			// The token type is the name's index in the generated tokenNames array; IndexOf
			// returns -1 for an unknown name.
			Int32 parserTokenType = Array.IndexOf(ModelingParser.tokenNames, 
				parserTokenTypeName);

			// Both -1 and the first four indexes are rejected, so only names found at index 4 or
			// later come back as token types.
			if (parserTokenType < 4) // means parserTokenTypeName invalid
			{
				throw new ArgumentException("Token type name is invalid.");
			}

			return (parserTokenType);
		}
		#endregion
		#endregion
		#endregion
	} // class ModelingLanguage
} // namespace Ixtevo.Objectif.Components.ModelingLanguage.Modeling
