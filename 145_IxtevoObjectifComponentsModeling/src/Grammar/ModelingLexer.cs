using System;
using System.Collections.Generic;
using Antlr.Runtime;

namespace Ixtevo.Objectif.Components.ModelingLanguage.Modeling.Grammar
{
    /// <summary>
    /// Lexer.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "null")]
    [System.CLSCompliant(false)]
    public class ModelingLexer : Lexer
    {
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

        private DFA12 dfa12;

        /// <summary>
        /// Gets the error messages detected while parsing.
        /// </summary>
        /// <value>The various errors detected.</value>
        public IList<String> ErrorMessages
        {
            get
            {
                return _errorMessages;
            }
        }

        /// <summary>
        /// Emits the error message passed in parameter in the ErrorMessages
        /// collection.
        /// </summary>
        /// <param name="msg">The error message.</param>
        public override void EmitErrorMessage(String msg)
        {
            _errorMessages.Add(msg);
        }

        /// <summary>
        /// The various messages describing the errors detected while lexing.
        /// </summary>
        private IList<String> _errorMessages = new List<String>();

        public ModelingLexer() {}

        public ModelingLexer( ICharStream input )
            : this( input, new RecognizerSharedState() )
        {
        }

        public ModelingLexer( ICharStream input, RecognizerSharedState state ) :
            base(input, state)
        {
        }

        public override string GrammarFileName
        {
            get { return "H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\Modeling.g";} 
        }

