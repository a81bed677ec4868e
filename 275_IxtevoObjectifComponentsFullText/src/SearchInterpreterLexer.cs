namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchInterpreter {
	using System;
	using System.CodeDom.Compiler;
	using Antlr.Runtime;

	[CLSCompliant(false)]
	[GeneratedCode("ANTLR", "null")]
	public class SearchInterpreterLexer : Antlr.Runtime.Lexer
	{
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
		private bool isFreetext = false;
	    public bool IsFreetext => isFreetext;

	    public SearchInterpreterLexer() { } 
		public SearchInterpreterLexer(ICharStream input)
			: this(input, new RecognizerSharedState()) {
		}
		public SearchInterpreterLexer(ICharStream input, RecognizerSharedState state)
			: base(input, state) {
		}

		public override string GrammarFileName { get { return "H:\\Ixtevo\\Objectif\\Components\\FullTextSearchComponent\\FullTextSearchInterpreter\\Grammar\\SearchInterpreter.g"; } }

		// $ANTLR start "RESERVED1"
		[GrammarRule("RESERVED1")]
		private void mRESERVED1() {
			try {
			    int _type = RESERVED1;
			    int _channel = DefaultTokenChannel;
				{
					Match('~'); 
				}

			    state.type = _type;
			    state.channel = _channel;
			}
		    finally {
			}
		}
		// $ANTLR end "RESERVED1"

		// $ANTLR start "LPAREN"
		[GrammarRule("LPAREN")]
		private void mLPAREN() {
			try {
			    int _type = LPAREN;
			    int _channel = DefaultTokenChannel;
				{
					Match('('); 
				}

			    state.type = _type;
			    state.channel = _channel;
			}
		    finally {
			}
		}
		// $ANTLR end "LPAREN"

		// $ANTLR start "RPAREN"
		[GrammarRule("RPAREN")]
		private void mRPAREN() {
			try {
			    int _type = RPAREN;
			    int _channel = DefaultTokenChannel;
				{
					Match(')'); 
				}

			    state.type = _type;
			    state.channel = _channel;
			}
		    finally {
			}
		}
		// $ANTLR end "RPAREN"

		// $ANTLR start "QUOTE"
		[GrammarRule("QUOTE")]
		private void mQUOTE() {
			try {
			    int _type = QUOTE;
			    int _channel = DefaultTokenChannel;
				{
					Match('\"'); 
				}

			    state.type = _type;
			    state.channel = _channel;
			}
		    finally {
			}
		}
		// $ANTLR end "QUOTE"

		// $ANTLR start "NOT"
		[GrammarRule("NOT")]
		private void mNOT() {
			try {
			    int _type = NOT;
			    int _channel = DefaultTokenChannel;
				int alt1 = 2;
				int LA1_0 = input.LA(1);

				if ((LA1_0 == 'N')) {
					alt1 = 1;
				}
				else if ((LA1_0 == '!')) {
					alt1 = 2;
				}
				else {
				    NoViableAltException nvae_d1s0 =
				        new NoViableAltException("", 1, 0, input);

				    throw nvae_d1s0;
				}
				switch (alt1) 
				{
				    case 1 :
				        {
				        	Match("NOT"); 
				        }
				        break;
				    case 2 :
				        {
				        	Match('!'); 
				        }
				        break;

				}
			    state.type = _type;
			    state.channel = _channel;
			}
		    finally {
			}
		}
		// $ANTLR end "NOT"

		// $ANTLR start "INF"
		[GrammarRule("INF")]
		private void mINF() {
			try {
			    int _type = INF;
			    int _channel = DefaultTokenChannel;
				{
					Match('*'); 
				}

			    state.type = _type;
			    state.channel = _channel;
			}
		    finally {
			}
		}
		// $ANTLR end "INF"

		// $ANTLR start "AND"
		[GrammarRule("AND")]
		private void mAND() {
			try {
			    int _type = AND;
			    int _channel = DefaultTokenChannel;
				int alt2 = 2;
				int LA2_0 = input.LA(1);

				if ((LA2_0 == 'A')) {
					alt2 = 1;
				}
				else if ((LA2_0 == '&')) {
					alt2 = 2;
				}
				else {
				    NoViableAltException nvae_d2s0 =
				        new NoViableAltException("", 2, 0, input);

				    throw nvae_d2s0;
				}
				switch (alt2) 
				{
				    case 1 :
				        {
				        	Match("AND"); 
				        }
				        break;
				    case 2 :
				        {
				        	Match('&'); 
				        }
				        break;

				}
			    state.type = _type;
			    state.channel = _channel;
			}
		    finally {
			}
		}
		// $ANTLR end "AND"

		// $ANTLR start "OR"
		[GrammarRule("OR")]
		private void mOR() {
			try {
			    int _type = OR;
			    int _channel = DefaultTokenChannel;
				int alt3 = 2;
				int LA3_0 = input.LA(1);

				if ((LA3_0 == 'O')) {
					alt3 = 1;
				}
				else if ((LA3_0 == '|')) {
					alt3 = 2;
				}
				else {
				    NoViableAltException nvae_d3s0 =
				        new NoViableAltException("", 3, 0, input);

				    throw nvae_d3s0;
				}
				switch (alt3) 
				{
				    case 1 :
				        {
				        	Match("OR"); 
				        }
				        break;
				    case 2 :
				        {
				        	Match('|'); 
				        }
				        break;

				}
			    state.type = _type;
			    state.channel = _channel;
			}
		    finally {
			}
		}
		// $ANTLR end "OR"

		// $ANTLR start "WS"
		[GrammarRule("WS")]
		private void mWS() {
			try {
			    int _type = WS;
			    int _channel = DefaultTokenChannel;
				{
				    if ( input.LA(1) == '\t' || input.LA(1) == '\n' || input.LA(1) == '\r' || input.LA(1) == ' ' ) 
				    {
				        input.Consume();
				    }
				    else 
				    {
				        MismatchedSetException mse = new MismatchedSetException(null,input);
				        Recover(mse);
				        throw mse;
				    }
				}

				 _channel = 99; 
			    state.type = _type;
			    state.channel = _channel;
			}
		    finally {
			}
		}
		// $ANTLR end "WS"

		// $ANTLR start "WORD"
		[GrammarRule("WORD")]
		private void mWORD() {
			try {
			    int _type = WORD;
			    int _channel = DefaultTokenChannel;
				{
					int cnt5 = 0;
					while (true) 
					{
					    int alt5 = 2;
					    int LA5_0 = input.LA(1);

					    if (((LA5_0 >= '\u0000' && LA5_0 <= '\b') || (LA5_0 >= '\u000B' && LA5_0 <= '\f') || (LA5_0 >= '\u000E' && LA5_0 <= '\u001F') || (LA5_0 >= '#' && LA5_0 <= '\'') || (LA5_0 >= '+' && LA5_0 <= '}') || (LA5_0 >= '\u007F' && LA5_0 <= '\uFFFF'))) {
					        alt5 = 1;
					    }

					    if (alt5 == 1) 
					    {
					        input.Consume();
					    }
					    else 
					    {
					        if ( cnt5 >= 1 )
					        {
					        	break;
					        }
					        EarlyExitException eee5 =
					            new EarlyExitException(4, input);
					        throw eee5;
					    }
						cnt5++;
					}
				}

			    state.type = _type;
			    state.channel = _channel;
			}
		    finally {
			}
		}
		// $ANTLR end "WORD"

		// $ANTLR start "FORMS_WORD"
		[GrammarRule("FORMS_WORD")]
		private void mFORMS_WORD() {
			try {
			    int _type = FORMS_WORD;
			    int _channel = DefaultTokenChannel;
				{
					int cnt6 = 0;
					while (true) 
					{
					    int alt6 = 2;
					    int LA6_0 = input.LA(1);

					    if (((LA6_0 >= '\u0000' && LA6_0 <= '\b') || (LA6_0 >= '\u000B' && LA6_0 <= '\f') || (LA6_0 >= '\u000E' && LA6_0 <= '\u001F') || (LA6_0 >= '#' && LA6_0 <= '\'') || (LA6_0 >= '+' && LA6_0 <= '}') || (LA6_0 >= '\u007F' && LA6_0 <= '\uFFFF'))) {
					        alt6 = 1;
					    }

					    if (alt6 == 1) 
					    {
					        input.Consume();
					    }
					    else 
					    {
					        if ( cnt6 >= 1 )
					        {
					        	break;
					        }
					        EarlyExitException eee6 =
					            new EarlyExitException(5, input);
					        throw eee6;
					    }
						cnt6++;
					}

					Match('*'); 
				}

			    state.type = _type;
			    state.channel = _channel;
			}
		    finally {
			}
		}
		// $ANTLR end "FORMS_WORD"

		// $ANTLR start "PHRASE"
		[GrammarRule("PHRASE")]
		private void mPHRASE() {
			try {
			    int _type = PHRASE;
			    int _channel = DefaultTokenChannel;
				{
					Match('\"'); 
					int cnt7 = 0;
					while (true) 
					{
					    int alt7 = 2;
					    int LA7_0 = input.LA(1);

					    if (((LA7_0 >= '\u0000' && LA7_0 <= '\b') || (LA7_0 >= '\u000B' && LA7_0 <= '\f') || (LA7_0 >= '\u000E' && LA7_0 <= '\u001F') || (LA7_0 >= '#' && LA7_0 <= '\'') || (LA7_0 >= '+' && LA7_0 <= '}') || (LA7_0 >= '\u007F' && LA7_0 <= '\uFFFF'))) {
					        alt7 = 1;
					    }

					    if (alt7 == 1) 
					    {
					        input.Consume();
					    }
					    else 
					    {
					        if ( cnt7 >= 1 )
					        {
					        	break;
					        }
					        EarlyExitException eee7 =
					            new EarlyExitException(6, input);
					        throw eee7;
					    }
						cnt7++;
					}

					while (true) 
					{
					    int alt9 = 2;
					    int LA9_0 = input.LA(1);

					    if ((LA9_0 == ' ')) {
					        alt9 = 1;
					    }

					    if (alt9 != 1) 
					    {
					        break;
					    }

					    Match(' '); 
					    int cnt8 = 0;
					    while (true) 
					    {
					        int alt8 = 2;
					        int LA8_0 = input.LA(1);

					        if (((LA8_0 >= '\u0000' && LA8_0 <= '\b') || (LA8_0 >= '\u000B' && LA8_0 <= '\f') || (LA8_0 >= '\u000E' && LA8_0 <= '\u001F') || (LA8_0 >= '#' && LA8_0 <= '\'') || (LA8_0 >= '+' && LA8_0 <= '}') || (LA8_0 >= '\u007F' && LA8_0 <= '\uFFFF'))) {
					            alt8 = 1;
					        }

					        if (alt8 == 1) 
					        {
					            input.Consume();
					        }
					        else 
					        {
					            if ( cnt8 >= 1 )
					            {
					            	break;
					            }
					            EarlyExitException eee8 =
					                new EarlyExitException(7, input);
					            throw eee8;
					        }
					        cnt8++;
					    }
					}

					int alt10 = 2;
					int LA10_0 = input.LA(1);

					if ((LA10_0 == '*')) {
					    alt10 = 1;
					}
					switch (alt10) 
					{
					    case 1 :
					        {
					        	Match('*'); 
					        }
					        break;

					}

					Match('\"'); 
				}

			    state.type = _type;
			    state.channel = _channel;
			}
		    finally {
			}
		}
		// $ANTLR end "PHRASE"

		public override void mTokens() {
			int alt10 = dfa10.Predict(input);
			switch (alt10) 
			{
			    case 1 :
			        {
			        	mRESERVED1(); 
			        }
			        break;
			    case 2 :
			        {
			        	mLPAREN(); 
			        }
			        break;
			    case 3 :
			        {
			        	mRPAREN(); 
			        }
			        break;
			    case 4 :
			        {
			        	mQUOTE(); 
			        }
			        break;
			    case 5 :
			        {
			        	mNOT(); 
			        }
			        break;
			    case 6 :
			        {
			        	mINF(); 
			        }
			        break;
			    case 7 :
			        {
			        	mAND(); 
			        }
			        break;
			    case 8 :
			        {
			        	mOR(); 
			        }
			        break;
			    case 9 :
			        {
			        	mWS(); 
			        }
			        break;
			    case 10 :
			        {
			        	mWORD(); 
			        }
			        break;
			    case 11 :
			        {
			        	mFORMS_WORD(); 
			        }
			        break;
			    case 12 :
			        {
			        	mPHRASE(); 
			        }
			        break;

			}
		}


		#region DFA
		private DFA10 dfa10;

		protected override void InitDFAs() {
			base.InitDFAs();
			dfa10 = new DFA10(this, SpecialStateTransition10);
		}

		const string DFA10_eotS =
			"\x19\uffff";
		const string DFA10_eofS =
			"\x19\uffff";
		const string DFA10_minS =
			"";
		const string DFA10_maxS =
			"";
		const string DFA10_acceptS =
			"";
		const string DFA10_specialS =
			"";
		static readonly string[] DFA10_transitionS =
		{
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""
		};

		static readonly short[] DFA10_eot = DFA.UnpackEncodedString(DFA10_eotS);
		static readonly short[] DFA10_eof = DFA.UnpackEncodedString(DFA10_eofS);
		static readonly char[] DFA10_min = DFA.UnpackEncodedStringToUnsignedChars(DFA10_minS);
		static readonly char[] DFA10_max = DFA.UnpackEncodedStringToUnsignedChars(DFA10_maxS);
		static readonly short[] DFA10_accept = DFA.UnpackEncodedString(DFA10_acceptS);
		static readonly short[] DFA10_special = DFA.UnpackEncodedString(DFA10_specialS);
		static readonly short[][] DFA10_transition;

		static SearchInterpreterLexer() {
			int numStates = DFA10_transitionS.Length;
			DFA10_transition = new short[numStates][];
			for (int i = 0; i < numStates; i++) {
				DFA10_transition[i] = DFA.UnpackEncodedString(DFA10_transitionS[i]);
			}
		}

		private class DFA10 : DFA
		{
		    public DFA10(BaseRecognizer recognizer, SpecialStateTransitionHandler specialStateTransition)
		        : base(specialStateTransition)
		    {
		        this.recognizer = recognizer;
		        this.decisionNumber = 10;
		        this.eot = DFA10_eot;
		        this.eof = DFA10_eof;
		        this.min = DFA10_min;
		        this.max = DFA10_max;
		        this.accept = DFA10_accept;
		        this.special = DFA10_special;
		        this.transition = DFA10_transition;
		    }
        
		    public override string Description { get { return "1:1: Tokens : ( RESERVED1 | LPAREN | RPAREN | QUOTE | NOT | INF | AND | OR | WS | WORD | FORMS_WORD | PHRASE );"; } }

		    public override void Error(NoViableAltException nvae) {
		    }
		}
		#endregion

		private int SpecialStateTransition10(DFA dfa, int s, IIntStream _input)
		{
			IIntStream input = _input;
			int _s = s;
			s = -1;
			int la = input.LA(1);
			bool isWordChar = (la >= '\u0000' && la <= '\b') || (la >= '\u000B' && la <= '\f') || (la >= '\u000E' && la <= '\u001F') || (la >= '#' && la <= '\'') || (la >= '+' && la <= '}') || (la >= '\u007F' && la <= '\uFFFF');

			switch (_s)
			{
			case 0:
			case 1:
				if (isWordChar) s = 13;

				else if ((la == '*')) s = 18;

				else s = 20;
				break;

			case 2:
				if ((la == 'O')) s = 16;

				else if (isWordChar) s = 13;

				else if ((la == '*')) s = 18;

				else s = 17;
				break;

			case 3:
				if ((la == 'T')) s = 23;

				else if (isWordChar) s = 13;

				else if ((la == '*')) s = 18;

				else s = 17;
				break;

			case 4:
				if (isWordChar) s = 13;

				else if ((la == '*')) s = 18;

				else s = 6;
				break;

			case 5:
			case 6:
				if (isWordChar) s = 13;

				else if ((la == '*')) s = 18;

				else s = 22;
				break;

			case 7:
				if ((la == 'N')) s = 19;

				else if (isWordChar) s = 13;

				else if ((la == '*')) s = 18;

				else s = 17;
				break;

			case 8:
				if ((la == 'D')) s = 24;

				else if (isWordChar) s = 13;

				else if ((la == '*')) s = 18;

				else s = 17;
				break;

			case 9:
				if ((la == '~')) s = 1;

				else if ((la == '(')) s = 2;

				else if ((la == ')')) s = 3;

				else if ((la == '\"')) s = 4;

				else if ((la == 'N')) s = 5;

				else if ((la == '!')) s = 6;

				else if ((la == '*')) s = 7;

				else if ((la == 'A')) s = 8;

				else if ((la == '&')) s = 9;

				else if ((la == 'O')) s = 10;

				else if ((la == '|')) s = 11;

				else if ((la == '\t' || la == '\n' || la == '\r' || la == ' ')) s = 12;

				else if (isWordChar) s = 13;
				break;

			case 10:
				if (isWordChar) s = 13;

				else if ((la == '*')) s = 18;

				else s = 17;
				break;

			case 11:
				if ((la == 'R')) s = 21;

				else if (isWordChar) s = 13;

				else if ((la == '*')) s = 18;

				else s = 17;
				break;

			case 12:
				if (isWordChar) s = 15;

				else s = 14;
				break;
			}

			if (s >= 0) {
				return s;
			}

			NoViableAltException nvae10 =
		        new NoViableAltException(dfa.Description, 10, _s, input);
			dfa.Error(nvae10);
			throw nvae10;

		}
	}
}
