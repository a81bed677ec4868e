namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchInterpreter {
	using System;
	using System.Collections.Generic;
	using Antlr.Runtime;
	using Antlr.Runtime.Tree;

	/// <summary>
	/// Parses the tokens of <see cref="SearchInterpreterLexer"/> into the search tree the full-text
	/// search turns into a CONTAINS or FREETEXT condition:
	/// <code>
	/// parse   : or EOF ;
	/// or      : and (OR and)*                       -> ^(OR_GROUP and+) when more than one
	/// and     : unit (AND? (NOT term | unit))*      -> ^(AND_GROUP ...) when more than one
	/// unit    : LPAREN or RPAREN | term ;
	/// term    : WORD -> TERM | FORMS_WORD -> INFECTION_TERM | PHRASE -> EXACT_VALUE
	///         | '!' '!' (WORD | FORMS_WORD) -> TERM ;   // searched as written, no inflection
	/// </code>
	/// A NOT comes out as a NOT_GROUP node followed by the term it excludes; it only joins a
	/// preceding term. Words without any operator, group, phrase or wildcard are a free-text
	/// search (<see cref="IsFreetext"/>). Anything else (a lone '*', '"' or the reserved '~')
	/// is a syntax error, counted in NumberOfSyntaxErrors.
	/// </summary>
	[CLSCompliant(false)]
	public class SearchInterpreterParser : Antlr.Runtime.Parser
	{
		internal static readonly string[] tokenNames = new string[] {
			"<invalid>", "<EOR>", "<DOWN>", "<UP>", "AND", "FORMS_WORD", "INF", "LPAREN", "NOT", "OR", "PHRASE", "QUOTE", "RESERVED1", "RPAREN", "WORD", "WS",
			"AND_GROUP", "EXACT_VALUE", "INFECTION_TERM", "NOT_GROUP", "OR_GROUP", "TERM"
		};
		public const int EOF=-1;
		public const int AND=4;
		public const int FORMS_WORD=5;
		public const int INF=6;
		public const int LPAREN=7;
		public const int NOT=8;
		public const int OR=9;
		public const int PHRASE=10;
		public const int QUOTE=11;
		public const int RESERVED1=12;
		public const int RPAREN=13;
		public const int WORD=14;
		public const int WS=15;
		public const int AND_GROUP=16;
		public const int EXACT_VALUE=17;
		public const int INFECTION_TERM=18;
		public const int NOT_GROUP=19;
		public const int OR_GROUP=20;
		public const int TERM=21;

		private readonly ITreeAdaptor adaptor = new CommonTreeAdaptor();
		private bool isFreetext = false;
		public bool IsFreetext => isFreetext;

		public SearchInterpreterParser(ITokenStream input)
			: this(input, new RecognizerSharedState()) {
		}
		public SearchInterpreterParser(ITokenStream input, RecognizerSharedState state)
			: base(input, state) {
		}

		public override string[] TokenNames { get { return tokenNames; } }

		public AstParserRuleReturnScope<object, IToken> parse() {
			var retval = new AstParserRuleReturnScope<object, IToken>();
			retval.Start = input.LT(1);
			isFreetext = input.LA(1) == WORD;
			for (int i = 1; input.LA(i) != EOF; i++) {
				isFreetext &= input.LA(i) == WORD;
			}
			try {
				object root = adaptor.Nil();
				adaptor.AddChild(root, or());
				adaptor.AddChild(root, adaptor.Create((IToken)Match(input, EOF, null)));
				retval.Tree = adaptor.RulePostProcessing(root);
			}
			catch (RecognitionException re) {
				ReportError(re);
				Recover(input, re);
				retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), re);
			}
			retval.Stop = input.LT(-1);
			return retval;
		}

		private object or() {
			var operands = new List<object> { and() };
			while (input.LA(1) == OR) {
				input.Consume();
				operands.Add(and());
			}
			return Group(OR_GROUP, operands);
		}

		private object and() {
			var operands = new List<object> { unit() };
			while (true) {
				if (input.LA(1) == AND) {
					input.Consume();
				}
				else if (!StartsUnit(1) && input.LA(1) != NOT) {
					break;
				}
				if (input.LA(1) == NOT && !IsExactPrefix()) {
					operands.Add(adaptor.Create(NOT_GROUP, input.LT(1)));
					input.Consume();
					operands.Add(term());
				}
				else {
					operands.Add(unit());
				}
			}
			return Group(AND_GROUP, operands);
		}

		private object unit() {
			if (input.LA(1) != LPAREN) {
				return term();
			}
			input.Consume();
			object group = or();
			Match(input, RPAREN, null);
			return group;
		}

		private object term() {
			bool exact = IsExactPrefix();
			if (exact) {
				input.Consume();
				input.Consume();
			}
			IToken token = input.LT(1);
			switch (token.Type) {
				case WORD:
					input.Consume();
					return adaptor.Create(TERM, token);
				case FORMS_WORD:
					input.Consume();
					return adaptor.Create(exact ? TERM : INFECTION_TERM, token);
				case PHRASE:
					if (!exact) {
						input.Consume();
						return adaptor.Create(EXACT_VALUE, token);
					}
					break;
			}
			throw new NoViableAltException("term", 0, 0, input);
		}

		/// <summary>
		/// "!!" written right before a word: the two '!' and the word touch each other.
		/// </summary>
		private bool IsExactPrefix() {
			IToken first = input.LT(1), second = input.LT(2), word = input.LT(3);
			return first.Type == NOT && second.Type == NOT && first.Text == "!" && second.Text == "!"
				&& (word.Type == WORD || word.Type == FORMS_WORD)
				&& second.StartIndex == first.StopIndex + 1 && word.StartIndex == second.StopIndex + 1;
		}

		private bool StartsUnit(int k) {
			int type = input.LA(k);
			return type == LPAREN || type == WORD || type == FORMS_WORD || type == PHRASE;
		}

		private object Group(int groupType, List<object> operands) {
			if (operands.Count == 1) {
				return operands[0];
			}
			object group = adaptor.Create(groupType, tokenNames[groupType]);
			foreach (object operand in operands) {
				adaptor.AddChild(group, operand);
			}
			return group;
		}
	}
}
