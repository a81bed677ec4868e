namespace Ixtevo.Objectif.Components.ModelingLanguage.Modeling.Grammar {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Antlr.Runtime;
	using Antlr.Runtime.Tree;

	[System.CodeDom.Compiler.GeneratedCode("ANTLR", "null")]
	[System.CLSCompliant(false)]
	public partial class ModelingParser : Parser {
		internal static readonly string[] tokenNames = new string[] {
			"<invalid>", "<EOR>", "<DOWN>", "<UP>", "CHAR", "ENUM_VALUE_IDENTIFIER", "EOL", "ESC_SEQ", "FLOAT", "IDENTIFIER", "INT", "KEYWORD_ENUM", "KEYWORD_FALSE", "KEYWORD_INTERNAL", "KEYWORD_PRIVATE", "KEYWORD_PROTECTED", "KEYWORD_PUBLIC", "KEYWORD_STATIC", "KEYWORD_TRUE", "LINE_WS", "OCTAL_ESC", "STRING", "TN_CLASS", "TN_CLASS_DECL", "TN_CLASS_MEMBERS", "TN_CONSTRUCTOR", "TN_CONSTRUCTOR_DECL", "TN_DESTRUCTOR", "TN_DESTRUCTOR_DECL", "TN_ENUMERATION", "TN_ENUMERATION_DECL", "TN_ENUMERATION_VALUE", "TN_ENUMERATION_VALUE_DECL", "TN_FIELD", "TN_FIELD_DECL", "TN_INIT", "TN_METHOD", "TN_METHOD_DECL", "TN_MODIFIERS", "TN_NAME", "TN_PARAM", "TN_PARAMS", "TN_PROPERTY", "TN_PROPERTY_DECL", "TN_PROPERTY_GET", "TN_PROPERTY_SET", "TN_RANK_SPECIFIERS", "TN_RETURN_TYPE", "TN_STRING", "TN_TYPE", "TN_TYPE_ARGUMENTS", "UNDEFINED_TOKEN", "'('", "')'", "','", "'.'", "'<'", "'='", "'>'", "'['", "']'", "'~'"
		};
		public const int EOF=-1;
		public const int T__52=52;
		public const int T__53=53;
		public const int T__54=54;
		public const int T__55=55;
		public const int T__56=56;
		public const int T__57=57;
		public const int T__58=58;
		public const int T__59=59;
		public const int T__60=60;
		public const int T__61=61;
		public const int CHAR=4;
		public const int ENUM_VALUE_IDENTIFIER=5;
		public const int EOL=6;
		public const int ESC_SEQ=7;
		public const int FLOAT=8;
		public const int IDENTIFIER=9;
		public const int INT=10;
		public const int KEYWORD_ENUM=11;
		public const int KEYWORD_FALSE=12;
		public const int KEYWORD_INTERNAL=13;
		public const int KEYWORD_PRIVATE=14;
		public const int KEYWORD_PROTECTED=15;
		public const int KEYWORD_PUBLIC=16;
		public const int KEYWORD_STATIC=17;
		public const int KEYWORD_TRUE=18;
		public const int LINE_WS=19;
		public const int OCTAL_ESC=20;
		public const int STRING=21;
		public const int TN_CLASS=22;
		public const int TN_CLASS_DECL=23;
		public const int TN_CLASS_MEMBERS=24;
		public const int TN_CONSTRUCTOR=25;
		public const int TN_CONSTRUCTOR_DECL=26;
		public const int TN_DESTRUCTOR=27;
		public const int TN_DESTRUCTOR_DECL=28;
		public const int TN_ENUMERATION=29;
		public const int TN_ENUMERATION_DECL=30;
		public const int TN_ENUMERATION_VALUE=31;
		public const int TN_ENUMERATION_VALUE_DECL=32;
		public const int TN_FIELD=33;
		public const int TN_FIELD_DECL=34;
		public const int TN_INIT=35;
		public const int TN_METHOD=36;
		public const int TN_METHOD_DECL=37;
		public const int TN_MODIFIERS=38;
		public const int TN_NAME=39;
		public const int TN_PARAM=40;
		public const int TN_PARAMS=41;
		public const int TN_PROPERTY=42;
		public const int TN_PROPERTY_DECL=43;
		public const int TN_PROPERTY_GET=44;
		public const int TN_PROPERTY_SET=45;
		public const int TN_RANK_SPECIFIERS=46;
		public const int TN_RETURN_TYPE=47;
		public const int TN_STRING=48;
		public const int TN_TYPE=49;
		public const int TN_TYPE_ARGUMENTS=50;
		public const int UNDEFINED_TOKEN=51;

		private static readonly bool[] decisionCanBacktrack = new bool[0];

		private ITreeAdaptor adaptor;

		public ModelingParser(ITokenStream input)
			: this(input, new RecognizerSharedState()) {
		}

		public ModelingParser(ITokenStream input, RecognizerSharedState state)
			: base(input, state) {
			ITreeAdaptor adaptor = null;
			this.adaptor = adaptor != null ? adaptor : new CommonTreeAdaptor();
		}
		
		public ITreeAdaptor TreeAdaptor {
			get { return this.adaptor; }
			set {
			    this.adaptor = value;
			}
		}

		override public string[] TokenNames {
			get { return ModelingParser.tokenNames; }
		}

		override public string GrammarFileName {
			get { return "H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\Modeling.g"; }
		}


		private IList<string> _errorMessages = new List<string>();
		public IList<string> ErrorMessages
		{
			get { return _errorMessages; }
		}

		public override void EmitErrorMessage(string msg)
		{
			_errorMessages.Add(msg);
		}

	private object CreateTnStringNode(IToken startToken, IToken stopToken)
	{
		return adaptor.Create(TN_STRING, startToken, input.ToString(startToken, stopToken));
	}
	
	private void CheckEnumModifiers(IList<ITree> modifiers)
	{
		CheckAccessLevelModifiers(modifiers);
	}

	private void CheckConstructorModifiers(IList<ITree> modifiers)
	{
		CheckAccessLevelModifiers(modifiers);
	}
	
	private void CheckMethodModifiers(IList<ITree> modifiers)
	{
		CheckAccessLevelModifiers(modifiers);
	}
	
	private void CheckFieldModifiers(IList<ITree> modifiers)
	{
		CheckAccessLevelModifiers(modifiers);
	}
	
	private void CheckAccessLevelModifiers(IList<ITree> modifiers)
	{
		CheckSingleAppearance(modifiers);
		CheckCombinationDoesNotExist(modifiers, new []{ KEYWORD_INTERNAL, KEYWORD_PRIVATE, KEYWORD_PUBLIC }); 
        CheckCombinationDoesNotExist(modifiers, new []{ KEYWORD_PROTECTED, KEYWORD_PRIVATE, KEYWORD_PUBLIC }); 
	}
	
	private void CheckSingleAppearance(IList<ITree> modifiers)
	{
		IList<int> tokenTypes = new List<int>();
		foreach (var m in modifiers)
		{
			if(tokenTypes.Contains(m.Type))
			{
				throw new RecognitionException(string.Format("Modifier '{0}' must not appear multiple times!",m.Text), input);
			}
			tokenTypes.Add(m.Type);
		}
	}

    private void CheckCombinationDoesNotExist(IList<ITree> modifiers, IList<int> tokenTypes)
    {
        IList<ITree> incompatible = new List<ITree>();
        var failure = 0;
        foreach (var tokenType in tokenTypes)
        {
            var index = ModifierIndex(modifiers, tokenType);
            if (index > -1)
            {
                failure++;
                incompatible.Add(modifiers[index]);
            }
        }

        if (failure > 1)
            throw new RecognitionException(
                string.Format("The modifiers '{0}' cannot be used together!", incompatible
                .Aggregate("", (string s, ITree t) =>
                {
                    if (string.IsNullOrEmpty(s))
                        return s += t.Text;
                    return s += ", " + t.Text;
                })), input);
    }
	
	private int ModifierIndex(IList<ITree> modifiers, int tokenType)
	{
		return modifiers.IndexOf(modifiers.FirstOrDefault(m => m.Type == tokenType));
	}

		[GrammarRule("constructor_declaration")]
		public AstParserRuleReturnScope<object, IToken> constructor_declaration() {
			AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
			retval.Start = input.LT(1);
			object root_0 = null;

			IToken IDENTIFIER3=null;
			IToken char_literal4=null;
			IToken char_literal6=null;
			AstParserRuleReturnScope<object, IToken> constructor_modifiers2 = default(AstParserRuleReturnScope<object, IToken>);
			AstParserRuleReturnScope<object, IToken> parameter_list5 = default(AstParserRuleReturnScope<object, IToken>);


			object IDENTIFIER3_tree=null;
			object char_literal4_tree=null;
			object char_literal6_tree=null;
			RewriteRuleTokenStream stream_IDENTIFIER=new RewriteRuleTokenStream(adaptor,"token IDENTIFIER");
			RewriteRuleTokenStream stream_52=new RewriteRuleTokenStream(adaptor,"token 52");
			RewriteRuleTokenStream stream_53=new RewriteRuleTokenStream(adaptor,"token 53");
			RewriteRuleSubtreeStream stream_parameter_list=new RewriteRuleSubtreeStream(adaptor,"rule parameter_list");
			RewriteRuleSubtreeStream stream_constructor_modifiers=new RewriteRuleSubtreeStream(adaptor,"rule constructor_modifiers");
			try { DebugEnterRule(GrammarFileName, "constructor_declaration");
			DebugLocation(128, 3);
			try {
			// Modeling.g:128:6: ( ( constructor_modifiers )? IDENTIFIER '(' ( parameter_list )? ')' -> ^( TN_CONSTRUCTOR_DECL ^( TN_NAME TN_STRING ) ^( TN_MODIFIERS ( constructor_modifiers )? ) ( parameter_list )? ) )
			DebugEnterAlt(1);
			// Modeling.g:129:4: ( constructor_modifiers )? IDENTIFIER '(' ( parameter_list )? ')'
			{
			DebugLocation(129, 4);
			// Modeling.g:129:4: ( constructor_modifiers )?
			int alt3=2;
			try { DebugEnterSubRule(3);
			try { DebugEnterDecision(3, decisionCanBacktrack[3]);
			int LA3_0 = input.LA(1);

			if ((LA3_0==KEYWORD_INTERNAL||(LA3_0>=KEYWORD_PRIVATE && LA3_0<=KEYWORD_STATIC))) {
				alt3 = 1;
			}
			} finally { DebugExitDecision(3); }
			switch (alt3) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:0:0: constructor_modifiers
				{
				DebugLocation(129, 6);
				PushFollow(Follow._constructor_modifiers_in_constructor_declaration792);
				constructor_modifiers2 = constructor_modifiers();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_constructor_modifiers.Add(constructor_modifiers2.Tree);
				}
				break;

			}
			} finally { DebugExitSubRule(3); }

			DebugLocation(129, 28);
			IDENTIFIER3=(IToken)Match(input,IDENTIFIER,Follow._IDENTIFIER_in_constructor_declaration798); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_IDENTIFIER.Add(IDENTIFIER3);

			DebugLocation(129, 39);
			char_literal4=(IToken)Match(input,52,Follow._52_in_constructor_declaration800); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_52.Add(char_literal4);

			DebugLocation(129, 43);
			// Modeling.g:129:43: ( parameter_list )?
			int alt4=2;
			try { DebugEnterSubRule(4);
			try { DebugEnterDecision(4, decisionCanBacktrack[4]);
			int LA4_0 = input.LA(1);

			if ((LA4_0==IDENTIFIER)) {
				alt4 = 1;
			}
			} finally { DebugExitDecision(4); }
			switch (alt4) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:0:0: parameter_list
				{
				DebugLocation(129, 43);
				PushFollow(Follow._parameter_list_in_constructor_declaration802);
				parameter_list5 = parameter_list();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_parameter_list.Add(parameter_list5.Tree);
				}
				break;

			}
			} finally { DebugExitSubRule(4); }

			DebugLocation(129, 59);
			char_literal6=(IToken)Match(input,53,Follow._53_in_constructor_declaration805); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_53.Add(char_literal6);


			// AST REWRITE
			// elements:          constructor_modifiers, IDENTIFIER, parameter_list
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 131:4: -> ^( TN_CONSTRUCTOR_DECL ^( TN_NAME TN_STRING ) ^( TN_MODIFIERS ( constructor_modifiers )? ) ( parameter_list )? )
			{
				DebugLocation(132, 5);
				// Modeling.g:132:7: ^( TN_CONSTRUCTOR_DECL ^( TN_NAME TN_STRING ) ^( TN_MODIFIERS ( constructor_modifiers )? ) ( parameter_list )? )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(132, 9);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_CONSTRUCTOR_DECL, "TN_CONSTRUCTOR_DECL"), root_1);

				DebugLocation(133, 8);
				// Modeling.g:133:10: ^( TN_NAME TN_STRING )
				{
				object root_2 = adaptor.Nil();
				DebugLocation(133, 12);
				root_2 = adaptor.BecomeRoot(adaptor.Create(TN_NAME, "TN_NAME"), root_2);

				DebugLocation(133, 22);
				adaptor.AddChild(root_2, adaptor.Create(TN_STRING, IDENTIFIER3));

				adaptor.AddChild(root_1, root_2);
				}
				DebugLocation(134, 8);
				// Modeling.g:134:10: ^( TN_MODIFIERS ( constructor_modifiers )? )
				{
				object root_2 = adaptor.Nil();
				DebugLocation(134, 12);
				root_2 = adaptor.BecomeRoot(adaptor.Create(TN_MODIFIERS, "TN_MODIFIERS"), root_2);

				DebugLocation(134, 26);
				// Modeling.g:134:26: ( constructor_modifiers )?
				if ( stream_constructor_modifiers.HasNext ) {
					DebugLocation(134, 26);
					adaptor.AddChild(root_2, stream_constructor_modifiers.NextTree());
				}
				stream_constructor_modifiers.Reset();

				adaptor.AddChild(root_1, root_2);
				}
				DebugLocation(135, 8);
				// Modeling.g:135:10: ( parameter_list )?
				if ( stream_parameter_list.HasNext ) {
					DebugLocation(135, 10);
					adaptor.AddChild(root_1, stream_parameter_list.NextTree());
				}
				stream_parameter_list.Reset();

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
			}
			catch (RecognitionException e) {
				ReportError(e);
				Recover(input,e);
				retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
			}
			finally {
				TraceOut("constructor_declaration", 2);
				LeaveRule("constructor_declaration", 2);
				LeaveRule_constructor_declaration();
			}
			DebugLocation(136, 2);
		} finally { DebugExitRule(GrammarFileName, "constructor_declaration"); }
		return retval;

	}
	// $ANTLR end "constructor_declaration"

	partial void EnterRule_constructor_declaration();
	partial void LeaveRule_constructor_declaration();

	[GrammarRule("constructor_declaration_standalone")]
	public AstParserRuleReturnScope<object, IToken> constructor_declaration_standalone()
	{
		EnterRule_constructor_declaration_standalone();
		EnterRule("constructor_declaration_standalone", 3);
		TraceIn("constructor_declaration_standalone", 3);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);


		object root_0 = null;

		IToken EOF8 = null;
		AstParserRuleReturnScope<object, IToken> constructor_declaration7 = default(AstParserRuleReturnScope<object, IToken>);

		object EOF8_tree=null;

		try { DebugEnterRule(GrammarFileName, "constructor_declaration_standalone");
			DebugLocation(138, 5);
			try
			{
				// Modeling.g:138:6: ( constructor_declaration EOF )
			DebugEnterAlt(1);
			// Modeling.g:139:6: constructor_declaration EOF
			{
			root_0 = adaptor.Nil();

			DebugLocation(139, 6);
			PushFollow(Follow._constructor_declaration_in_constructor_declaration_standalone841);
			constructor_declaration7 = constructor_declaration();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) adaptor.AddChild(root_0, constructor_declaration7.Tree);
			DebugLocation(139, 26);
			EOF8 = (IToken)Match(input,EOF,Follow._EOF_in_constructor_declaration_standalone843); if (state.failed) return retval;

			}

				retval.Stop = input.LT(-1);

				if ( (state.backtracking==0) )
				{	retval.Tree = adaptor.RulePostProcessing(root_0);
					adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
				retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), re);
			}
			finally
			{
				TraceOut("constructor_declaration_standalone", 3);
				LeaveRule("constructor_declaration_standalone", 3);
				LeaveRule_constructor_declaration_standalone();
			}
			DebugLocation(140, 4);
		}
		finally {
			DebugExitRule(GrammarFileName, "constructor_declaration_standalone");
		}
		return retval;
	}

	partial void EnterRule_constructor_declaration_standalone();
	partial void LeaveRule_constructor_declaration_standalone();

	// $ANTLR start "constructor_modifiers"
	// Modeling.g:143:1: constructor_modifiers : ( constructor_modifier )+ ;
	[GrammarRule("constructor_modifiers")]
	private AstParserRuleReturnScope<object, IToken> constructor_modifiers() {
		EnterRule_constructor_modifiers();
		EnterRule("constructor_modifiers", 4);
		TraceIn("constructor_modifiers", 4);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> constructor_modifier9 = default(AstParserRuleReturnScope<object, IToken>);


		try { DebugEnterRule(GrammarFileName, "constructor_modifiers");
		DebugLocation(143, 3);
		try {
			// Modeling.g:144:3: ( ( constructor_modifier )+ )
			DebugEnterAlt(1);
			// Modeling.g:145:6: ( constructor_modifier )+
			{
			root_0 = adaptor.Nil();

			DebugLocation(145, 6);
			// Modeling.g:145:6: ( constructor_modifier )+
			int cnt5=0;
			List<object> list_constructor_modifier9 = null;
			try { DebugEnterSubRule(5);
			while (true)
			{
				int alt5=2;
				try { DebugEnterDecision(5, decisionCanBacktrack[5]);
				int LA5_0 = input.LA(1);

				if ((LA5_0==KEYWORD_INTERNAL||(LA5_0>=KEYWORD_PRIVATE && LA5_0<=KEYWORD_STATIC))) {
					alt5 = 1;
				}


				} finally { DebugExitDecision(5); }
				switch ( alt5 ) {
				case 1 :
					DebugEnterAlt(1);
					// Modeling.g:0:0: constructor_modifier
					{
					DebugLocation(145, 7);
					PushFollow(Follow._constructor_modifier_in_constructor_modifiers857);
					constructor_modifier9 = constructor_modifier();
					PopFollow();
					if (state.failed) return retval;
					if (state.backtracking == 0) adaptor.AddChild(root_0, constructor_modifier9.Tree);
					if (list_constructor_modifier9 == null) list_constructor_modifier9 = new List<object>();
					list_constructor_modifier9.Add(constructor_modifier9.Tree);

					}
					break;

				default:
					if (cnt5 >= 1)
						goto loop5;

					if (state.backtracking > 0) {state.failed = true; return retval;}
					EarlyExitException eee5 = new EarlyExitException( 3, input );
					DebugRecognitionException(eee5);
					throw eee5;
				}
				cnt5++;
			}
			loop5:
				;

			} finally { DebugExitSubRule(5); }

			if ( state.backtracking == 0 && list_constructor_modifier9 != null ) { CheckConstructorModifiers(new System.Collections.Generic.List<Antlr.Runtime.Tree.ITree>(System.Linq.Enumerable.OfType<Antlr.Runtime.Tree.ITree>(list_constructor_modifier9))); }

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("constructor_modifiers", 4);
			LeaveRule("constructor_modifiers", 4);
			LeaveRule_constructor_modifiers();
		}
		DebugLocation(146, 2);
		} finally { DebugExitRule(GrammarFileName, "constructor_modifiers"); }
		return retval;

	}
	// $ANTLR end "constructor_modifiers"

	partial void EnterRule_constructor_modifiers();
	partial void LeaveRule_constructor_modifiers();

	// $ANTLR start "constructor_modifier"
	// Modeling.g:148:1: constructor_modifier : ( KEYWORD_PUBLIC | KEYWORD_PROTECTED | KEYWORD_PRIVATE | KEYWORD_INTERNAL | KEYWORD_STATIC );
	[GrammarRule("constructor_modifier")]
	private AstParserRuleReturnScope<object, IToken> constructor_modifier() {
		EnterRule_constructor_modifier();
		EnterRule("constructor_modifier", 5);
		TraceIn("constructor_modifier", 5);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken set10 = null;

		object set10_tree=null;

		try { DebugEnterRule(GrammarFileName, "constructor_modifier");
		DebugLocation(148, 3);
		try {
			// Modeling.g:149:3: ( KEYWORD_PUBLIC | KEYWORD_PROTECTED | KEYWORD_PRIVATE | KEYWORD_INTERNAL | KEYWORD_STATIC )
			DebugEnterAlt(1);
			// Modeling.g:
			{
			root_0 = adaptor.Nil();

			DebugLocation(149, 3);
			set10 = input.LT(1);
			if (input.LA(1)==KEYWORD_INTERNAL||(input.LA(1)>=KEYWORD_PRIVATE && input.LA(1)<=KEYWORD_STATIC)) {
				input.Consume();
				if (state.backtracking == 0) adaptor.AddChild(root_0, adaptor.Create(set10));
				state.errorRecovery = false;state.failed = false;
			}
			else {
				if (state.backtracking > 0) {state.failed = true; return retval;}
				MismatchedSetException mse = new MismatchedSetException(null,input);
				DebugRecognitionException(mse);
				throw mse;
			}


			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("constructor_modifier", 5);
			LeaveRule("constructor_modifier", 5);
			LeaveRule_constructor_modifier();
		}
		DebugLocation(155, 3);
		} finally { DebugExitRule(GrammarFileName, "constructor_modifier"); }
		return retval;

	}
	// $ANTLR end "constructor_modifier"

	partial void EnterRule_constructor_modifier();
	partial void LeaveRule_constructor_modifier();

	// $ANTLR start "destructor_declaration"
	// Modeling.g:157:1: destructor_declaration : '~' IDENTIFIER '(' ')' -> ^( TN_DESTRUCTOR_DECL ^( TN_NAME TN_STRING ) ) ;
	[GrammarRule("destructor_declaration")]
	private AstParserRuleReturnScope<object, IToken> destructor_declaration() {
		EnterRule_destructor_declaration();
		EnterRule("destructor_declaration", 6);
		TraceIn("destructor_declaration", 6);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken char_literal11=null;
		IToken IDENTIFIER12=null;
		IToken char_literal13=null;
		IToken char_literal14=null;

		object char_literal11_tree=null;
		object IDENTIFIER12_tree=null;
		object char_literal13_tree=null;
		object char_literal14_tree=null;
		RewriteRuleTokenStream stream_61=new RewriteRuleTokenStream(adaptor,"token 61");
		RewriteRuleTokenStream stream_IDENTIFIER=new RewriteRuleTokenStream(adaptor,"token IDENTIFIER");
		RewriteRuleTokenStream stream_52=new RewriteRuleTokenStream(adaptor,"token 52");
		RewriteRuleTokenStream stream_53=new RewriteRuleTokenStream(adaptor,"token 53");

		try { DebugEnterRule(GrammarFileName, "destructor_declaration");
		DebugLocation(157, 3);
		try {
			// Modeling.g:158:3: ( '~' IDENTIFIER '(' ')' -> ^( TN_DESTRUCTOR_DECL ^( TN_NAME TN_STRING ) ) )
			DebugEnterAlt(1);
			// Modeling.g:159:3: '~' IDENTIFIER '(' ')'
			{
			DebugLocation(159, 3);
			char_literal11=(IToken)Match(input,61,Follow._61_in_destructor_declaration902); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_61.Add(char_literal11);

			DebugLocation(159, 7);
			IDENTIFIER12=(IToken)Match(input,IDENTIFIER,Follow._IDENTIFIER_in_destructor_declaration904); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_IDENTIFIER.Add(IDENTIFIER12);

			DebugLocation(159, 18);
			char_literal13=(IToken)Match(input,52,Follow._52_in_destructor_declaration906); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_52.Add(char_literal13);

			DebugLocation(159, 21);
			char_literal14=(IToken)Match(input,53,Follow._53_in_destructor_declaration908); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_53.Add(char_literal14);



			// AST REWRITE
			// elements:          
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 161:3: -> ^( TN_DESTRUCTOR_DECL ^( TN_NAME TN_STRING ) )
			{
				DebugLocation(162, 4);
				// Modeling.g:162:6: ^( TN_DESTRUCTOR_DECL ^( TN_NAME TN_STRING ) )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(162, 8);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_DESTRUCTOR_DECL, "TN_DESTRUCTOR_DECL"), root_1);

				DebugLocation(163, 7);
				// Modeling.g:163:9: ^( TN_NAME TN_STRING )
				{
				object root_2 = adaptor.Nil();
				DebugLocation(163, 11);
				root_2 = adaptor.BecomeRoot(adaptor.Create(TN_NAME, "TN_NAME"), root_2);

				DebugLocation(163, 21);
				adaptor.AddChild(root_2, adaptor.Create(TN_STRING, "~" + (IDENTIFIER12 != null ? IDENTIFIER12.Text : null)));

				adaptor.AddChild(root_1, root_2);
				}

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("destructor_declaration", 6);
			LeaveRule("destructor_declaration", 6);
			LeaveRule_destructor_declaration();
		}
		DebugLocation(164, 2);
		} finally { DebugExitRule(GrammarFileName, "destructor_declaration"); }
		return retval;

	}
	// $ANTLR end "destructor_declaration"

	partial void EnterRule_destructor_declaration();
	partial void LeaveRule_destructor_declaration();

	[GrammarRule("destructor_declaration_standalone")]
	public AstParserRuleReturnScope<object, IToken> destructor_declaration_standalone()
	{
		EnterRule_destructor_declaration_standalone();
		EnterRule("destructor_declaration_standalone", 7);
		TraceIn("destructor_declaration_standalone", 7);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);


		object root_0 = null;

		IToken EOF16 = null;
		AstParserRuleReturnScope<object, IToken> destructor_declaration15 = default(AstParserRuleReturnScope<object, IToken>);

		object EOF16_tree=null;

		try { DebugEnterRule(GrammarFileName, "destructor_declaration_standalone");
			DebugLocation(166, 5);
			try
			{
				// Modeling.g:166:6: ( destructor_declaration EOF )
			DebugEnterAlt(1);
			// Modeling.g:167:6: destructor_declaration EOF
			{
			root_0 = adaptor.Nil();

			DebugLocation(167, 6);
			PushFollow(Follow._destructor_declaration_in_destructor_declaration_standalone934);
			destructor_declaration15 = destructor_declaration();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) adaptor.AddChild(root_0, destructor_declaration15.Tree);
			DebugLocation(167, 25);
			EOF16 = (IToken)Match(input,EOF,Follow._EOF_in_destructor_declaration_standalone936); if (state.failed) return retval;

			}

				retval.Stop = input.LT(-1);

				if ( (state.backtracking==0) )
				{	retval.Tree = adaptor.RulePostProcessing(root_0);
					adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
				retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), re);
			}
			finally
			{
				TraceOut("destructor_declaration_standalone", 7);
				LeaveRule("destructor_declaration_standalone", 7);
				LeaveRule_destructor_declaration_standalone();
			}
			DebugLocation(168, 4);
		}
		finally {
			DebugExitRule(GrammarFileName, "destructor_declaration_standalone");
		}
		return retval;
	}

	partial void EnterRule_destructor_declaration_standalone();
	partial void LeaveRule_destructor_declaration_standalone();

	[GrammarRule("enumeration_declaration_standalone")]
	public AstParserRuleReturnScope<object, IToken> enumeration_declaration_standalone()
	{
		EnterRule_enumeration_declaration_standalone();
		EnterRule("enumeration_declaration_standalone", 8);
		TraceIn("enumeration_declaration_standalone", 8);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);


		object root_0 = null;

		IToken IDENTIFIER18 = null;
		IToken KEYWORD_ENUM19 = null;
		IToken EOF20 = null;
		AstParserRuleReturnScope<object, IToken> enumeration_modifiers17 = default(AstParserRuleReturnScope<object, IToken>);

		object IDENTIFIER18_tree=null;
		object KEYWORD_ENUM19_tree=null;
		object EOF20_tree=null;
		RewriteRuleTokenStream stream_IDENTIFIER=new RewriteRuleTokenStream(adaptor,"token IDENTIFIER");
		RewriteRuleTokenStream stream_KEYWORD_ENUM=new RewriteRuleTokenStream(adaptor,"token KEYWORD_ENUM");
		RewriteRuleTokenStream stream_EOF=new RewriteRuleTokenStream(adaptor,"token EOF");
		RewriteRuleSubtreeStream stream_enumeration_modifiers=new RewriteRuleSubtreeStream(adaptor,"rule enumeration_modifiers");
		try { DebugEnterRule(GrammarFileName, "enumeration_declaration_standalone");
			DebugLocation(170, 5);
			try
			{
				// Modeling.g:170:5: ( ( enumeration_modifiers )? KEYWORD_ENUM IDENTIFIER EOF -> ^( TN_ENUMERATION_DECL ^( TN_NAME TN_STRING ) ^( TN_MODIFIERS ( enumeration_modifiers )? ) ) )
			DebugEnterAlt(1);
			// Modeling.g:171:6: ( enumeration_modifiers )? KEYWORD_ENUM IDENTIFIER EOF
			{
			DebugLocation(171, 6);
			// Modeling.g:171:6: ( enumeration_modifiers )?
			int alt6=2;
			try { DebugEnterSubRule(6);
			try { DebugEnterDecision(6, decisionCanBacktrack[6]);
			int LA6_0 = input.LA(1);

			if ((LA6_0==KEYWORD_INTERNAL||(LA6_0>=KEYWORD_PRIVATE && LA6_0<=KEYWORD_PUBLIC))) {
				alt6 = 1;
			}
			} finally { DebugExitDecision(6); }
			switch (alt6) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:0:0: enumeration_modifiers
				{
				DebugLocation(171, 8);
				PushFollow(Follow._enumeration_modifiers_in_enumeration_declaration_standalone950);
				enumeration_modifiers17 = enumeration_modifiers();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_enumeration_modifiers.Add(enumeration_modifiers17.Tree);
				}
				break;

			}
			} finally { DebugExitSubRule(6); }

			DebugLocation(171, 35);
			KEYWORD_ENUM19=(IToken)Match(input,KEYWORD_ENUM,Follow._KEYWORD_ENUM_in_enumeration_declaration_standalone953); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_KEYWORD_ENUM.Add(KEYWORD_ENUM19);

			DebugLocation(171, 47);
			IDENTIFIER18=(IToken)Match(input,IDENTIFIER,Follow._IDENTIFIER_in_enumeration_declaration_standalone957); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_IDENTIFIER.Add(IDENTIFIER18);

			DebugLocation(171, 59);
			EOF20=(IToken)Match(input,EOF,Follow._EOF_in_enumeration_declaration_standalone959); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_EOF.Add(EOF20);



			// AST REWRITE
			// elements:          IDENTIFIER, enumeration_modifiers
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 173:6: -> ^( TN_ENUMERATION_DECL ^( TN_NAME TN_STRING ) ^( TN_MODIFIERS ( enumeration_modifiers )? ) )
			{
				DebugLocation(174, 7);
				// Modeling.g:174:9: ^( TN_ENUMERATION_DECL ^( TN_NAME TN_STRING ) ^( TN_MODIFIERS ( enumeration_modifiers )? ) )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(174, 11);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_ENUMERATION_DECL, "TN_ENUMERATION_DECL"), root_1);

				DebugLocation(175, 10);
				// Modeling.g:175:12: ^( TN_NAME TN_STRING )
				{
				object root_2 = adaptor.Nil();
				DebugLocation(175, 14);
				root_2 = adaptor.BecomeRoot(adaptor.Create(TN_NAME, "TN_NAME"), root_2);

				DebugLocation(175, 24);
				adaptor.AddChild(root_2, adaptor.Create(TN_STRING, IDENTIFIER18));

				adaptor.AddChild(root_1, root_2);
				}
				DebugLocation(176, 10);
				// Modeling.g:176:12: ^( TN_MODIFIERS ( enumeration_modifiers )? )
				{
				object root_2 = adaptor.Nil();
				DebugLocation(176, 14);
				root_2 = adaptor.BecomeRoot(adaptor.Create(TN_MODIFIERS, "TN_MODIFIERS"), root_2);

				DebugLocation(176, 28);
				// Modeling.g:176:28: ( enumeration_modifiers )?
				if ( stream_enumeration_modifiers.HasNext ) {
					DebugLocation(176, 28);
					adaptor.AddChild(root_2, stream_enumeration_modifiers.NextTree());
				}
				stream_enumeration_modifiers.Reset();

				adaptor.AddChild(root_1, root_2);
				}

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException re)
		{
			ReportError(re);
			Recover(input, re);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), re);
		}
		finally
		{
			TraceOut("enumeration_declaration_standalone", 8);
			LeaveRule("enumeration_declaration_standalone", 8);
			LeaveRule_enumeration_declaration_standalone();
		}
		DebugLocation(177, 4);
		}
		finally {
			DebugExitRule(GrammarFileName, "enumeration_declaration_standalone");
		}
		return retval;
	}

	partial void EnterRule_enumeration_declaration_standalone();
	partial void LeaveRule_enumeration_declaration_standalone();

	// $ANTLR start "enumeration_modifiers"
	// Modeling.g:180:1: enumeration_modifiers : ( enumeration_modifier )+ ;
	[GrammarRule("enumeration_modifiers")]
	private AstParserRuleReturnScope<object, IToken> enumeration_modifiers() {
		EnterRule_enumeration_modifiers();
		EnterRule("enumeration_modifiers", 9);
		TraceIn("enumeration_modifiers", 9);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> enumeration_modifier21 = default(AstParserRuleReturnScope<object, IToken>);


		try { DebugEnterRule(GrammarFileName, "enumeration_modifiers");
		DebugLocation(180, 3);
		try {
			// Modeling.g:181:3: ( ( enumeration_modifier )+ )
			DebugEnterAlt(1);
			// Modeling.g:182:6: ( enumeration_modifier )+
			{
			root_0 = adaptor.Nil();

			DebugLocation(182, 6);
			// Modeling.g:182:6: ( enumeration_modifier )+
			int cnt7=0;
			List<object> list_enumeration_modifier21 = null;
			try { DebugEnterSubRule(7);
			while (true)
			{
				int alt7=2;
				try { DebugEnterDecision(7, decisionCanBacktrack[7]);
				int LA7_0 = input.LA(1);

				if ((LA7_0==KEYWORD_INTERNAL||(LA7_0>=KEYWORD_PRIVATE && LA7_0<=KEYWORD_PUBLIC))) {
					alt7 = 1;
				}


				} finally { DebugExitDecision(7); }
				switch ( alt7 ) {
				case 1 :
					DebugEnterAlt(1);
					// Modeling.g:0:0: enumeration_modifier
					{
					DebugLocation(182, 7);
					PushFollow(Follow._enumeration_modifier_in_enumeration_modifiers992);
					enumeration_modifier21 = enumeration_modifier();
					PopFollow();
					if (state.failed) return retval;
					if (state.backtracking == 0) adaptor.AddChild(root_0, enumeration_modifier21.Tree);
					if (list_enumeration_modifier21 == null) list_enumeration_modifier21 = new List<object>();
					list_enumeration_modifier21.Add(enumeration_modifier21.Tree);

					}
					break;

				default:
					if (cnt7 >= 1)
						goto loop7;

					if (state.backtracking > 0) {state.failed = true; return retval;}
					EarlyExitException eee7 = new EarlyExitException( 5, input );
					DebugRecognitionException(eee7);
					throw eee7;
				}
				cnt7++;
			}
			loop7:
				;

			} finally { DebugExitSubRule(7); }

			if ( state.backtracking == 0 && list_enumeration_modifier21 != null ) { CheckEnumModifiers(new System.Collections.Generic.List<Antlr.Runtime.Tree.ITree>(System.Linq.Enumerable.OfType<Antlr.Runtime.Tree.ITree>(list_enumeration_modifier21))); }

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("enumeration_modifiers", 9);
			LeaveRule("enumeration_modifiers", 9);
			LeaveRule_enumeration_modifiers();
		}
		DebugLocation(183, 2);
		} finally { DebugExitRule(GrammarFileName, "enumeration_modifiers"); }
		return retval;

	}
	// $ANTLR end "enumeration_modifiers"

	partial void EnterRule_enumeration_modifiers();
	partial void LeaveRule_enumeration_modifiers();

	// $ANTLR start "enumeration_modifier"
	// Modeling.g:186:1: enumeration_modifier : ( KEYWORD_PUBLIC | KEYWORD_INTERNAL | KEYWORD_PRIVATE );
	[GrammarRule("enumeration_modifier")]
	private AstParserRuleReturnScope<object, IToken> enumeration_modifier() {
		EnterRule_enumeration_modifier();
		EnterRule("enumeration_modifier", 10);
		TraceIn("enumeration_modifier", 10);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken set22 = null;

		object set22_tree=null;

		try { DebugEnterRule(GrammarFileName, "enumeration_modifier");
		DebugLocation(186, 3);
		try {
			// Modeling.g:187:3: ( KEYWORD_PUBLIC | KEYWORD_INTERNAL | KEYWORD_PRIVATE )
			DebugEnterAlt(1);
			// Modeling.g:
			{
			root_0 = adaptor.Nil();

			DebugLocation(187, 3);
			set22 = input.LT(1);
			if (input.LA(1)==KEYWORD_INTERNAL||(input.LA(1)>=KEYWORD_PRIVATE && input.LA(1)<=KEYWORD_PUBLIC)) {
				input.Consume();
				if (state.backtracking == 0) adaptor.AddChild(root_0, adaptor.Create(set22));
				state.errorRecovery = false;state.failed = false;
			}
			else {
				if (state.backtracking > 0) {state.failed = true; return retval;}
				MismatchedSetException mse = new MismatchedSetException(null,input);
				DebugRecognitionException(mse);
				throw mse;
			}


			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("enumeration_modifier", 10);
			LeaveRule("enumeration_modifier", 10);
			LeaveRule_enumeration_modifier();
		}
		DebugLocation(191, 1);
		} finally { DebugExitRule(GrammarFileName, "enumeration_modifier"); }
		return retval;

	}
	// $ANTLR end "enumeration_modifier"

	partial void EnterRule_enumeration_modifier();
	partial void LeaveRule_enumeration_modifier();

	// $ANTLR start "enumeration_value_declaration"
	// Modeling.g:193:1: enumeration_value_declaration : ( IDENTIFIER | ENUM_VALUE_IDENTIFIER ) ( '=' enumeration_value_constant_expression )? -> ^( TN_ENUMERATION_VALUE_DECL ^( TN_NAME TN_STRING ) ( enumeration_value_constant_expression )? ) ;
	[GrammarRule("enumeration_value_declaration")]
	private AstParserRuleReturnScope<object, IToken> enumeration_value_declaration() {
		EnterRule_enumeration_value_declaration();
		EnterRule("enumeration_value_declaration", 11);
		TraceIn("enumeration_value_declaration", 11);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken IDENTIFIER23=null;
		IToken char_literal25=null;
		AstParserRuleReturnScope<object, IToken> enumeration_value_constant_expression26 = default(AstParserRuleReturnScope<object, IToken>);


		object IDENTIFIER23_tree=null;
		object char_literal25_tree=null;
		RewriteRuleTokenStream stream_57=new RewriteRuleTokenStream(adaptor,"token 57");
		RewriteRuleTokenStream stream_IDENTIFIER=new RewriteRuleTokenStream(adaptor,"token IDENTIFIER");
		RewriteRuleTokenStream stream_ENUM_VALUE_IDENTIFIER=new RewriteRuleTokenStream(adaptor,"token ENUM_VALUE_IDENTIFIER");
		RewriteRuleSubtreeStream stream_enumeration_value_constant_expression=new RewriteRuleSubtreeStream(adaptor,"rule enumeration_value_constant_expression");
		try { DebugEnterRule(GrammarFileName, "enumeration_value_declaration");
		DebugLocation(193, 3);
		try {
			// Modeling.g:194:3: ( ( IDENTIFIER | ENUM_VALUE_IDENTIFIER ) ( '=' enumeration_value_constant_expression )? -> ^( TN_ENUMERATION_VALUE_DECL ^( TN_NAME TN_STRING ) ( enumeration_value_constant_expression )? ) )
			DebugEnterAlt(1);
			// Modeling.g:195:3: ( IDENTIFIER | ENUM_VALUE_IDENTIFIER ) ( '=' enumeration_value_constant_expression )?
			{
			DebugLocation(195, 3);
			// Modeling.g:195:3: ( IDENTIFIER | ENUM_VALUE_IDENTIFIER )
			int alt8=2;
			try { DebugEnterSubRule(8);
			try { DebugEnterDecision(8, decisionCanBacktrack[8]);
			int LA8_0 = input.LA(1);

			if ((LA8_0==IDENTIFIER)) {
				alt8 = 1;
			}
			else if ((LA8_0==ENUM_VALUE_IDENTIFIER)) {
				alt8 = 2;
			}
			else {
				if (state.backtracking > 0) {state.failed = true; return retval;}
				NoViableAltException nvae = new NoViableAltException("", 6, 0, input, 1);

				DebugRecognitionException(nvae);
				throw nvae;
			}
			} finally { DebugExitDecision(8); }
			switch (alt8) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:196:6: IDENTIFIER
				{
				DebugLocation(196, 6);
				IDENTIFIER23=(IToken)Match(input,IDENTIFIER,Follow._IDENTIFIER_in_enumeration_value_declaration1035); if (state.failed) return retval; 
				if ( state.backtracking == 0 ) stream_IDENTIFIER.Add(IDENTIFIER23);


				}
				break;
			case 2 :
				DebugEnterAlt(2);
				// Modeling.g:197:7: ENUM_VALUE_IDENTIFIER
				{
				DebugLocation(197, 7);
				IDENTIFIER23=(IToken)Match(input,ENUM_VALUE_IDENTIFIER,Follow._ENUM_VALUE_IDENTIFIER_in_enumeration_value_declaration1041); if (state.failed) return retval; 
				if ( state.backtracking == 0 ) stream_ENUM_VALUE_IDENTIFIER.Add(IDENTIFIER23);


				}
				break;

			}
			} finally { DebugExitSubRule(8); }

			DebugLocation(198, 4);
			// Modeling.g:198:4: ( '=' enumeration_value_constant_expression )?
			int alt9=2;
			try { DebugEnterSubRule(9);
			try { DebugEnterDecision(9, decisionCanBacktrack[9]);
			int LA9_0 = input.LA(1);

			if ((LA9_0==57)) {
				alt9 = 1;
			}
			} finally { DebugExitDecision(9); }
			switch (alt9) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:199:5: '=' enumeration_value_constant_expression
				{
				DebugLocation(199, 5);
				char_literal25=(IToken)Match(input,57,Follow._57_in_enumeration_value_declaration1045); if (state.failed) return retval; 
				if ( state.backtracking == 0 ) stream_57.Add(char_literal25);

				DebugLocation(199, 9);
				PushFollow(Follow._enumeration_value_constant_expression_in_enumeration_value_declaration1047);
				enumeration_value_constant_expression26 = enumeration_value_constant_expression();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_enumeration_value_constant_expression.Add(enumeration_value_constant_expression26.Tree);
				}
				break;

			}
			} finally { DebugExitSubRule(9); }


			// AST REWRITE
			// elements:          IDENTIFIER, enumeration_value_constant_expression
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 201:3: -> ^( TN_ENUMERATION_VALUE_DECL ^( TN_NAME TN_STRING ) ( enumeration_value_constant_expression )? )
			{
				DebugLocation(202, 4);
				// Modeling.g:202:6: ^( TN_ENUMERATION_VALUE_DECL ^( TN_NAME TN_STRING ) ( enumeration_value_constant_expression )? )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(202, 8);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_ENUMERATION_VALUE_DECL, "TN_ENUMERATION_VALUE_DECL"), root_1);

				DebugLocation(203, 7);
				// Modeling.g:203:9: ^( TN_NAME TN_STRING )
				{
				object root_2 = adaptor.Nil();
				DebugLocation(203, 11);
				root_2 = adaptor.BecomeRoot(adaptor.Create(TN_NAME, "TN_NAME"), root_2);

				DebugLocation(203, 21);
				adaptor.AddChild(root_2, adaptor.Create(TN_STRING, (IDENTIFIER23 != null ? IDENTIFIER23.Text : null)));

				adaptor.AddChild(root_1, root_2);
				}
				DebugLocation(204, 7);
				// Modeling.g:204:9: ( enumeration_value_constant_expression )?
				if ( stream_enumeration_value_constant_expression.HasNext ) {
					DebugLocation(204, 9);
					adaptor.AddChild(root_1, stream_enumeration_value_constant_expression.NextTree());
				}
				stream_enumeration_value_constant_expression.Reset();

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("enumeration_value_declaration", 11);
			LeaveRule("enumeration_value_declaration", 11);
			LeaveRule_enumeration_value_declaration();
		}
		DebugLocation(205, 2);
		} finally { DebugExitRule(GrammarFileName, "enumeration_value_declaration"); }
		return retval;

	}
	// $ANTLR end "enumeration_value_declaration"

	partial void EnterRule_enumeration_value_declaration();
	partial void LeaveRule_enumeration_value_declaration();

	// $ANTLR start "enumeration_value_constant_expression"
	// Modeling.g:207:1: enumeration_value_constant_expression : INT -> ^( TN_INIT TN_STRING ) ;
	[GrammarRule("enumeration_value_constant_expression")]
	private AstParserRuleReturnScope<object, IToken> enumeration_value_constant_expression() {
		EnterRule_enumeration_value_constant_expression();
		EnterRule("enumeration_value_constant_expression", 12);
		TraceIn("enumeration_value_constant_expression", 12);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken INT27=null;

		object INT27_tree=null;
		RewriteRuleTokenStream stream_INT=new RewriteRuleTokenStream(adaptor,"token INT");

		try { DebugEnterRule(GrammarFileName, "enumeration_value_constant_expression");
		DebugLocation(207, 3);
		try {
			// Modeling.g:208:3: ( INT -> ^( TN_INIT TN_STRING ) )
			DebugEnterAlt(1);
			// Modeling.g:209:3: INT
			{
			DebugLocation(209, 3);
			INT27=(IToken)Match(input,INT,Follow._INT_in_enumeration_value_constant_expression1076); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_INT.Add(INT27);



			// AST REWRITE
			// elements:          
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 211:3: -> ^( TN_INIT TN_STRING )
			{
				DebugLocation(212, 4);
				// Modeling.g:212:6: ^( TN_INIT TN_STRING )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(212, 8);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_INIT, "TN_INIT"), root_1);

				DebugLocation(213, 7);
				adaptor.AddChild(root_1, adaptor.Create(TN_STRING, (INT27 != null ? INT27.Text : null)));

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("enumeration_value_constant_expression", 12);
			LeaveRule("enumeration_value_constant_expression", 12);
			LeaveRule_enumeration_value_constant_expression();
		}
		DebugLocation(214, 2);
		} finally { DebugExitRule(GrammarFileName, "enumeration_value_constant_expression"); }
		return retval;

	}
	// $ANTLR end "enumeration_value_constant_expression"

	partial void EnterRule_enumeration_value_constant_expression();
	partial void LeaveRule_enumeration_value_constant_expression();

	[GrammarRule("enumeration_value_declaration_standalone")]
	public AstParserRuleReturnScope<object, IToken> enumeration_value_declaration_standalone()
	{
		EnterRule_enumeration_value_declaration_standalone();
		EnterRule("enumeration_value_declaration_standalone", 13);
		TraceIn("enumeration_value_declaration_standalone", 13);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);


		object root_0 = null;

		IToken EOF29 = null;
		AstParserRuleReturnScope<object, IToken> enumeration_value_declaration28 = default(AstParserRuleReturnScope<object, IToken>);

		object EOF29_tree=null;

		try { DebugEnterRule(GrammarFileName, "enumeration_value_declaration_standalone");
			DebugLocation(216, 5);
			try
			{
				// Modeling.g:216:5: ( enumeration_value_declaration EOF )
			DebugEnterAlt(1);
			// Modeling.g:217:5: enumeration_value_declaration EOF
			{
			root_0 = adaptor.Nil();

			DebugLocation(217, 5);
			PushFollow(Follow._enumeration_value_declaration_in_enumeration_value_declaration_standalone1098);
			enumeration_value_declaration28 = enumeration_value_declaration();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) adaptor.AddChild(root_0, enumeration_value_declaration28.Tree);
			DebugLocation(217, 36);
			EOF29 = (IToken)Match(input,EOF,Follow._EOF_in_enumeration_value_declaration_standalone1100); if (state.failed) return retval;

			}

				retval.Stop = input.LT(-1);

				if ( (state.backtracking==0) )
				{	retval.Tree = adaptor.RulePostProcessing(root_0);
					adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
				retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), re);
			}
			finally
			{
				TraceOut("enumeration_value_declaration_standalone", 13);
				LeaveRule("enumeration_value_declaration_standalone", 13);
				LeaveRule_enumeration_value_declaration_standalone();
			}
			DebugLocation(218, 4);
		}
		finally {
			DebugExitRule(GrammarFileName, "enumeration_value_declaration_standalone");
		}
		return retval;
	}

	partial void EnterRule_enumeration_value_declaration_standalone();
	partial void LeaveRule_enumeration_value_declaration_standalone();

	// $ANTLR start "field_declaration"
	// Modeling.g:221:1: field_declaration : ( field_modifiers )? type IDENTIFIER -> ^( TN_FIELD_DECL ^( TN_NAME TN_STRING ) type ^( TN_MODIFIERS ( field_modifiers )? ) ) ;
	[GrammarRule("field_declaration")]
	private AstParserRuleReturnScope<object, IToken> field_declaration() {
		EnterRule_field_declaration();
		EnterRule("field_declaration", 14);
		TraceIn("field_declaration", 14);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken IDENTIFIER31=null;
		AstParserRuleReturnScope<object, IToken> field_modifiers30 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> type32 = default(AstParserRuleReturnScope<object, IToken>);

		object IDENTIFIER31_tree=null;
		RewriteRuleTokenStream stream_IDENTIFIER=new RewriteRuleTokenStream(adaptor,"token IDENTIFIER");
		RewriteRuleSubtreeStream stream_field_modifiers=new RewriteRuleSubtreeStream(adaptor,"rule field_modifiers");
		RewriteRuleSubtreeStream stream_type=new RewriteRuleSubtreeStream(adaptor,"rule type");
		try { DebugEnterRule(GrammarFileName, "field_declaration");
		DebugLocation(221, 3);
		try {
			// Modeling.g:222:3: ( ( field_modifiers )? type IDENTIFIER -> ^( TN_FIELD_DECL ^( TN_NAME TN_STRING ) type ^( TN_MODIFIERS ( field_modifiers )? ) ) )
			DebugEnterAlt(1);
			// Modeling.g:223:3: ( field_modifiers )? type IDENTIFIER
			{
			DebugLocation(223, 3);
			// Modeling.g:223:3: ( field_modifiers )?
			int alt10=2;
			try { DebugEnterSubRule(10);
			try { DebugEnterDecision(10, decisionCanBacktrack[10]);
			int LA10_0 = input.LA(1);

			if ((LA10_0==KEYWORD_INTERNAL||(LA10_0>=KEYWORD_PRIVATE && LA10_0<=KEYWORD_STATIC))) {
				alt10 = 1;
			}
			} finally { DebugExitDecision(10); }
			switch (alt10) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:0:0: field_modifiers
				{
				DebugLocation(223, 5);
				PushFollow(Follow._field_modifiers_in_field_declaration1113);
				field_modifiers30 = field_modifiers();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_field_modifiers.Add(field_modifiers30.Tree);
				}
				break;

			}
			} finally { DebugExitSubRule(10); }

			DebugLocation(223, 23);
			PushFollow(Follow._type_in_field_declaration1117);
			type32 = type();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) stream_type.Add(type32.Tree);
			DebugLocation(223, 28);
			IDENTIFIER31=(IToken)Match(input,IDENTIFIER,Follow._IDENTIFIER_in_field_declaration1121); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_IDENTIFIER.Add(IDENTIFIER31);



			// AST REWRITE
			// elements:          type, IDENTIFIER, field_modifiers
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 225:3: -> ^( TN_FIELD_DECL ^( TN_NAME TN_STRING ) type ^( TN_MODIFIERS ( field_modifiers )? ) )
			{
				DebugLocation(226, 4);
				// Modeling.g:226:6: ^( TN_FIELD_DECL ^( TN_NAME TN_STRING ) type ^( TN_MODIFIERS ( field_modifiers )? ) )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(226, 8);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_FIELD_DECL, "TN_FIELD_DECL"), root_1);

				DebugLocation(227, 7);
				// Modeling.g:227:9: ^( TN_NAME TN_STRING )
				{
				object root_2 = adaptor.Nil();
				DebugLocation(227, 11);
				root_2 = adaptor.BecomeRoot(adaptor.Create(TN_NAME, "TN_NAME"), root_2);

				DebugLocation(227, 21);
				adaptor.AddChild(root_2, adaptor.Create(TN_STRING, IDENTIFIER31));

				adaptor.AddChild(root_1, root_2);
				}
				DebugLocation(228, 7);
				adaptor.AddChild(root_1, stream_type.NextTree());
				DebugLocation(229, 7);
				// Modeling.g:229:9: ^( TN_MODIFIERS ( field_modifiers )? )
				{
				object root_2 = adaptor.Nil();
				DebugLocation(229, 11);
				root_2 = adaptor.BecomeRoot(adaptor.Create(TN_MODIFIERS, "TN_MODIFIERS"), root_2);

				DebugLocation(229, 25);
				// Modeling.g:229:25: ( field_modifiers )?
				if ( stream_field_modifiers.HasNext ) {
					DebugLocation(229, 25);
					adaptor.AddChild(root_2, stream_field_modifiers.NextTree());
				}
				stream_field_modifiers.Reset();

				adaptor.AddChild(root_1, root_2);
				}

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("field_declaration", 14);
			LeaveRule("field_declaration", 14);
			LeaveRule_field_declaration();
		}
		DebugLocation(230, 2);
		} finally { DebugExitRule(GrammarFileName, "field_declaration"); }
		return retval;

	}
	// $ANTLR end "field_declaration"

	partial void EnterRule_field_declaration();
	partial void LeaveRule_field_declaration();

	[GrammarRule("field_declaration_standalone")]
	public AstParserRuleReturnScope<object, IToken> field_declaration_standalone()
	{
		EnterRule_field_declaration_standalone();
		EnterRule("field_declaration_standalone", 15);
		TraceIn("field_declaration_standalone", 15);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);


		object root_0 = null;

		IToken EOF34 = null;
		AstParserRuleReturnScope<object, IToken> field_declaration33 = default(AstParserRuleReturnScope<object, IToken>);

		object EOF34_tree=null;

		try { DebugEnterRule(GrammarFileName, "field_declaration_standalone");
			DebugLocation(232, 5);
			try
			{
				// Modeling.g:232:5: ( field_declaration EOF )
			DebugEnterAlt(1);
			// Modeling.g:233:5: field_declaration EOF
			{
			root_0 = adaptor.Nil();

			DebugLocation(233, 5);
			PushFollow(Follow._field_declaration_in_field_declaration_standalone1156);
			field_declaration33 = field_declaration();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) adaptor.AddChild(root_0, field_declaration33.Tree);
			DebugLocation(233, 26);
			EOF34 = (IToken)Match(input,EOF,Follow._EOF_in_field_declaration_standalone1158); if (state.failed) return retval;

			}

				retval.Stop = input.LT(-1);

				if ( (state.backtracking==0) )
				{	retval.Tree = adaptor.RulePostProcessing(root_0);
					adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
				retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), re);
			}
			finally
			{
				TraceOut("field_declaration_standalone", 15);
				LeaveRule("field_declaration_standalone", 15);
				LeaveRule_field_declaration_standalone();
			}
			DebugLocation(234, 4);
		}
		finally {
			DebugExitRule(GrammarFileName, "field_declaration_standalone");
		}
		return retval;
	}

	partial void EnterRule_field_declaration_standalone();
	partial void LeaveRule_field_declaration_standalone();

	// $ANTLR start "field_modifiers"
	// Modeling.g:238:1: field_modifiers : ( field_modifier )+ ;
	[GrammarRule("field_modifiers")]
	private AstParserRuleReturnScope<object, IToken> field_modifiers() {
		EnterRule_field_modifiers();
		EnterRule("field_modifiers", 16);
		TraceIn("field_modifiers", 16);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> field_modifier35 = default(AstParserRuleReturnScope<object, IToken>);


		try { DebugEnterRule(GrammarFileName, "field_modifiers");
		DebugLocation(238, 3);
		try {
			// Modeling.g:239:3: ( ( field_modifier )+ )
			DebugEnterAlt(1);
			// Modeling.g:240:6: ( field_modifier )+
			{
			root_0 = adaptor.Nil();

			DebugLocation(240, 6);
			// Modeling.g:240:6: ( field_modifier )+
			int cnt11=0;
			List<object> list_field_modifier35 = null;
			try { DebugEnterSubRule(11);
			while (true)
			{
				int alt11=2;
				try { DebugEnterDecision(11, decisionCanBacktrack[11]);
				int LA11_0 = input.LA(1);

				if ((LA11_0==KEYWORD_INTERNAL||(LA11_0>=KEYWORD_PRIVATE && LA11_0<=KEYWORD_STATIC))) {
					alt11 = 1;
				}


				} finally { DebugExitDecision(11); }
				switch ( alt11 ) {
				case 1 :
					DebugEnterAlt(1);
					// Modeling.g:0:0: field_modifier
					{
					DebugLocation(240, 7);
					PushFollow(Follow._field_modifier_in_field_modifiers1172);
					field_modifier35 = field_modifier();
					PopFollow();
					if (state.failed) return retval;
					if (state.backtracking == 0) adaptor.AddChild(root_0, field_modifier35.Tree);
					if (list_field_modifier35 == null) list_field_modifier35 = new List<object>();
					list_field_modifier35.Add(field_modifier35.Tree);

					}
					break;

				default:
					if (cnt11 >= 1)
						goto loop11;

					if (state.backtracking > 0) {state.failed = true; return retval;}
					EarlyExitException eee11 = new EarlyExitException( 9, input );
					DebugRecognitionException(eee11);
					throw eee11;
				}
				cnt11++;
			}
			loop11:
				;

			} finally { DebugExitSubRule(11); }

			if ( state.backtracking == 0 && list_field_modifier35 != null ) { CheckFieldModifiers(new System.Collections.Generic.List<Antlr.Runtime.Tree.ITree>(System.Linq.Enumerable.OfType<Antlr.Runtime.Tree.ITree>(list_field_modifier35))); }

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("field_modifiers", 16);
			LeaveRule("field_modifiers", 16);
			LeaveRule_field_modifiers();
		}
		DebugLocation(241, 2);
		} finally { DebugExitRule(GrammarFileName, "field_modifiers"); }
		return retval;

	}
	// $ANTLR end "field_modifiers"

	partial void EnterRule_field_modifiers();
	partial void LeaveRule_field_modifiers();

	// $ANTLR start "field_modifier"
	// Modeling.g:244:1: field_modifier : ( KEYWORD_PUBLIC | KEYWORD_PROTECTED | KEYWORD_PRIVATE | KEYWORD_INTERNAL | KEYWORD_STATIC );
	[GrammarRule("field_modifier")]
	private AstParserRuleReturnScope<object, IToken> field_modifier() {
		EnterRule_field_modifier();
		EnterRule("field_modifier", 17);
		TraceIn("field_modifier", 17);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken set36 = null;

		object set36_tree=null;

		try { DebugEnterRule(GrammarFileName, "field_modifier");
		DebugLocation(244, 3);
		try {
			// Modeling.g:245:3: ( KEYWORD_PUBLIC | KEYWORD_PROTECTED | KEYWORD_PRIVATE | KEYWORD_INTERNAL | KEYWORD_STATIC )
			DebugEnterAlt(1);
			// Modeling.g:
			{
			root_0 = adaptor.Nil();

			DebugLocation(245, 3);
			set36 = input.LT(1);
			if (input.LA(1)==KEYWORD_INTERNAL||(input.LA(1)>=KEYWORD_PRIVATE && input.LA(1)<=KEYWORD_STATIC)) {
				input.Consume();
				if (state.backtracking == 0) adaptor.AddChild(root_0, adaptor.Create(set36));
				state.errorRecovery = false;state.failed = false;
			}
			else {
				if (state.backtracking > 0) {state.failed = true; return retval;}
				MismatchedSetException mse = new MismatchedSetException(null,input);
				DebugRecognitionException(mse);
				throw mse;
			}


			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("field_modifier", 17);
			LeaveRule("field_modifier", 17);
			LeaveRule_field_modifier();
		}
		DebugLocation(251, 3);
		} finally { DebugExitRule(GrammarFileName, "field_modifier"); }
		return retval;

	}
	// $ANTLR end "field_modifier"

	partial void EnterRule_field_modifier();
	partial void LeaveRule_field_modifier();

	// $ANTLR start "method_declaration"
	// Modeling.g:253:1: method_declaration : ( method_modifiers )? return_type IDENTIFIER '(' ( parameter_list )? ')' -> ^( TN_METHOD_DECL ^( TN_NAME TN_STRING ) return_type ^( TN_MODIFIERS ( method_modifiers )? ) ( parameter_list )? ) ;
	[GrammarRule("method_declaration")]
	private AstParserRuleReturnScope<object, IToken> method_declaration() {
		EnterRule_method_declaration();
		EnterRule("method_declaration", 18);
		TraceIn("method_declaration", 18);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken IDENTIFIER38=null;
		IToken char_literal39=null;
		IToken char_literal41=null;
		AstParserRuleReturnScope<object, IToken> method_modifiers37 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> return_type40 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> parameter_list42 = default(AstParserRuleReturnScope<object, IToken>);


		object IDENTIFIER38_tree=null;
		object char_literal39_tree=null;
		object char_literal41_tree=null;
		RewriteRuleTokenStream stream_IDENTIFIER=new RewriteRuleTokenStream(adaptor,"token IDENTIFIER");
		RewriteRuleTokenStream stream_52=new RewriteRuleTokenStream(adaptor,"token 52");
		RewriteRuleTokenStream stream_53=new RewriteRuleTokenStream(adaptor,"token 53");
		RewriteRuleSubtreeStream stream_return_type=new RewriteRuleSubtreeStream(adaptor,"rule return_type");
		RewriteRuleSubtreeStream stream_method_modifiers=new RewriteRuleSubtreeStream(adaptor,"rule method_modifiers");
		RewriteRuleSubtreeStream stream_parameter_list=new RewriteRuleSubtreeStream(adaptor,"rule parameter_list");
		try { DebugEnterRule(GrammarFileName, "method_declaration");
		DebugLocation(253, 3);
		try {
			// Modeling.g:254:3: ( ( method_modifiers )? return_type IDENTIFIER '(' ( parameter_list )? ')' -> ^( TN_METHOD_DECL ^( TN_NAME TN_STRING ) return_type ^( TN_MODIFIERS ( method_modifiers )? ) ( parameter_list )? ) )
			DebugEnterAlt(1);
			// Modeling.g:255:3: ( method_modifiers )? return_type IDENTIFIER '(' ( parameter_list )? ')'
			{
			DebugLocation(255, 3);
			// Modeling.g:255:3: ( method_modifiers )?
			int alt12=2;
			try { DebugEnterSubRule(12);
			try { DebugEnterDecision(12, decisionCanBacktrack[12]);
			int LA12_0 = input.LA(1);

			if ((LA12_0==KEYWORD_INTERNAL||(LA12_0>=KEYWORD_PRIVATE && LA12_0<=KEYWORD_STATIC))) {
				alt12 = 1;
			}
			} finally { DebugExitDecision(12); }
			switch (alt12) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:0:0: method_modifiers
				{
				DebugLocation(255, 5);
				PushFollow(Follow._method_modifiers_in_method_declaration1217);
				method_modifiers37 = method_modifiers();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_method_modifiers.Add(method_modifiers37.Tree);
				}
				break;

			}
			} finally { DebugExitSubRule(12); }

			DebugLocation(255, 24);
			PushFollow(Follow._return_type_in_method_declaration1220);
			return_type40 = return_type();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) stream_return_type.Add(return_type40.Tree);
			DebugLocation(255, 36);
			IDENTIFIER38=(IToken)Match(input,IDENTIFIER,Follow._IDENTIFIER_in_method_declaration1224); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_IDENTIFIER.Add(IDENTIFIER38);

			DebugLocation(255, 47);
			char_literal39=(IToken)Match(input,52,Follow._52_in_method_declaration1226); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_52.Add(char_literal39);

			DebugLocation(255, 51);
			// Modeling.g:255:51: ( parameter_list )?
			int alt13=2;
			try { DebugEnterSubRule(13);
			try { DebugEnterDecision(13, decisionCanBacktrack[13]);
			int LA13_0 = input.LA(1);

			if ((LA13_0==IDENTIFIER)) {
				alt13 = 1;
			}
			} finally { DebugExitDecision(13); }
			switch (alt13) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:0:0: parameter_list
				{
				DebugLocation(255, 51);
				PushFollow(Follow._parameter_list_in_method_declaration1228);
				parameter_list42 = parameter_list();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_parameter_list.Add(parameter_list42.Tree);
				}
				break;

			}
			} finally { DebugExitSubRule(13); }

			DebugLocation(255, 67);
			char_literal41=(IToken)Match(input,53,Follow._53_in_method_declaration1231); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_53.Add(char_literal41);



			// AST REWRITE
			// elements:          method_modifiers, return_type, IDENTIFIER, parameter_list
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 257:3: -> ^( TN_METHOD_DECL ^( TN_NAME TN_STRING ) return_type ^( TN_MODIFIERS ( method_modifiers )? ) ( parameter_list )? )
			{
				DebugLocation(258, 4);
				// Modeling.g:258:6: ^( TN_METHOD_DECL ^( TN_NAME TN_STRING ) return_type ^( TN_MODIFIERS ( method_modifiers )? ) ( parameter_list )? )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(258, 8);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_METHOD_DECL, "TN_METHOD_DECL"), root_1);

				DebugLocation(259, 7);
				// Modeling.g:259:9: ^( TN_NAME TN_STRING )
				{
				object root_2 = adaptor.Nil();
				DebugLocation(259, 11);
				root_2 = adaptor.BecomeRoot(adaptor.Create(TN_NAME, "TN_NAME"), root_2);

				DebugLocation(259, 21);
				adaptor.AddChild(root_2, adaptor.Create(TN_STRING, IDENTIFIER38));

				adaptor.AddChild(root_1, root_2);
				}
				DebugLocation(260, 7);
				adaptor.AddChild(root_1, stream_return_type.NextTree());
				DebugLocation(261, 7);
				// Modeling.g:261:9: ^( TN_MODIFIERS ( method_modifiers )? )
				{
				object root_2 = adaptor.Nil();
				DebugLocation(261, 11);
				root_2 = adaptor.BecomeRoot(adaptor.Create(TN_MODIFIERS, "TN_MODIFIERS"), root_2);

				DebugLocation(261, 24);
				// Modeling.g:261:24: ( method_modifiers )?
				if ( stream_method_modifiers.HasNext ) {
					DebugLocation(261, 24);
					adaptor.AddChild(root_2, stream_method_modifiers.NextTree());
				}
				stream_method_modifiers.Reset();

				adaptor.AddChild(root_1, root_2);
				}
				DebugLocation(262, 7);
				// Modeling.g:262:9: ( parameter_list )?
				if ( stream_parameter_list.HasNext ) {
					DebugLocation(262, 9);
					adaptor.AddChild(root_1, stream_parameter_list.NextTree());
				}
				stream_parameter_list.Reset();

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("method_declaration", 18);
			LeaveRule("method_declaration", 18);
			LeaveRule_method_declaration();
		}
		DebugLocation(263, 2);
		} finally { DebugExitRule(GrammarFileName, "method_declaration"); }
		return retval;

	}
	// $ANTLR end "method_declaration"

	partial void EnterRule_method_declaration();
	partial void LeaveRule_method_declaration();

	[GrammarRule("method_declaration_standalone")]
	public AstParserRuleReturnScope<object, IToken> method_declaration_standalone()
	{
		EnterRule_method_declaration_standalone();
		EnterRule("method_declaration_standalone", 19);
		TraceIn("method_declaration_standalone", 19);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);


		object root_0 = null;

		IToken EOF44 = null;
		AstParserRuleReturnScope<object, IToken> method_declaration43 = default(AstParserRuleReturnScope<object, IToken>);

		object EOF44_tree=null;

		try { DebugEnterRule(GrammarFileName, "method_declaration_standalone");
			DebugLocation(265, 5);
			try
			{
				// Modeling.g:265:5: ( method_declaration EOF )
			DebugEnterAlt(1);
			// Modeling.g:266:5: method_declaration EOF
			{
			root_0 = adaptor.Nil();

			DebugLocation(266, 5);
			PushFollow(Follow._method_declaration_in_method_declaration_standalone1269);
			method_declaration43 = method_declaration();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) adaptor.AddChild(root_0, method_declaration43.Tree);
			DebugLocation(266, 24);
			EOF44 = (IToken)Match(input,EOF,Follow._EOF_in_method_declaration_standalone1271); if (state.failed) return retval;

			}

				retval.Stop = input.LT(-1);

				if ( (state.backtracking==0) )
				{	retval.Tree = adaptor.RulePostProcessing(root_0);
					adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
				retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), re);
			}
			finally
			{
				TraceOut("method_declaration_standalone", 19);
				LeaveRule("method_declaration_standalone", 19);
				LeaveRule_method_declaration_standalone();
			}
			DebugLocation(267, 4);
		}
		finally {
			DebugExitRule(GrammarFileName, "method_declaration_standalone");
		}
		return retval;
	}

	partial void EnterRule_method_declaration_standalone();
	partial void LeaveRule_method_declaration_standalone();

	// $ANTLR start "method_modifiers"
	// Modeling.g:270:1: method_modifiers : ( method_modifier )+ ;
	[GrammarRule("method_modifiers")]
	private AstParserRuleReturnScope<object, IToken> method_modifiers() {
		EnterRule_method_modifiers();
		EnterRule("method_modifiers", 20);
		TraceIn("method_modifiers", 20);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> method_modifier45 = default(AstParserRuleReturnScope<object, IToken>);


		try { DebugEnterRule(GrammarFileName, "method_modifiers");
		DebugLocation(270, 3);
		try {
			// Modeling.g:271:3: ( ( method_modifier )+ )
			DebugEnterAlt(1);
			// Modeling.g:272:6: ( method_modifier )+
			{
			root_0 = adaptor.Nil();

			DebugLocation(272, 6);
			// Modeling.g:272:6: ( method_modifier )+
			int cnt14=0;
			List<object> list_method_modifier45 = null;
			try { DebugEnterSubRule(14);
			while (true)
			{
				int alt14=2;
				try { DebugEnterDecision(14, decisionCanBacktrack[14]);
				int LA14_0 = input.LA(1);

				if ((LA14_0==KEYWORD_INTERNAL||(LA14_0>=KEYWORD_PRIVATE && LA14_0<=KEYWORD_STATIC))) {
					alt14 = 1;
				}


				} finally { DebugExitDecision(14); }
				switch ( alt14 ) {
				case 1 :
					DebugEnterAlt(1);
					// Modeling.g:0:0: method_modifier
					{
					DebugLocation(272, 7);
					PushFollow(Follow._method_modifier_in_method_modifiers1285);
					method_modifier45 = method_modifier();
					PopFollow();
					if (state.failed) return retval;
					if (state.backtracking == 0) adaptor.AddChild(root_0, method_modifier45.Tree);
					if (list_method_modifier45 == null) list_method_modifier45 = new List<object>();
					list_method_modifier45.Add(method_modifier45.Tree);

					}
					break;

				default:
					if (cnt14 >= 1)
						goto loop14;

					if (state.backtracking > 0) {state.failed = true; return retval;}
					EarlyExitException eee14 = new EarlyExitException( 12, input );
					DebugRecognitionException(eee14);
					throw eee14;
				}
				cnt14++;
			}
			loop14:
				;

			} finally { DebugExitSubRule(14); }

			if ( state.backtracking == 0 && list_method_modifier45 != null ) { CheckMethodModifiers(new System.Collections.Generic.List<Antlr.Runtime.Tree.ITree>(System.Linq.Enumerable.OfType<Antlr.Runtime.Tree.ITree>(list_method_modifier45))); }

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("method_modifiers", 20);
			LeaveRule("method_modifiers", 20);
			LeaveRule_method_modifiers();
		}
		DebugLocation(273, 2);
		} finally { DebugExitRule(GrammarFileName, "method_modifiers"); }
		return retval;

	}
	// $ANTLR end "method_modifiers"

	partial void EnterRule_method_modifiers();
	partial void LeaveRule_method_modifiers();

	// $ANTLR start "method_modifier"
	// Modeling.g:276:1: method_modifier : ( KEYWORD_PUBLIC | KEYWORD_PROTECTED | KEYWORD_PRIVATE | KEYWORD_INTERNAL | KEYWORD_STATIC );
	[GrammarRule("method_modifier")]
	private AstParserRuleReturnScope<object, IToken> method_modifier() {
		EnterRule_method_modifier();
		EnterRule("method_modifier", 21);
		TraceIn("method_modifier", 21);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken set46 = null;

		object set46_tree=null;

		try { DebugEnterRule(GrammarFileName, "method_modifier");
		DebugLocation(276, 3);
		try {
			// Modeling.g:277:3: ( KEYWORD_PUBLIC | KEYWORD_PROTECTED | KEYWORD_PRIVATE | KEYWORD_INTERNAL | KEYWORD_STATIC )
			DebugEnterAlt(1);
			// Modeling.g:
			{
			root_0 = adaptor.Nil();

			DebugLocation(277, 3);
			set46 = input.LT(1);
			if (input.LA(1)==KEYWORD_INTERNAL||(input.LA(1)>=KEYWORD_PRIVATE && input.LA(1)<=KEYWORD_STATIC)) {
				input.Consume();
				if (state.backtracking == 0) adaptor.AddChild(root_0, adaptor.Create(set46));
				state.errorRecovery = false;state.failed = false;
			}
			else {
				if (state.backtracking > 0) {state.failed = true; return retval;}
				MismatchedSetException mse = new MismatchedSetException(null,input);
				DebugRecognitionException(mse);
				throw mse;
			}


			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("method_modifier", 21);
			LeaveRule("method_modifier", 21);
			LeaveRule_method_modifier();
		}
		DebugLocation(283, 1);
		} finally { DebugExitRule(GrammarFileName, "method_modifier"); }
		return retval;

	}
	// $ANTLR end "method_modifier"

	partial void EnterRule_method_modifier();
	partial void LeaveRule_method_modifier();

	// $ANTLR start "parameter_list"
	// Modeling.g:285:1: parameter_list : parameter ( ',' parameter )* -> ^( TN_PARAMS ( parameter )* ) ;
	[GrammarRule("parameter_list")]
	private AstParserRuleReturnScope<object, IToken> parameter_list() {
		EnterRule_parameter_list();
		EnterRule("parameter_list", 22);
		TraceIn("parameter_list", 22);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken char_literal48=null;
		AstParserRuleReturnScope<object, IToken> parameter47 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> parameter49 = default(AstParserRuleReturnScope<object, IToken>);


		object char_literal48_tree=null;
		RewriteRuleTokenStream stream_54=new RewriteRuleTokenStream(adaptor,"token 54");
		RewriteRuleSubtreeStream stream_parameter=new RewriteRuleSubtreeStream(adaptor,"rule parameter");
		try { DebugEnterRule(GrammarFileName, "parameter_list");
		DebugLocation(285, 2);
		try {
			// Modeling.g:286:3: ( parameter ( ',' parameter )* -> ^( TN_PARAMS ( parameter )* ) )
			DebugEnterAlt(1);
			// Modeling.g:288:3: parameter ( ',' parameter )*
			{
			DebugLocation(288, 3);
			PushFollow(Follow._parameter_in_parameter_list1331);
			parameter47 = parameter();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) stream_parameter.Add(parameter47.Tree);
			DebugLocation(288, 13);
			// Modeling.g:288:13: ( ',' parameter )*
			try { DebugEnterSubRule(15);
			while (true)
			{
				int alt15=2;
				try { DebugEnterDecision(15, decisionCanBacktrack[15]);
				int LA15_0 = input.LA(1);

				if ((LA15_0==54)) {
					alt15 = 1;
				}


				} finally { DebugExitDecision(15); }
				switch ( alt15 ) {
				case 1 :
					DebugEnterAlt(1);
					// Modeling.g:289:6: ',' parameter
					{
					DebugLocation(289, 6);
					char_literal48=(IToken)Match(input,54,Follow._54_in_parameter_list1334); if (state.failed) return retval; 
					if ( state.backtracking == 0 ) stream_54.Add(char_literal48);

					DebugLocation(289, 10);
					PushFollow(Follow._parameter_in_parameter_list1336);
					parameter49 = parameter();
					PopFollow();
					if (state.failed) return retval;
					if (state.backtracking == 0) stream_parameter.Add(parameter49.Tree);
					}
					break;

				default:
					goto loop15;
				}
			}

			loop15:
				;

			} finally { DebugExitSubRule(15); }



			// AST REWRITE
			// elements:          parameter
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 291:3: -> ^( TN_PARAMS ( parameter )* )
			{
				DebugLocation(292, 4);
				// Modeling.g:292:6: ^( TN_PARAMS ( parameter )* )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(292, 8);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_PARAMS, "TN_PARAMS"), root_1);

				DebugLocation(293, 8);
				while ( stream_parameter.HasNext )
				{
					DebugLocation(293, 8);
					adaptor.AddChild(root_1, stream_parameter.NextTree());

				}
				stream_parameter.Reset();

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("parameter_list", 22);
			LeaveRule("parameter_list", 22);
			LeaveRule_parameter_list();
		}
		DebugLocation(294, 2);
		} finally { DebugExitRule(GrammarFileName, "parameter_list"); }
		return retval;

	}
	// $ANTLR end "parameter_list"

	partial void EnterRule_parameter_list();
	partial void LeaveRule_parameter_list();

	// $ANTLR start "parameter"
	// Modeling.g:296:1: parameter : parameter_declaration ;
	[GrammarRule("parameter")]
	private AstParserRuleReturnScope<object, IToken> parameter() {
		EnterRule_parameter();
		EnterRule("parameter", 23);
		TraceIn("parameter", 23);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> parameter_declaration50 = default(AstParserRuleReturnScope<object, IToken>);


		try { DebugEnterRule(GrammarFileName, "parameter");
		DebugLocation(296, 2);
		try {
			// Modeling.g:297:2: ( parameter_declaration )
			DebugEnterAlt(1);
			// Modeling.g:298:2: parameter_declaration
			{
			root_0 = adaptor.Nil();

			DebugLocation(298, 2);
			PushFollow(Follow._parameter_declaration_in_parameter1361);
			parameter_declaration50 = parameter_declaration();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) adaptor.AddChild(root_0, parameter_declaration50.Tree);

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("parameter", 23);
			LeaveRule("parameter", 23);
			LeaveRule_parameter();
		}
		DebugLocation(299, 1);
		} finally { DebugExitRule(GrammarFileName, "parameter"); }
		return retval;

	}
	// $ANTLR end "parameter"

	partial void EnterRule_parameter();
	partial void LeaveRule_parameter();

	// $ANTLR start "parameter_declaration"
	// Modeling.g:301:1: parameter_declaration : type IDENTIFIER ( default_argument )? -> ^( TN_PARAM ^( TN_NAME TN_STRING ) type ^( TN_MODIFIERS ) ( default_argument )? ) ;
	[GrammarRule("parameter_declaration")]
	private AstParserRuleReturnScope<object, IToken> parameter_declaration() {
		EnterRule_parameter_declaration();
		EnterRule("parameter_declaration", 24);
		TraceIn("parameter_declaration", 24);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken IDENTIFIER51=null;
		AstParserRuleReturnScope<object, IToken> type52 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> default_argument53 = default(AstParserRuleReturnScope<object, IToken>);

		object IDENTIFIER51_tree=null;
		RewriteRuleTokenStream stream_IDENTIFIER=new RewriteRuleTokenStream(adaptor,"token IDENTIFIER");
		RewriteRuleSubtreeStream stream_type=new RewriteRuleSubtreeStream(adaptor,"rule type");
		RewriteRuleSubtreeStream stream_default_argument=new RewriteRuleSubtreeStream(adaptor,"rule default_argument");
		try { DebugEnterRule(GrammarFileName, "parameter_declaration");
		DebugLocation(301, 2);
		try {
			// Modeling.g:302:2: ( type IDENTIFIER ( default_argument )? -> ^( TN_PARAM ^( TN_NAME TN_STRING ) type ^( TN_MODIFIERS ) ( default_argument )? ) )
			DebugEnterAlt(1);
			// Modeling.g:303:2: type IDENTIFIER ( default_argument )?
			{
			DebugLocation(303, 2);
			PushFollow(Follow._type_in_parameter_declaration1372);
			type52 = type();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) stream_type.Add(type52.Tree);
			DebugLocation(303, 7);
			IDENTIFIER51=(IToken)Match(input,IDENTIFIER,Follow._IDENTIFIER_in_parameter_declaration1376); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_IDENTIFIER.Add(IDENTIFIER51);

			DebugLocation(303, 18);
			// Modeling.g:303:18: ( default_argument )?
			int alt16=2;
			try { DebugEnterSubRule(16);
			try { DebugEnterDecision(16, decisionCanBacktrack[16]);
			int LA16_0 = input.LA(1);

			if ((LA16_0==57)) {
				alt16 = 1;
			}
			} finally { DebugExitDecision(16); }
			switch (alt16) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:0:0: default_argument
				{
				DebugLocation(303, 18);
				PushFollow(Follow._default_argument_in_parameter_declaration1378);
				default_argument53 = default_argument();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_default_argument.Add(default_argument53.Tree);
				}
				break;

			}
			} finally { DebugExitSubRule(16); }


			// AST REWRITE
			// elements:          default_argument, type, IDENTIFIER
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 305:2: -> ^( TN_PARAM ^( TN_NAME TN_STRING ) type ^( TN_MODIFIERS ) ( default_argument )? )
			{
				DebugLocation(306, 3);
				// Modeling.g:306:5: ^( TN_PARAM ^( TN_NAME TN_STRING ) type ^( TN_MODIFIERS ) ( default_argument )? )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(306, 7);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_PARAM, "TN_PARAM"), root_1);

				DebugLocation(307, 6);
				// Modeling.g:307:8: ^( TN_NAME TN_STRING )
				{
				object root_2 = adaptor.Nil();
				DebugLocation(307, 10);
				root_2 = adaptor.BecomeRoot(adaptor.Create(TN_NAME, "TN_NAME"), root_2);

				DebugLocation(307, 20);
				adaptor.AddChild(root_2, adaptor.Create(TN_STRING, IDENTIFIER51));

				adaptor.AddChild(root_1, root_2);
				}
				DebugLocation(308, 6);
				adaptor.AddChild(root_1, stream_type.NextTree());
				DebugLocation(309, 6);
				// Modeling.g:309:8: ^( TN_MODIFIERS )
				{
				object root_2 = adaptor.Nil();
				DebugLocation(309, 10);
				root_2 = adaptor.BecomeRoot(adaptor.Create(TN_MODIFIERS, "TN_MODIFIERS"), root_2);

				adaptor.AddChild(root_1, root_2);
				}
				DebugLocation(310, 6);
				// Modeling.g:310:8: ( default_argument )?
				if ( stream_default_argument.HasNext ) {
					DebugLocation(310, 8);
					adaptor.AddChild(root_1, stream_default_argument.NextTree());
				}
				stream_default_argument.Reset();

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("parameter_declaration", 24);
			LeaveRule("parameter_declaration", 24);
			LeaveRule_parameter_declaration();
		}
		DebugLocation(311, 2);
		} finally { DebugExitRule(GrammarFileName, "parameter_declaration"); }
		return retval;

	}
	// $ANTLR end "parameter_declaration"

	partial void EnterRule_parameter_declaration();
	partial void LeaveRule_parameter_declaration();

	// $ANTLR start "default_argument"
	// Modeling.g:313:1: default_argument : '=' literal -> ^( TN_INIT TN_STRING ) ;
	[GrammarRule("default_argument")]
	private AstParserRuleReturnScope<object, IToken> default_argument() {
		EnterRule_default_argument();
		EnterRule("default_argument", 25);
		TraceIn("default_argument", 25);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken char_literal54=null;
		AstParserRuleReturnScope<object, IToken> literal55 = default(AstParserRuleReturnScope<object, IToken>);


		object char_literal54_tree=null;
		RewriteRuleTokenStream stream_57=new RewriteRuleTokenStream(adaptor,"token 57");
		RewriteRuleSubtreeStream stream_literal=new RewriteRuleSubtreeStream(adaptor,"rule literal");
		try { DebugEnterRule(GrammarFileName, "default_argument");
		DebugLocation(313, 2);
		try {
			// Modeling.g:314:3: ( '=' literal -> ^( TN_INIT TN_STRING ) )
			DebugEnterAlt(1);
			// Modeling.g:315:3: '=' literal
			{
			DebugLocation(315, 3);
			char_literal54=(IToken)Match(input,57,Follow._57_in_default_argument1413); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_57.Add(char_literal54);

			DebugLocation(315, 8);
			PushFollow(Follow._literal_in_default_argument1417);
			literal55 = literal();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) stream_literal.Add(literal55.Tree);


			// AST REWRITE
			// elements:          
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 317:3: -> ^( TN_INIT TN_STRING )
			{
				DebugLocation(318, 4);
				// Modeling.g:318:6: ^( TN_INIT TN_STRING )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(318, 8);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_INIT, "TN_INIT"), root_1);

				DebugLocation(319, 7);
				adaptor.AddChild(root_1, adaptor.Create(TN_STRING, (literal55 != null ? input.ToString(literal55.Start, literal55.Stop) : null)));

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("default_argument", 25);
			LeaveRule("default_argument", 25);
			LeaveRule_default_argument();
		}
		DebugLocation(320, 2);
		} finally { DebugExitRule(GrammarFileName, "default_argument"); }
		return retval;

	}
	// $ANTLR end "default_argument"

	partial void EnterRule_default_argument();
	partial void LeaveRule_default_argument();

	[GrammarRule("parameter_declaration_standalone")]
	public AstParserRuleReturnScope<object, IToken> parameter_declaration_standalone()
	{
		EnterRule_parameter_declaration_standalone();
		EnterRule("parameter_declaration_standalone", 26);
		TraceIn("parameter_declaration_standalone", 26);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);


		object root_0 = null;

		IToken EOF57 = null;
		AstParserRuleReturnScope<object, IToken> parameter_declaration56 = default(AstParserRuleReturnScope<object, IToken>);

		object EOF57_tree=null;

		try { DebugEnterRule(GrammarFileName, "parameter_declaration_standalone");
			DebugLocation(322, 5);
			try
			{
				// Modeling.g:322:5: ( parameter_declaration EOF )
			DebugEnterAlt(1);
			// Modeling.g:323:5: parameter_declaration EOF
			{
			root_0 = adaptor.Nil();

			DebugLocation(323, 5);
			PushFollow(Follow._parameter_declaration_in_parameter_declaration_standalone1439);
			parameter_declaration56 = parameter_declaration();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) adaptor.AddChild(root_0, parameter_declaration56.Tree);
			DebugLocation(323, 31);
			EOF57 = (IToken)Match(input,EOF,Follow._EOF_in_parameter_declaration_standalone1441); if (state.failed) return retval;

			}

				retval.Stop = input.LT(-1);

				if ( (state.backtracking==0) )
				{	retval.Tree = adaptor.RulePostProcessing(root_0);
					adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
				}
			}
			catch (RecognitionException re)
			{
				ReportError(re);
				Recover(input, re);
				retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), re);
			}
			finally
			{
				TraceOut("parameter_declaration_standalone", 26);
				LeaveRule("parameter_declaration_standalone", 26);
				LeaveRule_parameter_declaration_standalone();
			}
			DebugLocation(324, 4);
		}
		finally {
			DebugExitRule(GrammarFileName, "parameter_declaration_standalone");
		}
		return retval;
	}

	partial void EnterRule_parameter_declaration_standalone();
	partial void LeaveRule_parameter_declaration_standalone();

	// $ANTLR start "rank_specifiers"
	// Modeling.g:328:1: rank_specifiers : ( rank_specifier )+ -> ^( TN_RANK_SPECIFIERS TN_STRING ) ;
	[GrammarRule("rank_specifiers")]
	private AstParserRuleReturnScope<object, IToken> rank_specifiers() {
		EnterRule_rank_specifiers();
		EnterRule("rank_specifiers", 27);
		TraceIn("rank_specifiers", 27);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> rank_specifier58 = default(AstParserRuleReturnScope<object, IToken>);


		RewriteRuleSubtreeStream stream_rank_specifier=new RewriteRuleSubtreeStream(adaptor,"rule rank_specifier");
		try { DebugEnterRule(GrammarFileName, "rank_specifiers");
		DebugLocation(328, 2);
		try {
			// Modeling.g:329:3: ( ( rank_specifier )+ -> ^( TN_RANK_SPECIFIERS TN_STRING ) )
			DebugEnterAlt(1);
			// Modeling.g:330:3: ( rank_specifier )+
			{
			DebugLocation(330, 3);
			// Modeling.g:330:3: ( rank_specifier )+
			int cnt17=0;
			try { DebugEnterSubRule(17);
			while (true)
			{
				int alt17=2;
				try { DebugEnterDecision(17, decisionCanBacktrack[17]);
				int LA17_0 = input.LA(1);

				if ((LA17_0==59)) {
					alt17 = 1;
				}


				} finally { DebugExitDecision(17); }
				switch ( alt17 ) {
				case 1 :
					DebugEnterAlt(1);
					// Modeling.g:0:0: rank_specifier
					{
					DebugLocation(330, 4);
					PushFollow(Follow._rank_specifier_in_rank_specifiers1453);
					rank_specifier58 = rank_specifier();
					PopFollow();
					if (state.failed) return retval;
					if (state.backtracking == 0) stream_rank_specifier.Add(rank_specifier58.Tree);
					}
					break;

				default:
					if (cnt17 >= 1)
						goto loop17;

					if (state.backtracking > 0) {state.failed = true; return retval;}
					EarlyExitException eee17 = new EarlyExitException( 15, input );
					DebugRecognitionException(eee17);
					throw eee17;
				}
				cnt17++;
			}
			loop17:
				;

			} finally { DebugExitSubRule(17); }



			// AST REWRITE
			// elements:          
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 332:3: -> ^( TN_RANK_SPECIFIERS TN_STRING )
			{
				DebugLocation(333, 4);
				// Modeling.g:333:6: ^( TN_RANK_SPECIFIERS TN_STRING )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(333, 8);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_RANK_SPECIFIERS, "TN_RANK_SPECIFIERS"), root_1);

				DebugLocation(334, 7);
				adaptor.AddChild(root_1, adaptor.Create(TN_STRING, input.ToString(retval.Start, input.LT(-1))));

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("rank_specifiers", 27);
			LeaveRule("rank_specifiers", 27);
			LeaveRule_rank_specifiers();
		}
		DebugLocation(335, 2);
		} finally { DebugExitRule(GrammarFileName, "rank_specifiers"); }
		return retval;

	}
	// $ANTLR end "rank_specifiers"

	partial void EnterRule_rank_specifiers();
	partial void LeaveRule_rank_specifiers();

	// $ANTLR start "rank_specifier"
	// Modeling.g:337:1: rank_specifier : '[' ( dim_separators )? ']' ;
	[GrammarRule("rank_specifier")]
	private AstParserRuleReturnScope<object, IToken> rank_specifier() {
		EnterRule_rank_specifier();
		EnterRule("rank_specifier", 28);
		TraceIn("rank_specifier", 28);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken char_literal59=null;
		IToken char_literal61=null;
		AstParserRuleReturnScope<object, IToken> dim_separators60 = default(AstParserRuleReturnScope<object, IToken>);

		object char_literal59_tree=null;
		object char_literal61_tree=null;

		try { DebugEnterRule(GrammarFileName, "rank_specifier");
		DebugLocation(337, 2);
		try {
			// Modeling.g:338:3: ( '[' ( dim_separators )? ']' )
			DebugEnterAlt(1);
			// Modeling.g:339:3: '[' ( dim_separators )? ']'
			{
			root_0 = adaptor.Nil();

			DebugLocation(339, 8);
			char_literal59=(IToken)Match(input,59,Follow._59_in_rank_specifier1474); if (state.failed) return retval;
			if ( state.backtracking == 0 )
			{
			char_literal59_tree = adaptor.Create(char_literal59);
			adaptor.AddChild(root_0, char_literal59_tree);
			}
			DebugLocation(340, 3);
			// Modeling.g:340:3: ( dim_separators )?
			int alt18=2;
			try { DebugEnterSubRule(18);
			try { DebugEnterDecision(18, decisionCanBacktrack[18]);
			int LA18_0 = input.LA(1);

			if ((LA18_0==54)) {
				alt18 = 1;
			}
			} finally { DebugExitDecision(18); }
			switch (alt18) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:0:0: dim_separators
				{
				DebugLocation(340, 3);
				PushFollow(Follow._dim_separators_in_rank_specifier1476);
				dim_separators60 = dim_separators();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) adaptor.AddChild(root_0, dim_separators60.Tree);
				}
				break;

			}
			} finally { DebugExitSubRule(18); }

			DebugLocation(340, 20);
			char_literal61=(IToken)Match(input,60,Follow._60_in_rank_specifier1479); if (state.failed) return retval;
			if ( state.backtracking == 0 )
			{
			char_literal61_tree = adaptor.Create(char_literal61);
			adaptor.AddChild(root_0, char_literal61_tree);
			}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("rank_specifier", 28);
			LeaveRule("rank_specifier", 28);
			LeaveRule_rank_specifier();
		}
		DebugLocation(341, 2);
		} finally { DebugExitRule(GrammarFileName, "rank_specifier"); }
		return retval;

	}
	// $ANTLR end "rank_specifier"

	partial void EnterRule_rank_specifier();
	partial void LeaveRule_rank_specifier();

	// $ANTLR start "dim_separators"
	// Modeling.g:343:1: dim_separators : ( ',' )+ ;
	[GrammarRule("dim_separators")]
	private AstParserRuleReturnScope<object, IToken> dim_separators() {
		EnterRule_dim_separators();
		EnterRule("dim_separators", 29);
		TraceIn("dim_separators", 29);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken char_literal62=null;

		object char_literal62_tree=null;

		try { DebugEnterRule(GrammarFileName, "dim_separators");
		DebugLocation(343, 2);
		try {
			// Modeling.g:344:3: ( ( ',' )+ )
			DebugEnterAlt(1);
			// Modeling.g:345:3: ( ',' )+
			{
			root_0 = adaptor.Nil();

			DebugLocation(345, 3);
			// Modeling.g:345:3: ( ',' )+
			int cnt19=0;
			try { DebugEnterSubRule(19);
			while (true)
			{
				int alt19=2;
				try { DebugEnterDecision(19, decisionCanBacktrack[19]);
				int LA19_0 = input.LA(1);

				if ((LA19_0==54)) {
					alt19 = 1;
				}


				} finally { DebugExitDecision(19); }
				switch ( alt19 ) {
				case 1 :
					DebugEnterAlt(1);
					// Modeling.g:345:4: ','
					{
					DebugLocation(345, 4);
					char_literal62=(IToken)Match(input,54,Follow._54_in_dim_separators1490); if (state.failed) return retval;
					if ( state.backtracking == 0 )
					{
					char_literal62_tree = adaptor.Create(char_literal62);
					adaptor.AddChild(root_0, char_literal62_tree);
					}


					}
					break;

				default:
					if (cnt19 >= 1)
						goto loop19;

					if (state.backtracking > 0) {state.failed = true; return retval;}
					EarlyExitException eee19 = new EarlyExitException( 17, input );
					DebugRecognitionException(eee19);
					throw eee19;
				}
				cnt19++;
			}
			loop19:
				;

			} finally { DebugExitSubRule(19); }

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("dim_separators", 29);
			LeaveRule("dim_separators", 29);
			LeaveRule_dim_separators();
		}
		DebugLocation(347, 3);
		} finally { DebugExitRule(GrammarFileName, "dim_separators"); }
		return retval;

	}
	// $ANTLR end "dim_separators"

	partial void EnterRule_dim_separators();
	partial void LeaveRule_dim_separators();

	// $ANTLR start "return_type"
	// Modeling.g:349:1: return_type : type -> ^( TN_RETURN_TYPE type ) ;
	[GrammarRule("return_type")]
	public AstParserRuleReturnScope<object, IToken> return_type() {
		EnterRule_return_type();
		EnterRule("return_type", 30);
		TraceIn("return_type", 30);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> type63 = default(AstParserRuleReturnScope<object, IToken>);


		RewriteRuleSubtreeStream stream_type=new RewriteRuleSubtreeStream(adaptor,"rule type");
		try { DebugEnterRule(GrammarFileName, "return_type");
		DebugLocation(349, 2);
		try {
			// Modeling.g:350:3: ( type -> ^( TN_RETURN_TYPE type ) )
			DebugEnterAlt(1);
			// Modeling.g:351:3: type
			{
			DebugLocation(351, 3);
			PushFollow(Follow._type_in_return_type1504);
			type63 = type();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) stream_type.Add(type63.Tree);


			// AST REWRITE
			// elements:          type
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 353:3: -> ^( TN_RETURN_TYPE type )
			{
				DebugLocation(354, 4);
				// Modeling.g:354:6: ^( TN_RETURN_TYPE type )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(354, 8);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_RETURN_TYPE, "TN_RETURN_TYPE"), root_1);

				DebugLocation(355, 7);
				adaptor.AddChild(root_1, stream_type.NextTree());

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("return_type", 30);
			LeaveRule("return_type", 30);
			LeaveRule_return_type();
		}
		DebugLocation(356, 2);
		} finally { DebugExitRule(GrammarFileName, "return_type"); }
		return retval;

	}
	// $ANTLR end "return_type"

	partial void EnterRule_return_type();
	partial void LeaveRule_return_type();

	// $ANTLR start "type_name"
	// Modeling.g:358:1: type_name : ( type_parents type_name_simple | type_name_simple );
	[GrammarRule("type_name")]
	private AstParserRuleReturnScope<object, IToken> type_name() {
		EnterRule_type_name();
		EnterRule("type_name", 31);
		TraceIn("type_name", 31);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> type_parents64 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> type_name_simple65 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> type_name_simple66 = default(AstParserRuleReturnScope<object, IToken>);

		RewriteRuleSubtreeStream stream_type_parents=new RewriteRuleSubtreeStream(adaptor,"rule type_parents");
		RewriteRuleSubtreeStream stream_type_name_simple=new RewriteRuleSubtreeStream(adaptor,"rule type_name_simple");
		try { DebugEnterRule(GrammarFileName, "type_name");
		DebugLocation(358, 2);
		try {
			// Modeling.g:359:2: ( type_parents type_name_simple | type_name_simple )
			int alt20=2;
			try { DebugEnterDecision(20, decisionCanBacktrack[20]);
			int LA20_0 = input.LA(1);

			if ((LA20_0==IDENTIFIER)) {
				int LA20_1 = input.LA(2);

				if ((EvaluatePredicate(synpred33_Modeling_fragment))) {
					alt20 = 1;
				}
				else {
					alt20=2;
				}
			}
			else {
				if (state.backtracking > 0) {state.failed = true; return retval;}
				NoViableAltException nvae = new NoViableAltException("", 18, 0, input, 1);

				DebugRecognitionException(nvae);
				throw nvae;
			}
			} finally { DebugExitDecision(20); }
			switch (alt20) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:360:2: type_parents type_name_simple
				{
				DebugLocation(360, 2);
				PushFollow(Follow._type_parents_in_type_name1524);
				type_parents64 = type_parents();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_type_parents.Add(type_parents64.Tree);
				DebugLocation(360, 16);
				PushFollow(Follow._type_name_simple_in_type_name1526);
				type_name_simple65 = type_name_simple();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_type_name_simple.Add(type_name_simple65.Tree);


				// AST REWRITE
				// elements:          type_parents, type_name_simple
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				if ( state.backtracking == 0 ) {
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

				root_0 = adaptor.Nil();
				// 360:32: -> type_name_simple type_parents
				{
					DebugLocation(361, 3);
					adaptor.AddChild(root_0, stream_type_name_simple.NextTree());
					DebugLocation(361, 22);
					adaptor.AddChild(root_0, stream_type_parents.NextTree());

				}

				retval.Tree = root_0;
			}


				}
				break;
			case 2 :
				DebugEnterAlt(2);
				// Modeling.g:363:2: type_name_simple
				{
				root_0 = adaptor.Nil();

				DebugLocation(363, 2);
				PushFollow(Follow._type_name_simple_in_type_name1538);
				type_name_simple66 = type_name_simple();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) adaptor.AddChild(root_0, type_name_simple66.Tree);

				}
				break;

			}
			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("type_name", 31);
			LeaveRule("type_name", 31);
			LeaveRule_type_name();
		}
		DebugLocation(364, 2);
		} finally { DebugExitRule(GrammarFileName, "type_name"); }
		return retval;

	}
	// $ANTLR end "type_name"

	partial void EnterRule_type_name();
	partial void LeaveRule_type_name();

	// $ANTLR start "type_parents"
	// Modeling.g:366:1: type_parents : ( type_parent type_parents_recurse[$type_parent.tree] -> type_parents_recurse | type_parent -> type_parent );
	[GrammarRule("type_parents")]
	private AstParserRuleReturnScope<object, IToken> type_parents() {
		EnterRule_type_parents();
		EnterRule("type_parents", 32);
		TraceIn("type_parents", 32);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> type_parent67 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> type_parents_recurse68 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> type_parent69 = default(AstParserRuleReturnScope<object, IToken>);

		RewriteRuleSubtreeStream stream_type_parents_recurse=new RewriteRuleSubtreeStream(adaptor,"rule type_parents_recurse");
		RewriteRuleSubtreeStream stream_type_parent=new RewriteRuleSubtreeStream(adaptor,"rule type_parent");
		try { DebugEnterRule(GrammarFileName, "type_parents");
		DebugLocation(366, 2);
		try {
			// Modeling.g:367:2: ( type_parent type_parents_recurse[$type_parent.tree] -> type_parents_recurse | type_parent -> type_parent )
			int alt21=2;
			try { DebugEnterDecision(21, decisionCanBacktrack[21]);
			int LA21_0 = input.LA(1);

			if ((LA21_0==IDENTIFIER)) {
				int LA21_1 = input.LA(2);

				if ((EvaluatePredicate(synpred34_Modeling_fragment))) {
					alt21 = 1;
				}
				else {
					alt21=2;
				}
			}
			else {
				if (state.backtracking > 0) {state.failed = true; return retval;}
				NoViableAltException nvae = new NoViableAltException("", 19, 0, input, 1);

				DebugRecognitionException(nvae);
				throw nvae;
			}
			} finally { DebugExitDecision(21); }
			switch (alt21) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:368:2: type_parent type_parents_recurse[$type_parent.tree]
				{
				DebugLocation(368, 2);
				PushFollow(Follow._type_parent_in_type_parents1549);
				type_parent67 = type_parent();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_type_parent.Add(type_parent67.Tree);
				DebugLocation(369, 4);
				PushFollow(Follow._type_parents_recurse_in_type_parents1551);
				type_parents_recurse68 = type_parents_recurse((type_parent67 != null ? ((ITree)type_parent67.Tree) : default(ITree)));
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_type_parents_recurse.Add(type_parents_recurse68.Tree);


				// AST REWRITE
				// elements:          type_parents_recurse
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				if ( state.backtracking == 0 ) {
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

				root_0 = adaptor.Nil();
				// 370:2: -> type_parents_recurse
				{
					DebugLocation(371, 3);
					adaptor.AddChild(root_0, stream_type_parents_recurse.NextTree());

				}

				retval.Tree = root_0;
			}


				}
				break;
			case 2 :
				DebugEnterAlt(2);
				// Modeling.g:373:2: type_parent
				{
				DebugLocation(373, 2);
				PushFollow(Follow._type_parent_in_type_parents1562);
				type_parent69 = type_parent();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_type_parent.Add(type_parent69.Tree);


				// AST REWRITE
				// elements:          type_parent
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				if ( state.backtracking == 0 ) {
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

				root_0 = adaptor.Nil();
				// 373:14: -> type_parent
				{
					DebugLocation(374, 3);
					adaptor.AddChild(root_0, stream_type_parent.NextTree());

				}

				retval.Tree = root_0;
			}


				}
				break;

			}
			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("type_parents", 32);
			LeaveRule("type_parents", 32);
			LeaveRule_type_parents();
		}
		DebugLocation(375, 2);
		} finally { DebugExitRule(GrammarFileName, "type_parents"); }
		return retval;

	}
	// $ANTLR end "type_parents"

	partial void EnterRule_type_parents();
	partial void LeaveRule_type_parents();

	// $ANTLR start "type_parents_recurse"
	// Modeling.g:377:1: type_parents_recurse[Tree parent] : ( type_parent type_parents_recurse[parent] -> type_parents_recurse | type_parent -> type_parent );
	[GrammarRule("type_parents_recurse")]
	private AstParserRuleReturnScope<object, IToken> type_parents_recurse(Antlr.Runtime.Tree.ITree parent) {
		EnterRule_type_parents_recurse();
		EnterRule("type_parents_recurse", 33);
		TraceIn("type_parents_recurse", 33);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> type_parent70 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> type_parents_recurse71 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> type_parent72 = default(AstParserRuleReturnScope<object, IToken>);

		RewriteRuleSubtreeStream stream_type_parents_recurse=new RewriteRuleSubtreeStream(adaptor,"rule type_parents_recurse");
		RewriteRuleSubtreeStream stream_type_parent=new RewriteRuleSubtreeStream(adaptor,"rule type_parent");
		DebugLocation(377, 34);
		try { DebugEnterRule(GrammarFileName, "type_parents_recurse");
		DebugLocation(377, 2);
		try {
			// Modeling.g:378:4: ( type_parent type_parents_recurse[parent] -> type_parents_recurse | type_parent -> type_parent )
			int alt22=2;
			try { DebugEnterDecision(22, decisionCanBacktrack[22]);
			int LA22_0 = input.LA(1);

			if ((LA22_0==IDENTIFIER)) {
				int LA22_1 = input.LA(2);

				if ((EvaluatePredicate(synpred35_Modeling_fragment))) {
					alt22 = 1;
				}
				else {
					alt22=2;
				}
			}
			else {
				if (state.backtracking > 0) {state.failed = true; return retval;}
				NoViableAltException nvae = new NoViableAltException("", 20, 0, input, 1);

				DebugRecognitionException(nvae);
				throw nvae;
			}
			} finally { DebugExitDecision(22); }
			switch (alt22) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:379:4: type_parent type_parents_recurse[parent]
				{
				DebugLocation(379, 4);
				PushFollow(Follow._type_parent_in_type_parents_recurse1579);
				type_parent70 = type_parent();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_type_parent.Add(type_parent70.Tree);
				DebugLocation(380, 3);
				if ( state.backtracking == 0 )
				{
				((Antlr.Runtime.Tree.ITree)(type_parent70 != null ? type_parent70.Tree : null)).AddChild(parent);
				}
				DebugLocation(381, 3);
				PushFollow(Follow._type_parents_recurse_in_type_parents_recurse1583);
				type_parents_recurse71 = type_parents_recurse((type_parent70 != null ? ((ITree)type_parent70.Tree) : default(ITree)));
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_type_parents_recurse.Add(type_parents_recurse71.Tree);


				// AST REWRITE
				// elements:          type_parents_recurse
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				if ( state.backtracking == 0 ) {
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

				root_0 = adaptor.Nil();
				// 382:4: -> type_parents_recurse
				{
					DebugLocation(383, 5);
					adaptor.AddChild(root_0, stream_type_parents_recurse.NextTree());

				}

				retval.Tree = root_0;
			}


				}
				break;
			case 2 :
				DebugEnterAlt(2);
				// Modeling.g:385:4: type_parent
				{
				DebugLocation(385, 4);
				PushFollow(Follow._type_parent_in_type_parents_recurse1594);
				type_parent72 = type_parent();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_type_parent.Add(type_parent72.Tree);
				DebugLocation(386, 3);
				if ( state.backtracking == 0 )
				{
				((Antlr.Runtime.Tree.ITree)(type_parent72 != null ? type_parent72.Tree : null)).AddChild(parent);
				}


				// AST REWRITE
				// elements:          type_parent
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				if ( state.backtracking == 0 ) {
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

				root_0 = adaptor.Nil();
				// 387:4: -> type_parent
				{
					DebugLocation(388, 5);
					adaptor.AddChild(root_0, stream_type_parent.NextTree());

				}

				retval.Tree = root_0;
			}


				}
				break;

			}
			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("type_parents_recurse", 33);
			LeaveRule("type_parents_recurse", 33);
			LeaveRule_type_parents_recurse();
		}
		DebugLocation(389, 2);
		} finally { DebugExitRule(GrammarFileName, "type_parents_recurse"); }
		return retval;

	}
	// $ANTLR end "type_parents_recurse"

	partial void EnterRule_type_parents_recurse();
	partial void LeaveRule_type_parents_recurse();

	// $ANTLR start "type_parent"
	// Modeling.g:391:1: type_parent : type_name_simple '.' -> ^( TN_TYPE type_name_simple ) ;
	[GrammarRule("type_parent")]
	private AstParserRuleReturnScope<object, IToken> type_parent() {
		EnterRule_type_parent();
		EnterRule("type_parent", 34);
		TraceIn("type_parent", 34);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken char_literal74=null;
		AstParserRuleReturnScope<object, IToken> type_name_simple73 = default(AstParserRuleReturnScope<object, IToken>);

		object char_literal74_tree=null;
		RewriteRuleTokenStream stream_55=new RewriteRuleTokenStream(adaptor,"token 55");
		RewriteRuleSubtreeStream stream_type_name_simple=new RewriteRuleSubtreeStream(adaptor,"rule type_name_simple");
		try { DebugEnterRule(GrammarFileName, "type_parent");
		DebugLocation(391, 2);
		try {
			// Modeling.g:392:2: ( type_name_simple '.' -> ^( TN_TYPE type_name_simple ) )
			DebugEnterAlt(1);
			// Modeling.g:393:2: type_name_simple '.'
			{
			DebugLocation(393, 2);
			PushFollow(Follow._type_name_simple_in_type_parent1612);
			type_name_simple73 = type_name_simple();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) stream_type_name_simple.Add(type_name_simple73.Tree);
			DebugLocation(393, 22);
			char_literal74=(IToken)Match(input,55,Follow._55_in_type_parent1614); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_55.Add(char_literal74);



			// AST REWRITE
			// elements:          type_name_simple
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 395:2: -> ^( TN_TYPE type_name_simple )
			{
				DebugLocation(396, 3);
				// Modeling.g:396:5: ^( TN_TYPE type_name_simple )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(396, 7);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_TYPE, "TN_TYPE"), root_1);

				DebugLocation(397, 6);
				adaptor.AddChild(root_1, stream_type_name_simple.NextTree());

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("type_parent", 34);
			LeaveRule("type_parent", 34);
			LeaveRule_type_parent();
		}
		DebugLocation(398, 2);
		} finally { DebugExitRule(GrammarFileName, "type_parent"); }
		return retval;

	}
	// $ANTLR end "type_parent"

	partial void EnterRule_type_parent();
	partial void LeaveRule_type_parent();

	// $ANTLR start "type_name_simple"
	// Modeling.g:400:1: type_name_simple : IDENTIFIER ( type_argument_list )? -> ^( TN_NAME TN_STRING ) ( type_argument_list )? ;
	[GrammarRule("type_name_simple")]
	private AstParserRuleReturnScope<object, IToken> type_name_simple() {
		EnterRule_type_name_simple();
		EnterRule("type_name_simple", 35);
		TraceIn("type_name_simple", 35);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken IDENTIFIER75=null;
		AstParserRuleReturnScope<object, IToken> type_argument_list76 = default(AstParserRuleReturnScope<object, IToken>);

		object IDENTIFIER75_tree=null;
		RewriteRuleTokenStream stream_IDENTIFIER=new RewriteRuleTokenStream(adaptor,"token IDENTIFIER");
		RewriteRuleSubtreeStream stream_type_argument_list=new RewriteRuleSubtreeStream(adaptor,"rule type_argument_list");
		try { DebugEnterRule(GrammarFileName, "type_name_simple");
		DebugLocation(400, 2);
		try {
			// Modeling.g:401:2: ( IDENTIFIER ( type_argument_list )? -> ^( TN_NAME TN_STRING ) ( type_argument_list )? )
			DebugEnterAlt(1);
			// Modeling.g:402:2: IDENTIFIER ( type_argument_list )?
			{
			DebugLocation(402, 2);
			IDENTIFIER75=(IToken)Match(input,IDENTIFIER,Follow._IDENTIFIER_in_type_name_simple1634); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_IDENTIFIER.Add(IDENTIFIER75);

			DebugLocation(402, 13);
			// Modeling.g:402:13: ( type_argument_list )?
			int alt23=2;
			try { DebugEnterSubRule(23);
			try { DebugEnterDecision(23, decisionCanBacktrack[23]);
			int LA23_0 = input.LA(1);

			if ((LA23_0==56)) {
				alt23 = 1;
			}
			} finally { DebugExitDecision(23); }
			switch (alt23) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:0:0: type_argument_list
				{
				DebugLocation(402, 13);
				PushFollow(Follow._type_argument_list_in_type_name_simple1636);
				type_argument_list76 = type_argument_list();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_type_argument_list.Add(type_argument_list76.Tree);
				}
				break;

			}
			} finally { DebugExitSubRule(23); }



			// AST REWRITE
			// elements:          type_argument_list
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 404:2: -> ^( TN_NAME TN_STRING ) ( type_argument_list )?
			{
				DebugLocation(405, 3);
				// Modeling.g:405:5: ^( TN_NAME TN_STRING )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(405, 7);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_NAME, "TN_NAME"), root_1);

				DebugLocation(405, 17);
				adaptor.AddChild(root_1, adaptor.Create(TN_STRING, (IDENTIFIER75 != null ? IDENTIFIER75.Text : null)));

				adaptor.AddChild(root_0, root_1);
				}
				DebugLocation(406, 3);
				// Modeling.g:406:5: ( type_argument_list )?
				if ( stream_type_argument_list.HasNext ) {
					DebugLocation(406, 5);
					adaptor.AddChild(root_0, stream_type_argument_list.NextTree());
				}
				stream_type_argument_list.Reset();

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("type_name_simple", 35);
			LeaveRule("type_name_simple", 35);
			LeaveRule_type_name_simple();
		}
		DebugLocation(407, 2);
		} finally { DebugExitRule(GrammarFileName, "type_name_simple"); }
		return retval;

	}
	// $ANTLR end "type_name_simple"

	partial void EnterRule_type_name_simple();
	partial void LeaveRule_type_name_simple();

	// $ANTLR start "type"
	// Modeling.g:409:1: type : type_name ( rank_specifiers )? -> ^( TN_TYPE type_name ( rank_specifiers )? ) ;
	[GrammarRule("type")]
	public AstParserRuleReturnScope<object, IToken> type() {
		EnterRule_type();
		EnterRule("type", 36);
		TraceIn("type", 36);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> type_name77 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> rank_specifiers78 = default(AstParserRuleReturnScope<object, IToken>);

		RewriteRuleSubtreeStream stream_rank_specifiers=new RewriteRuleSubtreeStream(adaptor,"rule rank_specifiers");
		RewriteRuleSubtreeStream stream_type_name=new RewriteRuleSubtreeStream(adaptor,"rule type_name");
		try { DebugEnterRule(GrammarFileName, "type");
		DebugLocation(409, 2);
		try {
			// Modeling.g:410:3: ( type_name ( rank_specifiers )? -> ^( TN_TYPE type_name ( rank_specifiers )? ) )
			DebugEnterAlt(1);
			// Modeling.g:411:3: type_name ( rank_specifiers )?
			{
			DebugLocation(411, 3);
			PushFollow(Follow._type_name_in_type1662);
			type_name77 = type_name();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) stream_type_name.Add(type_name77.Tree);
			DebugLocation(411, 13);
			// Modeling.g:411:13: ( rank_specifiers )?
			int alt24=2;
			try { DebugEnterSubRule(24);
			try { DebugEnterDecision(24, decisionCanBacktrack[24]);
			int LA24_0 = input.LA(1);

			if ((LA24_0==59)) {
				alt24 = 1;
			}
			} finally { DebugExitDecision(24); }
			switch (alt24) {
			case 1 :
				DebugEnterAlt(1);
				// Modeling.g:0:0: rank_specifiers
				{
				DebugLocation(411, 13);
				PushFollow(Follow._rank_specifiers_in_type1664);
				rank_specifiers78 = rank_specifiers();
				PopFollow();
				if (state.failed) return retval;
				if (state.backtracking == 0) stream_rank_specifiers.Add(rank_specifiers78.Tree);
				}
				break;

			}
			} finally { DebugExitSubRule(24); }


			// AST REWRITE
			// elements:          type_name, rank_specifiers
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 413:3: -> ^( TN_TYPE type_name ( rank_specifiers )? )
			{
				DebugLocation(414, 4);
				// Modeling.g:414:6: ^( TN_TYPE type_name ( rank_specifiers )? )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(414, 8);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_TYPE, "TN_TYPE"), root_1);

				DebugLocation(415, 7);
				adaptor.AddChild(root_1, stream_type_name.NextTree());
				DebugLocation(416, 7);
				// Modeling.g:416:9: ( rank_specifiers )?
				if ( stream_rank_specifiers.HasNext ) {
					DebugLocation(416, 9);
					adaptor.AddChild(root_1, stream_rank_specifiers.NextTree());
				}
				stream_rank_specifiers.Reset();

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("type", 36);
			LeaveRule("type", 36);
			LeaveRule_type();
		}
		DebugLocation(417, 2);
		} finally { DebugExitRule(GrammarFileName, "type"); }
		return retval;

	}
	// $ANTLR end "type"

	partial void EnterRule_type();
	partial void LeaveRule_type();

	// $ANTLR start "type_argument_list"
	// Modeling.g:419:1: type_argument_list : '<' type_arguments '>' -> ^( TN_TYPE_ARGUMENTS type_arguments ) ;
	[GrammarRule("type_argument_list")]
	private AstParserRuleReturnScope<object, IToken> type_argument_list() {
		EnterRule_type_argument_list();
		EnterRule("type_argument_list", 37);
		TraceIn("type_argument_list", 37);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken char_literal79=null;
		IToken char_literal81=null;
		AstParserRuleReturnScope<object, IToken> type_arguments80 = default(AstParserRuleReturnScope<object, IToken>);

		object char_literal79_tree=null;
		object char_literal81_tree=null;
		RewriteRuleTokenStream stream_56=new RewriteRuleTokenStream(adaptor,"token 56");
		RewriteRuleTokenStream stream_58=new RewriteRuleTokenStream(adaptor,"token 58");
		RewriteRuleSubtreeStream stream_type_arguments=new RewriteRuleSubtreeStream(adaptor,"rule type_arguments");
		try { DebugEnterRule(GrammarFileName, "type_argument_list");
		DebugLocation(419, 2);
		try {
			// Modeling.g:420:3: ( '<' type_arguments '>' -> ^( TN_TYPE_ARGUMENTS type_arguments ) )
			DebugEnterAlt(1);
			// Modeling.g:421:3: '<' type_arguments '>'
			{
			DebugLocation(421, 3);
			char_literal79=(IToken)Match(input,56,Follow._56_in_type_argument_list1690); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_56.Add(char_literal79);

			DebugLocation(421, 7);
			PushFollow(Follow._type_arguments_in_type_argument_list1692);
			type_arguments80 = type_arguments();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) stream_type_arguments.Add(type_arguments80.Tree);
			DebugLocation(421, 22);
			char_literal81=(IToken)Match(input,58,Follow._58_in_type_argument_list1694); if (state.failed) return retval; 
			if ( state.backtracking == 0 ) stream_58.Add(char_literal81);



			// AST REWRITE
			// elements:          type_arguments
			// token labels:      
			// rule labels:       retval
			// token list labels: 
			// rule list labels:  
			// wildcard labels: 
			if ( state.backtracking == 0 ) {
			retval.Tree = root_0;
			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", (retval!=null ? retval.Tree : null));

			root_0 = adaptor.Nil();
			// 423:3: -> ^( TN_TYPE_ARGUMENTS type_arguments )
			{
				DebugLocation(424, 4);
				// Modeling.g:424:6: ^( TN_TYPE_ARGUMENTS type_arguments )
				{
				object root_1 = adaptor.Nil();
				DebugLocation(424, 8);
				root_1 = adaptor.BecomeRoot(adaptor.Create(TN_TYPE_ARGUMENTS, "TN_TYPE_ARGUMENTS"), root_1);

				DebugLocation(425, 7);
				adaptor.AddChild(root_1, stream_type_arguments.NextTree());

				adaptor.AddChild(root_0, root_1);
				}

			}

			retval.Tree = root_0;
		}

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("type_argument_list", 37);
			LeaveRule("type_argument_list", 37);
			LeaveRule_type_argument_list();
		}
		DebugLocation(426, 2);
		} finally { DebugExitRule(GrammarFileName, "type_argument_list"); }
		return retval;

	}
	// $ANTLR end "type_argument_list"

	partial void EnterRule_type_argument_list();
	partial void LeaveRule_type_argument_list();

	// $ANTLR start "type_arguments"
	// Modeling.g:428:1: type_arguments : type_argument ( ',' type_argument )* ;
	[GrammarRule("type_arguments")]
	private AstParserRuleReturnScope<object, IToken> type_arguments() {
		EnterRule_type_arguments();
		EnterRule("type_arguments", 38);
		TraceIn("type_arguments", 38);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken char_literal83=null;
		AstParserRuleReturnScope<object, IToken> type_argument82 = default(AstParserRuleReturnScope<object, IToken>);
		AstParserRuleReturnScope<object, IToken> type_argument84 = default(AstParserRuleReturnScope<object, IToken>);

		object char_literal83_tree=null;

		try { DebugEnterRule(GrammarFileName, "type_arguments");
		DebugLocation(428, 2);
		try {
			// Modeling.g:429:2: ( type_argument ( ',' type_argument )* )
			DebugEnterAlt(1);
			// Modeling.g:430:2: type_argument ( ',' type_argument )*
			{
			root_0 = adaptor.Nil();

			DebugLocation(430, 2);
			PushFollow(Follow._type_argument_in_type_arguments1714);
			type_argument82 = type_argument();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) adaptor.AddChild(root_0, type_argument82.Tree);
			DebugLocation(431, 4);
			// Modeling.g:431:4: ( ',' type_argument )*
			try { DebugEnterSubRule(25);
			while (true)
			{
				int alt25=2;
				try { DebugEnterDecision(25, decisionCanBacktrack[25]);
				int LA25_0 = input.LA(1);

				if ((LA25_0==54)) {
					alt25 = 1;
				}


				} finally { DebugExitDecision(25); }
				switch ( alt25 ) {
				case 1 :
					DebugEnterAlt(1);
					// Modeling.g:432:5: ',' type_argument
					{
					DebugLocation(432, 5);
					char_literal83=(IToken)Match(input,54,Follow._54_in_type_arguments1717); if (state.failed) return retval;
					DebugLocation(434, 5);
					PushFollow(Follow._type_argument_in_type_arguments1720);
					type_argument84 = type_argument();
					PopFollow();
					if (state.failed) return retval;
					if (state.backtracking == 0) adaptor.AddChild(root_0, type_argument84.Tree);
					}
					break;

				default:
					goto loop25;
				}
			}

			loop25:
				;

			} finally { DebugExitSubRule(25); }


			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("type_arguments", 38);
			LeaveRule("type_arguments", 38);
			LeaveRule_type_arguments();
		}
		DebugLocation(436, 2);
		} finally { DebugExitRule(GrammarFileName, "type_arguments"); }
		return retval;

	}
	// $ANTLR end "type_arguments"

	partial void EnterRule_type_arguments();
	partial void LeaveRule_type_arguments();

	// $ANTLR start "type_argument"
	// Modeling.g:438:1: type_argument : type ;
	[GrammarRule("type_argument")]
	private AstParserRuleReturnScope<object, IToken> type_argument() {
		EnterRule_type_argument();
		EnterRule("type_argument", 39);
		TraceIn("type_argument", 39);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		AstParserRuleReturnScope<object, IToken> type85 = default(AstParserRuleReturnScope<object, IToken>);


		try { DebugEnterRule(GrammarFileName, "type_argument");
		DebugLocation(438, 2);
		try {
			// Modeling.g:439:2: ( type )
			DebugEnterAlt(1);
			// Modeling.g:440:2: type
			{
			root_0 = adaptor.Nil();

			DebugLocation(440, 2);
			PushFollow(Follow._type_in_type_argument1733);
			type85 = type();
			PopFollow();
			if (state.failed) return retval;
			if (state.backtracking == 0) adaptor.AddChild(root_0, type85.Tree);

			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("type_argument", 39);
			LeaveRule("type_argument", 39);
			LeaveRule_type_argument();
		}
		DebugLocation(441, 2);
		} finally { DebugExitRule(GrammarFileName, "type_argument"); }
		return retval;

	}
	// $ANTLR end "type_argument"

	partial void EnterRule_type_argument();
	partial void LeaveRule_type_argument();

	// $ANTLR start "literal"
	// Modeling.g:443:1: literal : ( INT | FLOAT | STRING | CHAR | KEYWORD_TRUE | KEYWORD_FALSE );
	[GrammarRule("literal")]
	private AstParserRuleReturnScope<object, IToken> literal() {
		EnterRule_literal();
		EnterRule("literal", 40);
		TraceIn("literal", 40);
		AstParserRuleReturnScope<object, IToken> retval = new AstParserRuleReturnScope<object, IToken>();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken set86 = null;

		object set86_tree=null;

		try { DebugEnterRule(GrammarFileName, "literal");
		DebugLocation(443, 2);
		try {
			// Modeling.g:2:2: ( INT | FLOAT | STRING | CHAR | KEYWORD_TRUE | KEYWORD_FALSE )
			DebugEnterAlt(1);
			// Modeling.g:
			{
			root_0 = adaptor.Nil();

			DebugLocation(443, 2);
			set86 = input.LT(1);
			if (input.LA(1)==CHAR||input.LA(1)==FLOAT||input.LA(1)==INT||input.LA(1)==KEYWORD_FALSE||input.LA(1)==KEYWORD_TRUE||input.LA(1)==STRING) {
				input.Consume();
				if (state.backtracking == 0) adaptor.AddChild(root_0, adaptor.Create(set86));
				state.errorRecovery = false;state.failed = false;
			}
			else {
				if (state.backtracking > 0) {state.failed = true; return retval;}
				MismatchedSetException mse = new MismatchedSetException(null,input);
				DebugRecognitionException(mse);
				throw mse;
			}


			}

			retval.Stop = input.LT(-1);

			if ( (state.backtracking==0) )
			{	retval.Tree = adaptor.RulePostProcessing(root_0);
				adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
			}
		}
		catch (RecognitionException e) {
			ReportError(e);
			Recover(input,e);
			retval.Tree = adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		}
		finally {
			TraceOut("literal", 40);
			LeaveRule("literal", 40);
			LeaveRule_literal();
		}
		DebugLocation(464, 13);
		} finally { DebugExitRule(GrammarFileName, "literal"); }
		return retval;

	}
	// $ANTLR end "literal"

	partial void EnterRule_literal();
	partial void LeaveRule_literal();
	// $ANTLR start synpred33_Modeling
	private void synpred33_Modeling_fragment() {
		// Modeling.g:360:2: ( type_parents type_name_simple )
		DebugEnterAlt(1);
		// Modeling.g:360:2: type_parents type_name_simple
		{
		DebugLocation(360, 2);
		PushFollow(Follow._type_parents_in_synpred33_Modeling1524);
		type_parents();
		PopFollow();
		if (state.failed) return;
		DebugLocation(360, 16);
		PushFollow(Follow._type_name_simple_in_synpred33_Modeling1526);
		type_name_simple();
		PopFollow();
		if (state.failed) return;

		}
	}
	// $ANTLR end synpred33_Modeling

	// $ANTLR start synpred34_Modeling
	private void synpred34_Modeling_fragment() {
		AstParserRuleReturnScope<object, IToken> type_parent67 = default(AstParserRuleReturnScope<object, IToken>);


		// Modeling.g:368:2: ( type_parent type_parents_recurse[$type_parent.tree] )
		DebugEnterAlt(1);
		// Modeling.g:368:2: type_parent type_parents_recurse[$type_parent.tree]
		{
		DebugLocation(368, 2);
		PushFollow(Follow._type_parent_in_synpred34_Modeling1549);
		type_parent67 = type_parent();
		PopFollow();
		if (state.failed) return;
		DebugLocation(369, 4);
		PushFollow(Follow._type_parents_recurse_in_synpred34_Modeling1551);
		type_parents_recurse((type_parent67 != null ? ((ITree)type_parent67.Tree) : default(ITree)));
		PopFollow();
		if (state.failed) return;

		}
	}
	// $ANTLR end synpred34_Modeling

	// $ANTLR start synpred35_Modeling
	private void synpred35_Modeling_fragment() {
		AstParserRuleReturnScope<object, IToken> type_parent70 = default(AstParserRuleReturnScope<object, IToken>);


		// Modeling.g:379:4: ( type_parent type_parents_recurse[parent] )
		DebugEnterAlt(1);
		// Modeling.g:379:4: type_parent type_parents_recurse[parent]
		{
		DebugLocation(379, 4);
		PushFollow(Follow._type_parent_in_synpred35_Modeling1579);
		type_parent70 = type_parent();
		PopFollow();
		if (state.failed) return;
		DebugLocation(381, 3);
		PushFollow(Follow._type_parents_recurse_in_synpred35_Modeling1583);
		type_parents_recurse((type_parent70 != null ? ((ITree)type_parent70.Tree) : default(ITree)));
		PopFollow();
		if (state.failed) return;

		}
	}
	// $ANTLR end synpred35_Modeling

	private bool EvaluatePredicate(System.Action fragment)
	{
		bool success = false;
		state.backtracking++;
		int start = input.Mark();
		try
		{
			fragment();
		}
		catch (RecognitionException re)
		{
			Console.Error.WriteLine("impossible: "+re);
		}
		success = !state.failed;
		input.Rewind(start);
		state.backtracking--;
		state.failed = false;
		return success;
	}

	#region Follow sets
	private static class Follow {
		public static readonly BitSet _constructor_modifiers_in_constructor_declaration792 = new BitSet(new ulong[]{512});
		public static readonly BitSet _IDENTIFIER_in_constructor_declaration798 = new BitSet(new ulong[]{4503599627370496});
		public static readonly BitSet _52_in_constructor_declaration800 = new BitSet(new ulong[]{9007199254741504});
		public static readonly BitSet _parameter_list_in_constructor_declaration802 = new BitSet(new ulong[]{9007199254740992});
		public static readonly BitSet _53_in_constructor_declaration805 = new BitSet(new ulong[]{2});
		public static readonly BitSet _constructor_declaration_in_constructor_declaration_standalone841 = new BitSet(new ulong[]{0});
		public static readonly BitSet _EOF_in_constructor_declaration_standalone843 = new BitSet(new ulong[]{2});
		public static readonly BitSet _constructor_modifier_in_constructor_modifiers857 = new BitSet(new ulong[]{253954});
		public static readonly BitSet _61_in_destructor_declaration902 = new BitSet(new ulong[]{512});
		public static readonly BitSet _IDENTIFIER_in_destructor_declaration904 = new BitSet(new ulong[]{4503599627370496});
		public static readonly BitSet _52_in_destructor_declaration906 = new BitSet(new ulong[]{9007199254740992});
		public static readonly BitSet _53_in_destructor_declaration908 = new BitSet(new ulong[]{2});
		public static readonly BitSet _destructor_declaration_in_destructor_declaration_standalone934 = new BitSet(new ulong[]{0});
		public static readonly BitSet _EOF_in_destructor_declaration_standalone936 = new BitSet(new ulong[]{2});
		public static readonly BitSet _enumeration_modifiers_in_enumeration_declaration_standalone950 = new BitSet(new ulong[]{2048});
		public static readonly BitSet _KEYWORD_ENUM_in_enumeration_declaration_standalone953 = new BitSet(new ulong[]{512});
		public static readonly BitSet _IDENTIFIER_in_enumeration_declaration_standalone957 = new BitSet(new ulong[]{0});
		public static readonly BitSet _EOF_in_enumeration_declaration_standalone959 = new BitSet(new ulong[]{2});
		public static readonly BitSet _enumeration_modifier_in_enumeration_modifiers992 = new BitSet(new ulong[]{122882});
		public static readonly BitSet _IDENTIFIER_in_enumeration_value_declaration1035 = new BitSet(new ulong[]{144115188075855874});
		public static readonly BitSet _ENUM_VALUE_IDENTIFIER_in_enumeration_value_declaration1041 = new BitSet(new ulong[]{144115188075855874});
		public static readonly BitSet _57_in_enumeration_value_declaration1045 = new BitSet(new ulong[]{1024});
		public static readonly BitSet _enumeration_value_constant_expression_in_enumeration_value_declaration1047 = new BitSet(new ulong[]{2});
		public static readonly BitSet _INT_in_enumeration_value_constant_expression1076 = new BitSet(new ulong[]{2});
		public static readonly BitSet _enumeration_value_declaration_in_enumeration_value_declaration_standalone1098 = new BitSet(new ulong[]{0});
		public static readonly BitSet _EOF_in_enumeration_value_declaration_standalone1100 = new BitSet(new ulong[]{2});
		public static readonly BitSet _field_modifiers_in_field_declaration1113 = new BitSet(new ulong[]{512});
		public static readonly BitSet _type_in_field_declaration1117 = new BitSet(new ulong[]{512});
		public static readonly BitSet _IDENTIFIER_in_field_declaration1121 = new BitSet(new ulong[]{2});
		public static readonly BitSet _field_declaration_in_field_declaration_standalone1156 = new BitSet(new ulong[]{0});
		public static readonly BitSet _EOF_in_field_declaration_standalone1158 = new BitSet(new ulong[]{2});
		public static readonly BitSet _field_modifier_in_field_modifiers1172 = new BitSet(new ulong[]{253954});
		public static readonly BitSet _method_modifiers_in_method_declaration1217 = new BitSet(new ulong[]{512});
		public static readonly BitSet _return_type_in_method_declaration1220 = new BitSet(new ulong[]{512});
		public static readonly BitSet _IDENTIFIER_in_method_declaration1224 = new BitSet(new ulong[]{4503599627370496});
		public static readonly BitSet _52_in_method_declaration1226 = new BitSet(new ulong[]{9007199254741504});
		public static readonly BitSet _parameter_list_in_method_declaration1228 = new BitSet(new ulong[]{9007199254740992});
		public static readonly BitSet _53_in_method_declaration1231 = new BitSet(new ulong[]{2});
		public static readonly BitSet _method_declaration_in_method_declaration_standalone1269 = new BitSet(new ulong[]{0});
		public static readonly BitSet _EOF_in_method_declaration_standalone1271 = new BitSet(new ulong[]{2});
		public static readonly BitSet _method_modifier_in_method_modifiers1285 = new BitSet(new ulong[]{253954});
		public static readonly BitSet _parameter_in_parameter_list1331 = new BitSet(new ulong[]{18014398509481986});
		public static readonly BitSet _54_in_parameter_list1334 = new BitSet(new ulong[]{512});
		public static readonly BitSet _parameter_in_parameter_list1336 = new BitSet(new ulong[]{18014398509481986});
		public static readonly BitSet _parameter_declaration_in_parameter1361 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_in_parameter_declaration1372 = new BitSet(new ulong[]{512});
		public static readonly BitSet _IDENTIFIER_in_parameter_declaration1376 = new BitSet(new ulong[]{144115188075855874});
		public static readonly BitSet _default_argument_in_parameter_declaration1378 = new BitSet(new ulong[]{2});
		public static readonly BitSet _57_in_default_argument1413 = new BitSet(new ulong[]{2364688});
		public static readonly BitSet _literal_in_default_argument1417 = new BitSet(new ulong[]{2});
		public static readonly BitSet _parameter_declaration_in_parameter_declaration_standalone1439 = new BitSet(new ulong[]{0});
		public static readonly BitSet _EOF_in_parameter_declaration_standalone1441 = new BitSet(new ulong[]{2});
		public static readonly BitSet _rank_specifier_in_rank_specifiers1453 = new BitSet(new ulong[]{576460752303423490});
		public static readonly BitSet _59_in_rank_specifier1474 = new BitSet(new ulong[]{1170935903116328960});
		public static readonly BitSet _dim_separators_in_rank_specifier1476 = new BitSet(new ulong[]{1152921504606846976});
		public static readonly BitSet _60_in_rank_specifier1479 = new BitSet(new ulong[]{2});
		public static readonly BitSet _54_in_dim_separators1490 = new BitSet(new ulong[]{18014398509481986});
		public static readonly BitSet _type_in_return_type1504 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_parents_in_type_name1524 = new BitSet(new ulong[]{512});
		public static readonly BitSet _type_name_simple_in_type_name1526 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_name_simple_in_type_name1538 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_parent_in_type_parents1549 = new BitSet(new ulong[]{512});
		public static readonly BitSet _type_parents_recurse_in_type_parents1551 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_parent_in_type_parents1562 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_parent_in_type_parents_recurse1579 = new BitSet(new ulong[]{512});
		public static readonly BitSet _type_parents_recurse_in_type_parents_recurse1583 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_parent_in_type_parents_recurse1594 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_name_simple_in_type_parent1612 = new BitSet(new ulong[]{36028797018963968});
		public static readonly BitSet _55_in_type_parent1614 = new BitSet(new ulong[]{2});
		public static readonly BitSet _IDENTIFIER_in_type_name_simple1634 = new BitSet(new ulong[]{72057594037927938});
		public static readonly BitSet _type_argument_list_in_type_name_simple1636 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_name_in_type1662 = new BitSet(new ulong[]{576460752303423490});
		public static readonly BitSet _rank_specifiers_in_type1664 = new BitSet(new ulong[]{2});
		public static readonly BitSet _56_in_type_argument_list1690 = new BitSet(new ulong[]{512});
		public static readonly BitSet _type_arguments_in_type_argument_list1692 = new BitSet(new ulong[]{288230376151711744});
		public static readonly BitSet _58_in_type_argument_list1694 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_argument_in_type_arguments1714 = new BitSet(new ulong[]{18014398509481986});
		public static readonly BitSet _54_in_type_arguments1717 = new BitSet(new ulong[]{512});
		public static readonly BitSet _type_argument_in_type_arguments1720 = new BitSet(new ulong[]{18014398509481986});
		public static readonly BitSet _type_in_type_argument1733 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_parents_in_synpred33_Modeling1524 = new BitSet(new ulong[]{512});
		public static readonly BitSet _type_name_simple_in_synpred33_Modeling1526 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_parent_in_synpred34_Modeling1549 = new BitSet(new ulong[]{512});
		public static readonly BitSet _type_parents_recurse_in_synpred34_Modeling1551 = new BitSet(new ulong[]{2});
		public static readonly BitSet _type_parent_in_synpred35_Modeling1579 = new BitSet(new ulong[]{512});
		public static readonly BitSet _type_parents_recurse_in_synpred35_Modeling1583 = new BitSet(new ulong[]{2});
	}
	#endregion Follow sets
}
}