        // $ANTLR start "T__52"
        [GrammarRule("T__52")]
        private void mT__52()
        {
            try {
                int _type = T__52;
                int _channel = DefaultTokenChannel;
                {
                	Match('('); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "T__52"

        // $ANTLR start "T__53"
        [GrammarRule("T__53")]
        private void mT__53()
        {
            try {
                int _type = T__53;
                int _channel = DefaultTokenChannel;
                {
                	Match(')'); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "T__53"

        // $ANTLR start "T__54"
        [GrammarRule("T__54")]
        private void mT__54()
        {
            try {
                int _type = T__54;
                int _channel = DefaultTokenChannel;
                {
                	Match(','); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "T__54"

        // $ANTLR start "T__55"
        [GrammarRule("T__55")]
        private void mT__55()
        {
            try {
                int _type = T__55;
                int _channel = DefaultTokenChannel;
                {
                	Match('.'); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "T__55"

        // $ANTLR start "T__56"
        [GrammarRule("T__56")]
        private void mT__56()
        {
            try {
                int _type = T__56;
                int _channel = DefaultTokenChannel;
                {
                	Match('<'); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "T__56"

        // $ANTLR start "T__57"
        [GrammarRule("T__57")]
        private void mT__57()
        {
            try {
                int _type = T__57;
                int _channel = DefaultTokenChannel;
                {
                	Match('='); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "T__57"

        // $ANTLR start "T__58"
        [GrammarRule("T__58")]
        private void mT__58()
        {
            try {
                int _type = T__58;
                int _channel = DefaultTokenChannel;
                {
                	Match('>'); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "T__58"

        // $ANTLR start "T__59"
        [GrammarRule("T__59")]
        private void mT__59()
        {
            try {
                int _type = T__59;
                int _channel = DefaultTokenChannel;
                {
                	Match('['); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "T__59"

        // $ANTLR start "T__60"
        [GrammarRule("T__60")]
        private void mT__60()
        {
            try {
                int _type = T__60;
                int _channel = DefaultTokenChannel;
                {
                	Match(']'); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "T__60"

        // $ANTLR start "T__61"
        [GrammarRule("T__61")]
        private void mT__61()
        {
            try {
                int _type = T__61;
                int _channel = DefaultTokenChannel;
                {
                	Match('~'); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "T__61"

        // $ANTLR start TN_CLASS
        [GrammarRule("TN_CLASS")]
        private void mTN_CLASS()
        {
            try {
                {
                	Match("TN_CLASS"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_CLASS
        // $ANTLR start TN_CLASS_DECL
        [GrammarRule("TN_CLASS_DECL")]
        private void mTN_CLASS_DECL()
        {
            try {
                {
                	Match("TN_CLASS_DECL"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_CLASS_DECL
        // $ANTLR start TN_CLASS_MEMBERS
        [GrammarRule("TN_CLASS_MEMBERS")]
        private void mTN_CLASS_MEMBERS()
        {
            try {
                {
                	Match("TN_CLASS_MEMBERS"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_CLASS_MEMBERS
        // $ANTLR start TN_CONSTRUCTOR
        [GrammarRule("TN_CONSTRUCTOR")]
        private void mTN_CONSTRUCTOR()
        {
            try {
                {
                	Match("TN_CONSTRUCTOR"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_CONSTRUCTOR
        // $ANTLR start TN_CONSTRUCTOR_DECL
        [GrammarRule("TN_CONSTRUCTOR_DECL")]
        private void mTN_CONSTRUCTOR_DECL()
        {
            try {
                {
                	Match("TN_CONSTRUCTOR_DECL"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_CONSTRUCTOR_DECL
        // $ANTLR start TN_DESTRUCTOR
        [GrammarRule("TN_DESTRUCTOR")]
        private void mTN_DESTRUCTOR()
        {
            try {
                {
                	Match("TN_DESTRUCTOR"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_DESTRUCTOR
        // $ANTLR start TN_DESTRUCTOR_DECL
        [GrammarRule("TN_DESTRUCTOR_DECL")]
        private void mTN_DESTRUCTOR_DECL()
        {
            try {
                {
                	Match("TN_DESTRUCTOR_DECL"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_DESTRUCTOR_DECL
        // $ANTLR start TN_ENUMERATION
        [GrammarRule("TN_ENUMERATION")]
        private void mTN_ENUMERATION()
        {
            try {
                {
                	Match("TN_ENUMERATION"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_ENUMERATION
        // $ANTLR start TN_ENUMERATION_DECL
        [GrammarRule("TN_ENUMERATION_DECL")]
        private void mTN_ENUMERATION_DECL()
        {
            try {
                {
                	Match("TN_ENUMERATION_DECL"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_ENUMERATION_DECL
        // $ANTLR start TN_ENUMERATION_VALUE
        [GrammarRule("TN_ENUMERATION_VALUE")]
        private void mTN_ENUMERATION_VALUE()
        {
            try {
                {
                	Match("TN_ENUMERATION_VALUE"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_ENUMERATION_VALUE
        // $ANTLR start TN_ENUMERATION_VALUE_DECL
        [GrammarRule("TN_ENUMERATION_VALUE_DECL")]
        private void mTN_ENUMERATION_VALUE_DECL()
        {
            try {
                {
                	Match("TN_ENUMERATION_VALUE_DECL"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_ENUMERATION_VALUE_DECL
        // $ANTLR start TN_FIELD
        [GrammarRule("TN_FIELD")]
        private void mTN_FIELD()
        {
            try {
                {
                	Match("TN_FIELD"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_FIELD
        // $ANTLR start TN_FIELD_DECL
        [GrammarRule("TN_FIELD_DECL")]
        private void mTN_FIELD_DECL()
        {
            try {
                {
                	Match("TN_FIELD_DECL"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_FIELD_DECL
        // $ANTLR start TN_INIT
        [GrammarRule("TN_INIT")]
        private void mTN_INIT()
        {
            try {
                {
                	Match("TN_INIT"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_INIT
        // $ANTLR start TN_METHOD
        [GrammarRule("TN_METHOD")]
        private void mTN_METHOD()
        {
            try {
                {
                	Match("TN_METHOD"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_METHOD
        // $ANTLR start TN_METHOD_DECL
        [GrammarRule("TN_METHOD_DECL")]
        private void mTN_METHOD_DECL()
        {
            try {
                {
                	Match("TN_METHOD_DECL"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_METHOD_DECL
        // $ANTLR start TN_MODIFIERS
        [GrammarRule("TN_MODIFIERS")]
        private void mTN_MODIFIERS()
        {
            try {
                {
                	Match("TN_MODIFIERS"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_MODIFIERS
        // $ANTLR start TN_NAME
        [GrammarRule("TN_NAME")]
        private void mTN_NAME()
        {
            try {
                {
                	Match("TN_NAME"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_NAME
        // $ANTLR start TN_PARAM
        [GrammarRule("TN_PARAM")]
        private void mTN_PARAM()
        {
            try {
                {
                	Match("TN_PARAM"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_PARAM
        // $ANTLR start TN_PARAMS
        [GrammarRule("TN_PARAMS")]
        private void mTN_PARAMS()
        {
            try {
                {
                	Match("TN_PARAMS"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_PARAMS
        // $ANTLR start TN_PROPERTY
        [GrammarRule("TN_PROPERTY")]
        private void mTN_PROPERTY()
        {
            try {
                {
                	Match("TN_PROPERTY"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_PROPERTY
        // $ANTLR start TN_PROPERTY_DECL
        [GrammarRule("TN_PROPERTY_DECL")]
        private void mTN_PROPERTY_DECL()
        {
            try {
                {
                	Match("TN_PROPERTY_DECL"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_PROPERTY_DECL
        // $ANTLR start TN_PROPERTY_GET
        [GrammarRule("TN_PROPERTY_GET")]
        private void mTN_PROPERTY_GET()
        {
            try {
                {
                	Match("TN_PROPERTY_GET"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_PROPERTY_GET
        // $ANTLR start TN_PROPERTY_SET
        [GrammarRule("TN_PROPERTY_SET")]
        private void mTN_PROPERTY_SET()
        {
            try {
                {
                	Match("TN_PROPERTY_SET"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_PROPERTY_SET
        // $ANTLR start TN_RANK_SPECIFIERS
        [GrammarRule("TN_RANK_SPECIFIERS")]
        private void mTN_RANK_SPECIFIERS()
        {
            try {
                {
                	Match("TN_RANK_SPECIFIERS"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_RANK_SPECIFIERS
        // $ANTLR start TN_RETURN_TYPE
        [GrammarRule("TN_RETURN_TYPE")]
        private void mTN_RETURN_TYPE()
        {
            try {
                {
                	Match("TN_RETURN_TYPE"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_RETURN_TYPE
        // $ANTLR start TN_STRING
        [GrammarRule("TN_STRING")]
        private void mTN_STRING()
        {
            try {
                {
                	Match("TN_STRING"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_STRING
        // $ANTLR start TN_TYPE
        [GrammarRule("TN_TYPE")]
        private void mTN_TYPE()
        {
            try {
                {
                	Match("TN_TYPE"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_TYPE
        // $ANTLR start TN_TYPE_ARGUMENTS
        [GrammarRule("TN_TYPE_ARGUMENTS")]
        private void mTN_TYPE_ARGUMENTS()
        {
            try {
                {
                	Match("TN_TYPE_ARGUMENTS"); 

                }
            }
            finally 
            {
            }
        }
        // $ANTLR end TN_TYPE_ARGUMENTS

        // $ANTLR start "KEYWORD_ENUM"
        [GrammarRule("KEYWORD_ENUM")]
        private void mKEYWORD_ENUM()
        {
            try {
                int _type = KEYWORD_ENUM;
                int _channel = DefaultTokenChannel;
                {
                	Match("enum"); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "KEYWORD_ENUM"

        // $ANTLR start "KEYWORD_PRIVATE"
        [GrammarRule("KEYWORD_PRIVATE")]
        private void mKEYWORD_PRIVATE()
        {
            try {
                int _type = KEYWORD_PRIVATE;
                int _channel = DefaultTokenChannel;
                {
                	Match("private"); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "KEYWORD_PRIVATE"

        // $ANTLR start "KEYWORD_PUBLIC"
        [GrammarRule("KEYWORD_PUBLIC")]
        private void mKEYWORD_PUBLIC()
        {
            try {
                int _type = KEYWORD_PUBLIC;
                int _channel = DefaultTokenChannel;
                {
                	Match("public"); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "KEYWORD_PUBLIC"

        // $ANTLR start "KEYWORD_INTERNAL"
        [GrammarRule("KEYWORD_INTERNAL")]
        private void mKEYWORD_INTERNAL()
        {
            try {
                int _type = KEYWORD_INTERNAL;
                int _channel = DefaultTokenChannel;
                {
                	Match("internal"); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "KEYWORD_INTERNAL"

        // $ANTLR start "KEYWORD_PROTECTED"
        [GrammarRule("KEYWORD_PROTECTED")]
        private void mKEYWORD_PROTECTED()
        {
            try {
                int _type = KEYWORD_PROTECTED;
                int _channel = DefaultTokenChannel;
                {
                	Match("protected"); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "KEYWORD_PROTECTED"

        // $ANTLR start "KEYWORD_STATIC"
        [GrammarRule("KEYWORD_STATIC")]
        private void mKEYWORD_STATIC()
        {
            try {
                int _type = KEYWORD_STATIC;
                int _channel = DefaultTokenChannel;
                {
                	Match("static"); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "KEYWORD_STATIC"

        // $ANTLR start "KEYWORD_TRUE"
        [GrammarRule("KEYWORD_TRUE")]
        private void mKEYWORD_TRUE()
        {
            try {
                int _type = KEYWORD_TRUE;
                int _channel = DefaultTokenChannel;
                {
                	Match("true"); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "KEYWORD_TRUE"

        // $ANTLR start "KEYWORD_FALSE"
        [GrammarRule("KEYWORD_FALSE")]
        private void mKEYWORD_FALSE()
        {
            try {
                int _type = KEYWORD_FALSE;
                int _channel = DefaultTokenChannel;
                {
                	Match("false"); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "KEYWORD_FALSE"

        // $ANTLR start "IDENTIFIER"
        [GrammarRule("IDENTIFIER")]
        private void mIDENTIFIER()
        {
            try {
                int _type = IDENTIFIER;
                int _channel = DefaultTokenChannel;
                {
                	if ( (input.LA(1) >= 'A' && input.LA(1) <= 'Z') || input.LA(1) == '_' || (input.LA(1) >= 'a' && input.LA(1) <= 'z') ) 
                	{
                	    input.Consume();
                	}
                	else 
                	{
                	    MismatchedSetException mse = new MismatchedSetException(null,input);
                	    Recover(mse);
                	    throw mse;}

                	try 
                	{
                	    bool loop1 = true;
                	    while (loop1)
                	    {
                	        int alt1 = 2;
                	        try 
                	        {
                	            int LA1_0 = input.LA(1);

                	            if ( ((LA1_0 >= '0' && LA1_0 <= '9') || (LA1_0 >= 'A' && LA1_0 <= 'Z') || LA1_0 == '_' || (LA1_0 >= 'a' && LA1_0 <= 'z')) )
                	            {
                	                alt1 = 1;
                	            }

                	        }
                	        finally 
                	        {
                	        }

                	        switch (alt1) 
                	        {
                	            case 1 :
                	                {
                	                	input.Consume();

                	                }
                	                break;

                	            default:
                	                loop1 = false;
                	                break;
                	        }
                	    }

                	}
                	finally 
                	{
                	}

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "IDENTIFIER"

        // $ANTLR start "ENUM_VALUE_IDENTIFIER"
        [GrammarRule("ENUM_VALUE_IDENTIFIER")]
        private void mENUM_VALUE_IDENTIFIER()
        {
            try {
                int _type = ENUM_VALUE_IDENTIFIER;
                int _channel = DefaultTokenChannel;
                {
                	int cnt2 = 0;
                	try 
                	{
                	    bool loop2 = true;
                	    while (loop2)
                	    {
                	        int alt2 = 2;
                	        try 
                	        {
                	            int LA2_0 = input.LA(1);

                	            if ( ((LA2_0 >= '0' && LA2_0 <= '9')) )
                	            {
                	                alt2 = 1;
                	            }

                	        }
                	        finally 
                	        {
                	        }

                	        switch (alt2) 
                	        {
                	            case 1 :
                	                {
                	                	input.Consume();

                	                }
                	                break;

                	            default:
                	                if ( cnt2 >= 1 ) { loop2 = false; break; }

                	                EarlyExitException eee =
                	                    new EarlyExitException(2, input);
                	                throw eee;
                	        }
                	        cnt2++;
                	    }
                	}
                	finally 
                	{
                	}

                	if ( (input.LA(1) >= 'A' && input.LA(1) <= 'Z') || input.LA(1) == '_' || (input.LA(1) >= 'a' && input.LA(1) <= 'z') ) 
                	{
                	    input.Consume();
                	}
                	else 
                	{
                	    MismatchedSetException mse = new MismatchedSetException(null,input);
                	    Recover(mse);
                	    throw mse;}

                	try 
                	{
                	    bool loop3 = true;
                	    while (loop3)
                	    {
                	        int alt3 = 2;
                	        try 
                	        {
                	            int LA3_0 = input.LA(1);

                	            if ( ((LA3_0 >= '0' && LA3_0 <= '9') || (LA3_0 >= 'A' && LA3_0 <= 'Z') || LA3_0 == '_' || (LA3_0 >= 'a' && LA3_0 <= 'z')) )
                	            {
                	                alt3 = 1;
                	            }

                	        }
                	        finally 
                	        {
                	        }

                	        switch (alt3) 
                	        {
                	            case 1 :
                	                {
                	                	input.Consume();

                	                }
                	                break;

                	            default:
                	                loop3 = false;
                	                break;
                	        }
                	    }

                	}
                	finally 
                	{
                	}

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "ENUM_VALUE_IDENTIFIER"

        // $ANTLR start "INT"
        [GrammarRule("INT")]
        private void mINT()
        {
            try {
                int _type = INT;
                int _channel = DefaultTokenChannel;
                {
                	int cnt4 = 0;
                	try 
                	{
                	    bool loop4 = true;
                	    while (loop4)
                	    {
                	        int alt4 = 2;
                	        try 
                	        {
                	            int LA4_0 = input.LA(1);

                	            if ( ((LA4_0 >= '0' && LA4_0 <= '9')) )
                	            {
                	                alt4 = 1;
                	            }

                	        }
                	        finally 
                	        {
                	        }

                	        switch (alt4) 
                	        {
                	            case 1 :
                	                {
                	                	input.Consume();

                	                }
                	                break;

                	            default:
                	                if ( cnt4 >= 1 ) { loop4 = false; break; }

                	                EarlyExitException eee =
                	                    new EarlyExitException(4, input);
                	                throw eee;
                	        }
                	        cnt4++;
                	    }
                	}
                	finally 
                	{
                	}

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "INT"

        // $ANTLR start "FLOAT"
        [GrammarRule("FLOAT")]
        private void mFLOAT()
        {
            try {
                int _type = FLOAT;
                int _channel = DefaultTokenChannel;
                {
                	int cnt5 = 0;
                	try 
                	{
                	    bool loop5 = true;
                	    while (loop5)
                	    {
                	        int alt5 = 2;
                	        try 
                	        {
                	            int LA5_0 = input.LA(1);

                	            if ( ((LA5_0 >= '0' && LA5_0 <= '9')) )
                	            {
                	                alt5 = 1;
                	            }

                	        }
                	        finally 
                	        {
                	        }

                	        switch (alt5) 
                	        {
                	            case 1 :
                	                {
                	                	input.Consume();

                	                }
                	                break;

                	            default:
                	                if ( cnt5 >= 1 ) { loop5 = false; break; }

                	                EarlyExitException eee =
                	                    new EarlyExitException(5, input);
                	                throw eee;
                	        }
                	        cnt5++;
                	    }
                	}
                	finally 
                	{
                	}

                	Match('.'); 
                	try 
                	{
                	    bool loop6 = true;
                	    while (loop6)
                	    {
                	        int alt6 = 2;
                	        try 
                	        {
                	            int LA6_0 = input.LA(1);

                	            if ( ((LA6_0 >= '0' && LA6_0 <= '9')) )
                	            {
                	                alt6 = 1;
                	            }

                	        }
                	        finally 
                	        {
                	        }

                	        switch (alt6) 
                	        {
                	            case 1 :
                	                {
                	                	input.Consume();

                	                }
                	                break;

                	            default:
                	                loop6 = false;
                	                break;
                	        }
                	    }

                	}
                	finally 
                	{
                	}

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "FLOAT"

        // $ANTLR start "CHAR"
        [GrammarRule("CHAR")]
        private void mCHAR()
        {
            try {
                int _type = CHAR;
                int _channel = DefaultTokenChannel;
                {
                	Match('\''); 
                	int alt7 = 2;
                	try 
                	{
                	    int LA7_0 = input.LA(1);

                	    if ( (LA7_0 == '\\') )
                	    {
                	        alt7 = 1;
                	    }
                	    else if ( ((LA7_0 >= '\u0000' && LA7_0 <= '&') || (LA7_0 >= '(' && LA7_0 <= '[') || (LA7_0 >= ']' && LA7_0 <= '\uFFFF')) )
                	    {
                	        alt7 = 2;
                	    }
                	    else 
                	    {
                	        NoViableAltException nvae_d7s0 =
                	            new NoViableAltException("", 7, 0, input, 1);

                	        throw nvae_d7s0;
                	    }
                	}
                	finally 
                	{
                	}
                	switch (alt7) 
                	{
                	    case 1 :
                	        {
                	        	mESC_SEQ(); 

                	        }
                	        break;
                	    case 2 :
                	        {
                	        	input.Consume();

                	        }
                	        break;

                	}

                	Match('\''); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "CHAR"

        // $ANTLR start "STRING"
        [GrammarRule("STRING")]
        private void mSTRING()
        {
            try {
                int _type = STRING;
                int _channel = DefaultTokenChannel;
                {
                	Match('\"'); 
                	try 
                	{
                	    bool loop8 = true;
                	    while (loop8)
                	    {
                	        int alt8 = 3;
                	        try 
                	        {
                	            int LA8_0 = input.LA(1);

                	            if ( (LA8_0 == '\\') )
                	            {
                	                alt8 = 1;
                	            }
                	            else if ( ((LA8_0 >= '\u0000' && LA8_0 <= '!') || (LA8_0 >= '#' && LA8_0 <= '[') || (LA8_0 >= ']' && LA8_0 <= '\uFFFF')) )
                	            {
                	                alt8 = 2;
                	            }

                	        }
                	        finally 
                	        {
                	        }

                	        switch (alt8) 
                	        {
                	            case 1 :
                	                {
                	                	mESC_SEQ(); 

                	                }
                	                break;
                	            case 2 :
                	                {
                	                	input.Consume();

                	                }
                	                break;

                	            default:
                	                loop8 = false;
                	                break;
                	        }
                	    }

                	}
                	finally 
                	{
                	}

                	Match('\"'); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "STRING"

        // $ANTLR start "ESC_SEQ"
        [GrammarRule("ESC_SEQ")]
        private void mESC_SEQ()
        {
            try {
            	int alt9 = 2;
            	try 
            	{
            	    int LA9_0 = input.LA(1);

            	    if ( (LA9_0 == '\\') )
            	    {
            	        int LA9_1 = input.LA(2);

            	        if ( (LA9_1 == '\"' || LA9_1 == '\'' || LA9_1 == '\\' || LA9_1 == 'b' || LA9_1 == 'f' || LA9_1 == 'n' || LA9_1 == 'r' || LA9_1 == 't') )
            	        {
            	            alt9 = 1;
            	        }
            	        else if ( ((LA9_1 >= '0' && LA9_1 <= '7')) )
            	        {
            	            alt9 = 2;
            	        }
            	        else 
            	        {
            	            NoViableAltException nvae_d9s1 =
            	                new NoViableAltException("", 9, 1, input, 2);

            	            throw nvae_d9s1;
            	        }
            	    }
            	    else 
            	    {
            	        NoViableAltException nvae_d9s0 =
            	            new NoViableAltException("", 9, 0, input, 1);

            	        throw nvae_d9s0;
            	    }
            	}
            	finally 
            	{
            	}
            	switch (alt9) 
            	{
            	    case 1 :
            	        {
            	        	Match('\\'); 
            	        	input.Consume();

            	        }
            	        break;
            	    case 2 :
            	        {
            	        	mOCTAL_ESC(); 

            	        }
            	        break;

            	}
            }
            finally 
            {
            }
        }
        // $ANTLR end "ESC_SEQ"

        // $ANTLR start "OCTAL_ESC"
        [GrammarRule("OCTAL_ESC")]
        private void mOCTAL_ESC()
        {
            try {
            	int alt10 = 3;
            	try 
            	{
            	    int LA10_0 = input.LA(1);

            	    if ( (LA10_0 == '\\') )
            	    {
            	        int LA10_1 = input.LA(2);

            	        if ( ((LA10_1 >= '0' && LA10_1 <= '3')) )
            	        {
            	            int LA10_4 = input.LA(3);

            	            if ( ((LA10_4 >= '0' && LA10_4 <= '7')) )
            	            {
            	                int LA10_6 = input.LA(4);

            	                if ( ((LA10_6 >= '0' && LA10_6 <= '7')) )
            	                {
            	                    alt10 = 1;
            	                }
            	                else 
            	                {
            	                    alt10 = 2;
            	                }
            	            }
            	            else 
            	            {
            	                alt10 = 3;
            	            }
            	        }
            	        else if ( ((LA10_1 >= '4' && LA10_1 <= '7')) )
            	        {
            	            int LA10_5 = input.LA(3);

            	            if ( ((LA10_5 >= '0' && LA10_5 <= '7')) )
            	            {
            	                alt10 = 2;
            	            }
            	            else 
            	            {
            	                alt10 = 3;
            	            }
            	        }
            	        else 
            	        {
            	            NoViableAltException nvae_d10s1 =
            	                new NoViableAltException("", 10, 1, input, 2);

            	            throw nvae_d10s1;
            	        }
            	    }
            	    else 
            	    {
            	        NoViableAltException nvae_d10s0 =
            	            new NoViableAltException("", 10, 0, input, 1);

            	        throw nvae_d10s0;
            	    }
            	}
            	finally 
            	{
            	}
            	switch (alt10) 
            	{
            	    case 1 :
            	        {
            	        	Match('\\'); 
            	        	input.Consume();
            	        	input.Consume();
            	        	input.Consume();

            	        }
            	        break;
            	    case 2 :
            	        {
            	        	Match('\\'); 
            	        	input.Consume();
            	        	input.Consume();

            	        }
            	        break;
            	    case 3 :
            	        {
            	        	Match('\\'); 
            	        	input.Consume();

            	        }
            	        break;

            	}
            }
            finally 
            {
            }
        }
        // $ANTLR end "OCTAL_ESC"

        // $ANTLR start "EOL"
        [GrammarRule("EOL")]
        private void mEOL()
        {
            try {
                int _type = EOL;
                int _channel = DefaultTokenChannel;
                {
                	int alt11 = 2;
                	try 
                	{
                	    int LA11_0 = input.LA(1);

                	    if ( (LA11_0 == '\r') )
                	    {
                	        alt11 = 1;
                	    }
                	}
                	finally 
                	{
                	}
                	switch (alt11) 
                	{
                	    case 1 :
                	        {
                	        	Match('\r'); 

                	        }
                	        break;

                	}

                	Match('\n'); 
                	_channel = Hidden;

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "EOL"

        // $ANTLR start "LINE_WS"
        [GrammarRule("LINE_WS")]
        private void mLINE_WS()
        {
            try {
                int _type = LINE_WS;
                int _channel = DefaultTokenChannel;
                {
                	if ( input.LA(1) == '\t' || input.LA(1) == ' ' ) 
                	{
                	    input.Consume();
                	}
                	else 
                	{
                	    MismatchedSetException mse = new MismatchedSetException(null,input);
                	    Recover(mse);
                	    throw mse;}

                	_channel = Hidden;

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "LINE_WS"

        // $ANTLR start "UNDEFINED_TOKEN"
        [GrammarRule("UNDEFINED_TOKEN")]
        private void mUNDEFINED_TOKEN()
        {
            try {
                int _type = UNDEFINED_TOKEN;
                int _channel = DefaultTokenChannel;
                {
                	MatchAny(); 

                }

                state.type = _type;
                state.channel = _channel;
            }
            finally 
            {
            }
        }
        // $ANTLR end "UNDEFINED_TOKEN"

        public override void mTokens() // throws RecognitionException 
        {
            int alt12 = 27;
            try 
            {
                alt12 = dfa12.Predict(input);
            }
            catch (NoViableAltException)
            {
                throw;
            }
            finally
            {
            }
            switch ( alt12 ) 
            {
                case 1 :
                    {
                    	mT__52(); 

                    }
                    break;
                case 2 :
                    {
                    	mT__53(); 

                    }
                    break;
                case 3 :
                    {
                    	mT__54(); 

                    }
                    break;
                case 4 :
                    {
                    	mT__55(); 

                    }
                    break;
                case 5 :
                    {
                    	mT__56(); 

                    }
                    break;
                case 6 :
                    {
                    	mT__57(); 

                    }
                    break;
                case 7 :
                    {
                    	mT__58(); 

                    }
                    break;
                case 8 :
                    {
                    	mT__59(); 

                    }
                    break;
                case 9 :
                    {
                    	mT__60(); 

                    }
                    break;
                case 10 :
                    {
                    	mT__61(); 

                    }
                    break;
                case 11 :
                    {
                    	mKEYWORD_ENUM(); 

                    }
                    break;
                case 12 :
                    {
                    	mKEYWORD_PRIVATE(); 

                    }
                    break;
                case 13 :
                    {
                    	mKEYWORD_PUBLIC(); 

                    }
                    break;
                case 14 :
                    {
                    	mKEYWORD_INTERNAL(); 

                    }
                    break;
                case 15 :
                    {
                    	mKEYWORD_PROTECTED(); 

                    }
                    break;
                case 16 :
                    {
                    	mKEYWORD_STATIC(); 

                    }
                    break;
                case 17 :
                    {
                    	mKEYWORD_TRUE(); 

                    }
                    break;
                case 18 :
                    {
                    	mKEYWORD_FALSE(); 

                    }
                    break;
                case 19 :
                    {
                    	mIDENTIFIER(); 

                    }
                    break;
                case 20 :
                    {
                    	mENUM_VALUE_IDENTIFIER(); 

                    }
                    break;
                case 21 :
                    {
                    	mINT(); 

                    }
                    break;
                case 22 :
                    {
                    	mFLOAT(); 

                    }
                    break;
                case 23 :
                    {
                    	mCHAR(); 

                    }
                    break;
                case 24 :
                    {
                    	mSTRING(); 

                    }
                    break;
                case 25 :
                    {
                    	mEOL(); 

                    }
                    break;
                case 26 :
                    {
                    	mLINE_WS(); 

                    }
                    break;
                case 27 :
                    {
                    	mUNDEFINED_TOKEN(); 

                    }
                    break;

            }

        }

        #region DFA
        protected override void InitDFAs()
        {
            base.InitDFAs();
            dfa12 = new DFA12(this, new SpecialStateTransitionHandler(SpecialStateTransition12));
        }

        private int SpecialStateTransition12(DFA dfa, int s, IIntStream _input) //throws NoViableAltException
        {
        	IIntStream input = _input;
        	int _s = s;
        	s = -1;
        	int LA12_0 = input.LA(1);
            switch ( _s )
            {
                    case 0 : 
                        if ( ((LA12_0 >= '\u0000' && LA12_0 <= '\uFFFF')) ) { s = 48; }

                        else s = 24;

                        break;

                    case 1 : 
                        if ( (LA12_0 == '(') ) { s = 1; }

                        else if ( (LA12_0 == ')') ) { s = 2; }

                        else if ( (LA12_0 == ',') ) { s = 3; }

                        else if ( (LA12_0 == '.') ) { s = 4; }

                        else if ( (LA12_0 == '<') ) { s = 5; }

                        else if ( (LA12_0 == '=') ) { s = 6; }

                        else if ( (LA12_0 == '>') ) { s = 7; }

                        else if ( (LA12_0 == '[') ) { s = 8; }

                        else if ( (LA12_0 == ']') ) { s = 9; }

                        else if ( (LA12_0 == '~') ) { s = 10; }

                        else if ( (LA12_0 == 'e') ) { s = 11; }

                        else if ( (LA12_0 == 'p') ) { s = 12; }

                        else if ( (LA12_0 == 'i') ) { s = 13; }

                        else if ( (LA12_0 == 's') ) { s = 14; }

                        else if ( (LA12_0 == 't') ) { s = 15; }

                        else if ( (LA12_0 == 'f') ) { s = 16; }

                        else if ( ((LA12_0 >= 'A' && LA12_0 <= 'Z') || LA12_0 == '_' || (LA12_0 >= 'a' && LA12_0 <= 'd') || (LA12_0 >= 'g' && LA12_0 <= 'h') || (LA12_0 >= 'j' && LA12_0 <= 'o') || (LA12_0 >= 'q' && LA12_0 <= 'r') || (LA12_0 >= 'u' && LA12_0 <= 'z')) ) { s = 17; }

                        else if ( ((LA12_0 >= '0' && LA12_0 <= '9')) ) { s = 18; }

                        else if ( (LA12_0 == '\'') ) { s = 19; }

                        else if ( (LA12_0 == '\"') ) { s = 20; }

                        else if ( (LA12_0 == '\r') ) { s = 21; }

                        else if ( (LA12_0 == '\n') ) { s = 22; }

                        else if ( (LA12_0 == '\t' || LA12_0 == ' ') ) { s = 23; }

                        else if ( ((LA12_0 >= '\u0000' && LA12_0 <= '\b') || (LA12_0 >= '\u000B' && LA12_0 <= '\f') || (LA12_0 >= '\u000E' && LA12_0 <= '\u001F') || LA12_0 == '!' || (LA12_0 >= '#' && LA12_0 <= '&') || (LA12_0 >= '*' && LA12_0 <= '+') || LA12_0 == '-' || LA12_0 == '/' || (LA12_0 >= ':' && LA12_0 <= ';') || (LA12_0 >= '?' && LA12_0 <= '@') || LA12_0 == '\\' || LA12_0 == '^' || LA12_0 == '`' || (LA12_0 >= '{' && LA12_0 <= '}') || (LA12_0 >= '\u007F' && LA12_0 <= '\uFFFF')) ) { s = 24; }

                        break;

                    case 2 : 
                        if ( ((LA12_0 >= '\u0000' && LA12_0 <= '&') || (LA12_0 >= '(' && LA12_0 <= '\uFFFF')) ) { s = 47; }

                        else s = 24;

                        break;
            }
            if (s >= 0) return s;
            NoViableAltException nvae12 =
                new NoViableAltException(dfa.Description, 12, _s, input);
            dfa.Error(nvae12);
            throw nvae12;
        }

        private class DFA12 : DFA
        {
            const string DFA12_eotS =
                "\x005c\xffff";
            const string DFA12_eofS =
                "\x005c\xffff";
            const string DFA12_minS =
                "\x07\x00\x0c\xffff\x01\x00\x03\xffff\x01\x00\x06\xffff\x01\x00\x03\xffff"+
                "\x01\x00\x09\xffff\x01\x00\x05\xffff\x01\x00\x02\xffff\x01\x00\x07\xffff";
            const string DFA12_maxS =
                "\x07\xffff\x0c\xffff\x01\xffff\x03\xffff\x01\xffff\x06\xffff\x01\xffff\x03\xffff"+
                "\x01\xffff\x09\xffff\x01\xffff\x05\xffff\x01\xffff\x02\xffff\x01\xffff\x07\xffff";
            const string DFA12_acceptS =
                "";
            const string DFA12_specialS =
                "";
            readonly static string[] DFA12_transitionS = {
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
                    "\u0001#",
                    "",
                    "\u0001'",
                    "\u0001(",
                    "\u0001)",
                    "\u0001*",
                    "",
                    "",
                    "",
                    "\00",
                    "\u00011",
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
                    "\u00013",
                    "",
                    "",
                    "\u00016",
                    "\u00017",
                    "\u00018",
                    "\u00019",
                    "\u0001:",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "\u0001;",
                    "\u0001<",
                    "\u0001=",
                    "\u0001>",
                    "\u0001?",
                    "\u0001@",
                    "\u0001A",
                    "\u0001B",
                    "",
                    "\u0001D",
                    "\u0001E",
                    "\u0001F",
                    "\u0001G",
                    "\u0001H",
                    "",
                    "\u0001J",
                    "",
                    "\u0001K",
                    "\u0001L",
                    "\u0001M",
                    "\u0001N",
                    "\u0001O",
                    "",
                    "",
                    "\u0001Q",
                    "\u0001R",
                    "",
                    "\u0001T",
                    "",
                    "",
                    "",
                    "\u0001W",
                    "",
                    "\u0001X",
                    "",
                    "",
                    "\u0001Y",
                    "",
                    "",
                    "",
                    ""
                };

            static readonly short[] DFA12_eot = DFA.UnpackEncodedString(DFA12_eotS);
            static readonly short[] DFA12_eof = DFA.UnpackEncodedString(DFA12_eofS);
            static readonly char[] DFA12_min = DFA.UnpackEncodedStringToUnsignedChars(DFA12_minS);
            static readonly char[] DFA12_max = DFA.UnpackEncodedStringToUnsignedChars(DFA12_maxS);
            static readonly short[] DFA12_accept = DFA.UnpackEncodedString(DFA12_acceptS);
            static readonly short[] DFA12_special = DFA.UnpackEncodedString(DFA12_specialS);
            static readonly short[][] DFA12_transition;

            static DFA12()
            {
                int numStates = DFA12_transitionS.Length;
                DFA12_transition = new short[numStates][];
                for (int i = 0; i < numStates; i++)
                {
                    DFA12_transition[i] = DFA.UnpackEncodedString(DFA12_transitionS[i]);
                }
            }

            public DFA12(BaseRecognizer recognizer, SpecialStateTransitionHandler specialStateTransition)
                : base(specialStateTransition)
            {
                this.recognizer = recognizer;
                this.decisionNumber = 12;
                this.eot = DFA12_eot;
                this.eof = DFA12_eof;
                this.min = DFA12_min;
                this.max = DFA12_max;
                this.accept = DFA12_accept;
                this.special = DFA12_special;
                this.transition = DFA12_transition;
            }

            public override string Description { get { return "1:1: Tokens : ( T__52 | T__53 | T__54 | T__55 | T__56 | T__57 | T__58 | T__59 | T__60 | T__61 | KEYWORD_ENUM | KEYWORD_PRIVATE | KEYWORD_PUBLIC | KEYWORD_INTERNAL | KEYWORD_PROTECTED | KEYWORD_STATIC | KEYWORD_TRUE | KEYWORD_FALSE | IDENTIFIER | ENUM_VALUE_IDENTIFIER | INT | FLOAT | CHAR | STRING | EOL | LINE_WS | UNDEFINED_TOKEN );"; } }

            public override void Error(NoViableAltException nvae)
            {
            }
        }

        #endregion DFA

    }
}
