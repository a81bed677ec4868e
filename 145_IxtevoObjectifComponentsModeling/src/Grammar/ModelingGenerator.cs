using System.Collections.Generic;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using Antlr3.ST;
using Antlr3.ST.Language;
namespace  Ixtevo.Objectif.Components.ModelingLanguage.Modeling.Grammar 
{
/** Tree parser that generates output which can be formatted by the
 *  ModelingLanguage framework.
 */
[System.CLSCompliant(false)]
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "null")]
public class ModelingGenerator : TreeParser 
{
    public const int EOF = -1;
    public const int T__52 = 52;
    public const int T__53 = 53;
    public const int T__54 = 54;
    public const int T__55 = 55;
    public const int T__56 = 56;
    public const int T__57 = 57;
    public const int T__58 = 58;
    public const int T__59 = 59;
    public const int T__60 = 60;
    public const int T__61 = 61;
    public const int CHAR = 4;
    public const int ENUM_VALUE_IDENTIFIER = 5;
    public const int EOL = 6;
    public const int ESC_SEQ = 7;
    public const int FLOAT = 8;
    public const int IDENTIFIER = 9;
    public const int INT = 10;
    public const int KEYWORD_ENUM = 11;
    public const int KEYWORD_FALSE = 12;
    public const int KEYWORD_INTERNAL = 13;
    public const int KEYWORD_PRIVATE = 14;
    public const int KEYWORD_PROTECTED = 15;
    public const int KEYWORD_PUBLIC = 16;
    public const int KEYWORD_STATIC = 17;
    public const int KEYWORD_TRUE = 18;
    public const int LINE_WS = 19;
    public const int OCTAL_ESC = 20;
    public const int STRING = 21;
    public const int TN_CLASS = 22;
    public const int TN_CLASS_DECL = 23;
    public const int TN_CLASS_MEMBERS = 24;
    public const int TN_CONSTRUCTOR = 25;
    public const int TN_CONSTRUCTOR_DECL = 26;
    public const int TN_DESTRUCTOR = 27;
    public const int TN_DESTRUCTOR_DECL = 28;
    public const int TN_ENUMERATION = 29;
    public const int TN_ENUMERATION_DECL = 30;
    public const int TN_ENUMERATION_VALUE = 31;
    public const int TN_ENUMERATION_VALUE_DECL = 32;
    public const int TN_FIELD = 33;
    public const int TN_FIELD_DECL = 34;
    public const int TN_INIT = 35;
    public const int TN_METHOD = 36;
    public const int TN_METHOD_DECL = 37;
    public const int TN_MODIFIERS = 38;
    public const int TN_NAME = 39;
    public const int TN_PARAM = 40;
    public const int TN_PARAMS = 41;
    public const int TN_PROPERTY = 42;
    public const int TN_PROPERTY_DECL = 43;
    public const int TN_PROPERTY_GET = 44;
    public const int TN_PROPERTY_SET = 45;
    public const int TN_RANK_SPECIFIERS = 46;
    public const int TN_RETURN_TYPE = 47;
    public const int TN_STRING = 48;
    public const int TN_TYPE = 49;
    public const int TN_TYPE_ARGUMENTS = 50;
    public const int UNDEFINED_TOKEN = 51;

        public ModelingGenerator(ITreeNodeStream input)
    		: this(input, new RecognizerSharedState()) 
		{
        }
            private StringTemplateGroup _templateGroup = new StringTemplateGroup("ModelingGeneratorTemplates", typeof(AngleBracketTemplateLexer));
    private IList<string>       _errorMessages = new List<string>();

    public ModelingGenerator(ITreeNodeStream input, RecognizerSharedState state)
        : base(input, state) {
        

    }
    public StringTemplateGroup TemplateGroup
    {
        get { return _templateGroup; }
        set { _templateGroup = value; }
    }

    public override string[] TokenNames { get { return tokenNames; } }
    public override string GrammarFileName { get { return "H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g"; } }
    public IList<string> ErrorMessages { get { return _errorMessages; } }
    public override void EmitErrorMessage(string msg)
    {
        _errorMessages.Add(msg);
    }

    
    #region Rules
    // $ANTLR start "lg_constructor_declaration"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:95:1: lg_constructor_declaration returns [StringTemplate template] : ^( TN_CONSTRUCTOR_DECL ^( TN_NAME t1= TN_STRING ) ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ( ^( TN_PARAMS ( lg_parameter )* ) )? ) ;
    [GrammarRule("lg_constructor_declaration")]
    private TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_constructor_declaration()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
        CommonTree t1 = null;
        List<StringTemplate> constructor_modifiers = null;
        List<StringTemplate> formal_parameters = null;
    
        				TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_modifier2 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        				TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_parameter3 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        
            try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:96:2: ( ^( TN_CONSTRUCTOR_DECL ^( TN_NAME t1= TN_STRING ) ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ( ^( TN_PARAMS ( lg_parameter )* ) )? ) )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:96:4: ^( TN_CONSTRUCTOR_DECL ^( TN_NAME t1= TN_STRING ) ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ( ^( TN_PARAMS ( lg_parameter )* ) )? )
            {
            	Match(input,TN_CONSTRUCTOR_DECL,Follow._TN_CONSTRUCTOR_DECL_in_lg_constructor_declaration57); 
            	
            	Match(input, TokenTypes.Down, null); 
            	Match(input,TN_NAME,Follow._TN_NAME_in_lg_constructor_declaration60); 
            	
            	Match(input, TokenTypes.Down, null); 
            	t1=(CommonTree)Match(input,TN_STRING,Follow._TN_STRING_in_lg_constructor_declaration64); 
            	
            	Match(input, TokenTypes.Up, null); 
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:99:1: ( ^( TN_MODIFIERS ( lg_modifier )* ) )?
            	int alt3 = 2;
            	try 
            	{
            	    
            	    int LA3_0 = input.LA(1);
            	    
            	    if ( (LA3_0 == TN_MODIFIERS) )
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
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:99:3: ^( TN_MODIFIERS ( lg_modifier )* )
            	        {
            	        	Match(input,TN_MODIFIERS,Follow._TN_MODIFIERS_in_lg_constructor_declaration69); 
            	        	
            	        	if ( input.LA(1) == TokenTypes.Down )
            	        	{
            	        	    Match(input, TokenTypes.Down, null); 
            	        	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:99:18: ( lg_modifier )*
            	        	    try 
            	        	    {
            	        	    	while ( true )
            	        	    	{
            	        	    	    int alt1 = 2;
            	        	    	    try 
            	        	    	    {
            	        	    	        
            	        	    	        int LA1_0 = input.LA(1);
            	        	    	        
            	        	    	        if ( (LA1_0 == TN_STRING || (LA1_0 >= KEYWORD_INTERNAL && LA1_0 <= KEYWORD_STATIC)) )
            	        	    	        {
            	        	    	            alt1 = 1;
            	        	    	        }
            	        	    	    }
            	        	    	    finally 
            	        	    	    {
            	        	    	    }
            	        	    	    
            	        	    	    if (alt1 != 1)
            	        	    	        break;
            	        	    	    
            	        	    	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:99:18: lg_modifier
            	        	    	    {
            	        	    	    	PushFollow(Follow._lg_modifier_in_lg_constructor_declaration74);
            	        	    	    	lg_modifier2 = lg_modifier();
            	        	    	    	
            	        	    	    	PopFollow();
            	        	    	    	
            	        	    	    	if (constructor_modifiers == null) 
            	        	    	    		constructor_modifiers = new List<StringTemplate>();
            	        	    	    		
            	        	    	    	constructor_modifiers.Add(lg_modifier2.Template);
            	        	    	    
            	        	    	    }
            	        	    	}
            	        	    
            	        	    }
            	        	    finally 
            	        	    {
            	        	    }
            	        	    
            	        	    Match(input, TokenTypes.Up, null); 
            	        	}
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:100:5: ( ^( TN_PARAMS ( lg_parameter )* ) )?
            	int alt5 = 2;
            	try 
            	{
            	    
            	    int LA5_0 = input.LA(1);
            	    
            	    if ( (LA5_0 == TN_PARAMS) )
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
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:100:6: ^( TN_PARAMS ( lg_parameter )* )
            	        {
            	        	Match(input,TN_PARAMS,Follow._TN_PARAMS_in_lg_constructor_declaration83); 
            	        	
            	        	if ( input.LA(1) == TokenTypes.Down )
            	        	{
            	        	    Match(input, TokenTypes.Down, null); 
            	        	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:100:18: ( lg_parameter )*
            	        	    try 
            	        	    {
            	        	    	while ( true )
            	        	    	{
            	        	    	    int alt4 = 2;
            	        	    	    try 
            	        	    	    {
            	        	    	        
            	        	    	        int LA4_0 = input.LA(1);
            	        	    	        
            	        	    	        if ( (LA4_0 == TN_PARAM) )
            	        	    	        {
            	        	    	            alt4 = 1;
            	        	    	        }
            	        	    	    }
            	        	    	    finally 
            	        	    	    {
            	        	    	    }
            	        	    	    
            	        	    	    if (alt4 != 1)
            	        	    	        break;
            	        	    	    
            	        	    	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:100:18: lg_parameter
            	        	    	    {
            	        	    	    	PushFollow(Follow._lg_parameter_in_lg_constructor_declaration88);
            	        	    	    	lg_parameter3 = lg_parameter();
            	        	    	    	
            	        	    	    	PopFollow();
            	        	    	    	
            	        	    	    	if (formal_parameters == null) 
            	        	    	    		formal_parameters = new List<StringTemplate>();
            	        	    	    		
            	        	    	    	formal_parameters.Add(lg_parameter3.Template);
            	        	    	    
            	        	    	    }
            	        	    	}
            	        	    
            	        	    }
            	        	    finally 
            	        	    {
            	        	    }
            	        	    
            	        	    Match(input, TokenTypes.Up, null); 
            	        	}
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	Match(input, TokenTypes.Up, null); 
            
            	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("ConstructorDeclaration", new Dictionary<string, object>(){ 
            	{ "name", t1 }, { "constructor_modifiers", constructor_modifiers }, { "formal_parameters", formal_parameters }}) 
            		 ;
            	
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_constructor_declaration"

    	/** Takes a lg_constructor_declaration and converts it into a standalone
    	 *  StringTemplate that can be output as a separate file.
    	 */
    // $ANTLR start "lg_constructor_declaration_standalone"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:109:1: public lg_constructor_declaration_standalone returns [StringTemplate template] : lg_constructor_declaration EOF ;
    [GrammarRule("lg_constructor_declaration_standalone")]
    public TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_constructor_declaration_standalone()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
    		TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_constructor_declaration4 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
    		
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:110:2: ( lg_constructor_declaration EOF )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:110:4: lg_constructor_declaration EOF
            {
            	PushFollow(Follow._lg_constructor_declaration_in_lg_constructor_declaration_standalone129);
            	lg_constructor_declaration4 = lg_constructor_declaration();
            	
            	PopFollow();
            	
            	Match(input,EOF,Follow._EOF_in_lg_constructor_declaration_standalone131); 
            	retval.Template = (StringTemplate)lg_constructor_declaration4.Template;
            
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_constructor_declaration_standalone"

    // $ANTLR start "lg_destructor_declaration"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:114:1: lg_destructor_declaration returns [StringTemplate template] : ^( TN_DESTRUCTOR_DECL ^( TN_NAME t1= TN_STRING ) ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ) ;
    [GrammarRule("lg_destructor_declaration")]
    private TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_destructor_declaration()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
        CommonTree t1 = null;
        List<StringTemplate> destructor_modifiers = null;
    
        				TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_modifier5 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        
            try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:115:2: ( ^( TN_DESTRUCTOR_DECL ^( TN_NAME t1= TN_STRING ) ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ) )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:115:4: ^( TN_DESTRUCTOR_DECL ^( TN_NAME t1= TN_STRING ) ( ^( TN_MODIFIERS ( lg_modifier )* ) )? )
            {
            	Match(input,TN_DESTRUCTOR_DECL,Follow._TN_DESTRUCTOR_DECL_in_lg_destructor_declaration147); 
            	
            	Match(input, TokenTypes.Down, null); 
            	Match(input,TN_NAME,Follow._TN_NAME_in_lg_destructor_declaration150); 
            	
            	Match(input, TokenTypes.Down, null); 
            	t1=(CommonTree)Match(input,TN_STRING,Follow._TN_STRING_in_lg_destructor_declaration154); 
            	
            	Match(input, TokenTypes.Up, null); 
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:118:1: ( ^( TN_MODIFIERS ( lg_modifier )* ) )?
            	int alt7 = 2;
            	try 
            	{
            	    
            	    int LA7_0 = input.LA(1);
            	    
            	    if ( (LA7_0 == TN_MODIFIERS) )
            	    {
            	        alt7 = 1;
            	    }
            	}
            	finally 
            	{
            	}
            	
            	switch (alt7) 
            	{
            	    case 1 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:118:3: ^( TN_MODIFIERS ( lg_modifier )* )
            	        {
            	        	Match(input,TN_MODIFIERS,Follow._TN_MODIFIERS_in_lg_destructor_declaration159); 
            	        	
            	        	if ( input.LA(1) == TokenTypes.Down )
            	        	{
            	        	    Match(input, TokenTypes.Down, null); 
            	        	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:118:18: ( lg_modifier )*
            	        	    try 
            	        	    {
            	        	    	while ( true )
            	        	    	{
            	        	    	    int alt6 = 2;
            	        	    	    try 
            	        	    	    {
            	        	    	        
            	        	    	        int LA6_0 = input.LA(1);
            	        	    	        
            	        	    	        if ( (LA6_0 == TN_STRING || (LA6_0 >= KEYWORD_INTERNAL && LA6_0 <= KEYWORD_STATIC)) )
            	        	    	        {
            	        	    	            alt6 = 1;
            	        	    	        }
            	        	    	    }
            	        	    	    finally 
            	        	    	    {
            	        	    	    }
            	        	    	    
            	        	    	    if (alt6 != 1)
            	        	    	        break;
            	        	    	    
            	        	    	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:118:18: lg_modifier
            	        	    	    {
            	        	    	    	PushFollow(Follow._lg_modifier_in_lg_destructor_declaration164);
            	        	    	    	lg_modifier5 = lg_modifier();
            	        	    	    	
            	        	    	    	PopFollow();
            	        	    	    	
            	        	    	    	if (destructor_modifiers == null) 
            	        	    	    		destructor_modifiers = new List<StringTemplate>();
            	        	    	    		
            	        	    	    	destructor_modifiers.Add(lg_modifier5.Template);
            	        	    	    
            	        	    	    }
            	        	    	}
            	        	    
            	        	    }
            	        	    finally 
            	        	    {
            	        	    }
            	        	    
            	        	    Match(input, TokenTypes.Up, null); 
            	        	}
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	Match(input, TokenTypes.Up, null); 
            
            	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("DestructorDeclaration", new Dictionary<string, object>(){ 
            	{ "name", t1 }, { "destructor_modifiers", destructor_modifiers }}) 
            		 ;
            	
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_destructor_declaration"

    	/** Takes a lg_destructor_declaration and converts it into a standalone
    	 *  StringTemplate that can be output as a separate file.
    	 */
    // $ANTLR start "lg_destructor_declaration_standalone"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:125:1: public lg_destructor_declaration_standalone returns [StringTemplate template] : lg_destructor_declaration EOF ;
    [GrammarRule("lg_destructor_declaration_standalone")]
    public TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_destructor_declaration_standalone()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
    		TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_destructor_declaration6 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
    		
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:126:2: ( lg_destructor_declaration EOF )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:126:4: lg_destructor_declaration EOF
            {
            	PushFollow(Follow._lg_destructor_declaration_in_lg_destructor_declaration_standalone200);
            	lg_destructor_declaration6 = lg_destructor_declaration();
            	
            	PopFollow();
            	
            	Match(input,EOF,Follow._EOF_in_lg_destructor_declaration_standalone202); 
            	retval.Template = (StringTemplate)lg_destructor_declaration6.Template;
            
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_destructor_declaration_standalone"

    // $ANTLR start "lg_enumeration_declaration"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:130:1: lg_enumeration_declaration returns [StringTemplate template] : ^( TN_ENUMERATION_DECL ^( TN_NAME t1= TN_STRING ) ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ) ;
    [GrammarRule("lg_enumeration_declaration")]
    private TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_enumeration_declaration()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
        CommonTree t1 = null;
        List<StringTemplate> enum_modifiers = null;
    
        				TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_modifier7 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        
            try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:131:2: ( ^( TN_ENUMERATION_DECL ^( TN_NAME t1= TN_STRING ) ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ) )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:131:4: ^( TN_ENUMERATION_DECL ^( TN_NAME t1= TN_STRING ) ( ^( TN_MODIFIERS ( lg_modifier )* ) )? )
            {
            	Match(input,TN_ENUMERATION_DECL,Follow._TN_ENUMERATION_DECL_in_lg_enumeration_declaration217); 
            	
            	Match(input, TokenTypes.Down, null); 
            	Match(input,TN_NAME,Follow._TN_NAME_in_lg_enumeration_declaration220); 
            	
            	Match(input, TokenTypes.Down, null); 
            	t1=(CommonTree)Match(input,TN_STRING,Follow._TN_STRING_in_lg_enumeration_declaration224); 
            	
            	Match(input, TokenTypes.Up, null); 
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:134:1: ( ^( TN_MODIFIERS ( lg_modifier )* ) )?
            	int alt9 = 2;
            	try 
            	{
            	    
            	    int LA9_0 = input.LA(1);
            	    
            	    if ( (LA9_0 == TN_MODIFIERS) )
            	    {
            	        alt9 = 1;
            	    }
            	}
            	finally 
            	{
            	}
            	
            	switch (alt9) 
            	{
            	    case 1 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:134:3: ^( TN_MODIFIERS ( lg_modifier )* )
            	        {
            	        	Match(input,TN_MODIFIERS,Follow._TN_MODIFIERS_in_lg_enumeration_declaration229); 
            	        	
            	        	if ( input.LA(1) == TokenTypes.Down )
            	        	{
            	        	    Match(input, TokenTypes.Down, null); 
            	        	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:134:18: ( lg_modifier )*
            	        	    try 
            	        	    {
            	        	    	while ( true )
            	        	    	{
            	        	    	    int alt8 = 2;
            	        	    	    try 
            	        	    	    {
            	        	    	        
            	        	    	        int LA8_0 = input.LA(1);
            	        	    	        
            	        	    	        if ( (LA8_0 == TN_STRING || (LA8_0 >= KEYWORD_INTERNAL && LA8_0 <= KEYWORD_STATIC)) )
            	        	    	        {
            	        	    	            alt8 = 1;
            	        	    	        }
            	        	    	    }
            	        	    	    finally 
            	        	    	    {
            	        	    	    }
            	        	    	    
            	        	    	    if (alt8 != 1)
            	        	    	        break;
            	        	    	    
            	        	    	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:134:18: lg_modifier
            	        	    	    {
            	        	    	    	PushFollow(Follow._lg_modifier_in_lg_enumeration_declaration234);
            	        	    	    	lg_modifier7 = lg_modifier();
            	        	    	    	
            	        	    	    	PopFollow();
            	        	    	    	
            	        	    	    	if (enum_modifiers == null) 
            	        	    	    		enum_modifiers = new List<StringTemplate>();
            	        	    	    		
            	        	    	    	enum_modifiers.Add(lg_modifier7.Template);
            	        	    	    
            	        	    	    }
            	        	    	}
            	        	    
            	        	    }
            	        	    finally 
            	        	    {
            	        	    }
            	        	    
            	        	    Match(input, TokenTypes.Up, null); 
            	        	}
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	Match(input, TokenTypes.Up, null); 
            
            	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("EnumerationDeclaration", new Dictionary<string, object>(){ 
            	{ "name", t1 }, { "enum_modifiers", enum_modifiers }}) 
            		 ;
            	
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_enumeration_declaration"

    	/** Takes a lg_enumeration_declaration and converts it into a standalone
    	 *  StringTemplate that can be output as a separate file.
    	 */
    // $ANTLR start "lg_enumeration_declaration_standalone"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:141:1: public lg_enumeration_declaration_standalone returns [StringTemplate template] : lg_enumeration_declaration EOF ;
    [GrammarRule("lg_enumeration_declaration_standalone")]
    public TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_enumeration_declaration_standalone()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
    		TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_enumeration_declaration8 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
    		
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:142:2: ( lg_enumeration_declaration EOF )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:142:4: lg_enumeration_declaration EOF
            {
            	PushFollow(Follow._lg_enumeration_declaration_in_lg_enumeration_declaration_standalone270);
            	lg_enumeration_declaration8 = lg_enumeration_declaration();
            	
            	PopFollow();
            	
            	Match(input,EOF,Follow._EOF_in_lg_enumeration_declaration_standalone272); 
            	retval.Template = (StringTemplate)lg_enumeration_declaration8.Template;
            
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_enumeration_declaration_standalone"

    // $ANTLR start "lg_enumeration_value_declaration"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:146:1: lg_enumeration_value_declaration returns [StringTemplate template] : ^( TN_ENUMERATION_VALUE_DECL ^( TN_NAME t1= TN_STRING ) ( ^( TN_INIT t2= TN_STRING ) )? ) ;
    [GrammarRule("lg_enumeration_value_declaration")]
    private TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_enumeration_value_declaration()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
        CommonTree t1 = null;
        CommonTree t2 = null;
    
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:147:2: ( ^( TN_ENUMERATION_VALUE_DECL ^( TN_NAME t1= TN_STRING ) ( ^( TN_INIT t2= TN_STRING ) )? ) )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:147:4: ^( TN_ENUMERATION_VALUE_DECL ^( TN_NAME t1= TN_STRING ) ( ^( TN_INIT t2= TN_STRING ) )? )
            {
            	Match(input,TN_ENUMERATION_VALUE_DECL,Follow._TN_ENUMERATION_VALUE_DECL_in_lg_enumeration_value_declaration288); 
            	
            	Match(input, TokenTypes.Down, null); 
            	Match(input,TN_NAME,Follow._TN_NAME_in_lg_enumeration_value_declaration291); 
            	
            	Match(input, TokenTypes.Down, null); 
            	t1=(CommonTree)Match(input,TN_STRING,Follow._TN_STRING_in_lg_enumeration_value_declaration295); 
            	
            	Match(input, TokenTypes.Up, null); 
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:152:1: ( ^( TN_INIT t2= TN_STRING ) )?
            	int alt10 = 2;
            	try 
            	{
            	    
            	    int LA10_0 = input.LA(1);
            	    
            	    if ( (LA10_0 == TN_INIT) )
            	    {
            	        alt10 = 1;
            	    }
            	}
            	finally 
            	{
            	}
            	
            	switch (alt10) 
            	{
            	    case 1 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:152:3: ^( TN_INIT t2= TN_STRING )
            	        {
            	        	Match(input,TN_INIT,Follow._TN_INIT_in_lg_enumeration_value_declaration300); 
            	        	
            	        	Match(input, TokenTypes.Down, null); 
            	        	t2=(CommonTree)Match(input,TN_STRING,Follow._TN_STRING_in_lg_enumeration_value_declaration304); 
            	        	
            	        	Match(input, TokenTypes.Up, null); 
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	Match(input, TokenTypes.Up, null); 
            
            	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("EnumerationValueDeclaration", new Dictionary<string, object>(){ 
            	{ "name", t1 }, { "init", t2 }}) 
            		 ;
            	
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_enumeration_value_declaration"

    	/** Takes a lg_enumeration_value_declaration and converts it into a standalone
    	 *  StringTemplate that can be output as a separate file.
    	 */
    // $ANTLR start "lg_enumeration_value_declaration_standalone"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:158:1: public lg_enumeration_value_declaration_standalone returns [StringTemplate template] : lg_enumeration_value_declaration EOF ;
    [GrammarRule("lg_enumeration_value_declaration_standalone")]
    public TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_enumeration_value_declaration_standalone()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
    		TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_enumeration_value_declaration9 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
    		
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:159:2: ( lg_enumeration_value_declaration EOF )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:159:4: lg_enumeration_value_declaration EOF
            {
            	PushFollow(Follow._lg_enumeration_value_declaration_in_lg_enumeration_value_declaration_standalone338);
            	lg_enumeration_value_declaration9 = lg_enumeration_value_declaration();
            	
            	PopFollow();
            	
            	Match(input,EOF,Follow._EOF_in_lg_enumeration_value_declaration_standalone340); 
            	retval.Template = (StringTemplate)lg_enumeration_value_declaration9.Template;
            
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_enumeration_value_declaration_standalone"

    // $ANTLR start "lg_field_declaration"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:163:1: lg_field_declaration returns [StringTemplate template] : ^( TN_FIELD_DECL ^( TN_NAME t1= TN_STRING ) lg_type ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ) ;
    [GrammarRule("lg_field_declaration")]
    private TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_field_declaration()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
        CommonTree t1 = null;
        List<StringTemplate> modifiers = null;
    
        				TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_type10 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        				TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_modifier11 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        
            try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:164:2: ( ^( TN_FIELD_DECL ^( TN_NAME t1= TN_STRING ) lg_type ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ) )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:164:4: ^( TN_FIELD_DECL ^( TN_NAME t1= TN_STRING ) lg_type ( ^( TN_MODIFIERS ( lg_modifier )* ) )? )
            {
            	Match(input,TN_FIELD_DECL,Follow._TN_FIELD_DECL_in_lg_field_declaration356); 
            	
            	Match(input, TokenTypes.Down, null); 
            	Match(input,TN_NAME,Follow._TN_NAME_in_lg_field_declaration359); 
            	
            	Match(input, TokenTypes.Down, null); 
            	t1=(CommonTree)Match(input,TN_STRING,Follow._TN_STRING_in_lg_field_declaration363); 
            	
            	Match(input, TokenTypes.Up, null); 
            	PushFollow(Follow._lg_type_in_lg_field_declaration368);
            	lg_type10 = lg_type();
            	
            	PopFollow();
            	
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:168:1: ( ^( TN_MODIFIERS ( lg_modifier )* ) )?
            	int alt12 = 2;
            	try 
            	{
            	    
            	    int LA12_0 = input.LA(1);
            	    
            	    if ( (LA12_0 == TN_MODIFIERS) )
            	    {
            	        alt12 = 1;
            	    }
            	}
            	finally 
            	{
            	}
            	
            	switch (alt12) 
            	{
            	    case 1 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:168:3: ^( TN_MODIFIERS ( lg_modifier )* )
            	        {
            	        	Match(input,TN_MODIFIERS,Follow._TN_MODIFIERS_in_lg_field_declaration372); 
            	        	
            	        	if ( input.LA(1) == TokenTypes.Down )
            	        	{
            	        	    Match(input, TokenTypes.Down, null); 
            	        	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:168:18: ( lg_modifier )*
            	        	    try 
            	        	    {
            	        	    	while ( true )
            	        	    	{
            	        	    	    int alt11 = 2;
            	        	    	    try 
            	        	    	    {
            	        	    	        
            	        	    	        int LA11_0 = input.LA(1);
            	        	    	        
            	        	    	        if ( (LA11_0 == TN_STRING || (LA11_0 >= KEYWORD_INTERNAL && LA11_0 <= KEYWORD_STATIC)) )
            	        	    	        {
            	        	    	            alt11 = 1;
            	        	    	        }
            	        	    	    }
            	        	    	    finally 
            	        	    	    {
            	        	    	    }
            	        	    	    
            	        	    	    if (alt11 != 1)
            	        	    	        break;
            	        	    	    
            	        	    	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:168:18: lg_modifier
            	        	    	    {
            	        	    	    	PushFollow(Follow._lg_modifier_in_lg_field_declaration377);
            	        	    	    	lg_modifier11 = lg_modifier();
            	        	    	    	
            	        	    	    	PopFollow();
            	        	    	    	
            	        	    	    	if (modifiers == null) 
            	        	    	    		modifiers = new List<StringTemplate>();
            	        	    	    		
            	        	    	    	modifiers.Add(lg_modifier11.Template);
            	        	    	    
            	        	    	    }
            	        	    	}
            	        	    
            	        	    }
            	        	    finally 
            	        	    {
            	        	    }
            	        	    
            	        	    Match(input, TokenTypes.Up, null); 
            	        	}
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	Match(input, TokenTypes.Up, null); 
            
            	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("FieldDeclaration", new Dictionary<string, object>(){ 
            	{ "name", t1 }, { "type", lg_type10.Template }, { "modifiers", modifiers }}) 
            		 ;
            	
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_field_declaration"

    	/** Takes a lg_field_declaration and converts it into a standalone
    	 *  StringTemplate that can be output as a separate file.
    	 */
    // $ANTLR start "lg_field_declaration_standalone"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:175:1: public lg_field_declaration_standalone returns [StringTemplate template] : lg_field_declaration EOF ;
    [GrammarRule("lg_field_declaration_standalone")]
    public TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_field_declaration_standalone()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
    		TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_field_declaration12 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
    		
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:176:2: ( lg_field_declaration EOF )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:176:4: lg_field_declaration EOF
            {
            	PushFollow(Follow._lg_field_declaration_in_lg_field_declaration_standalone418);
            	lg_field_declaration12 = lg_field_declaration();
            	
            	PopFollow();
            	
            	Match(input,EOF,Follow._EOF_in_lg_field_declaration_standalone420); 
            	retval.Template = (StringTemplate)lg_field_declaration12.Template;
            
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_field_declaration_standalone"

    // $ANTLR start "lg_method_declaration"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:180:1: lg_method_declaration returns [StringTemplate template] : ^( TN_METHOD_DECL ^( TN_NAME t1= TN_STRING ) lg_return_type ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ( ^( TN_PARAMS ( lg_parameter )* ) )? ) ;
    [GrammarRule("lg_method_declaration")]
    private TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_method_declaration()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
        CommonTree t1 = null;
        List<StringTemplate> formal_parameters = null;
        List<StringTemplate> method_modifiers = null;
    
        				TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_return_type13 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        				TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_modifier14 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        				TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_parameter15 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        
            try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:181:2: ( ^( TN_METHOD_DECL ^( TN_NAME t1= TN_STRING ) lg_return_type ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ( ^( TN_PARAMS ( lg_parameter )* ) )? ) )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:181:4: ^( TN_METHOD_DECL ^( TN_NAME t1= TN_STRING ) lg_return_type ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ( ^( TN_PARAMS ( lg_parameter )* ) )? )
            {
            	Match(input,TN_METHOD_DECL,Follow._TN_METHOD_DECL_in_lg_method_declaration436); 
            	
            	Match(input, TokenTypes.Down, null); 
            	Match(input,TN_NAME,Follow._TN_NAME_in_lg_method_declaration439); 
            	
            	Match(input, TokenTypes.Down, null); 
            	t1=(CommonTree)Match(input,TN_STRING,Follow._TN_STRING_in_lg_method_declaration443); 
            	
            	Match(input, TokenTypes.Up, null); 
            	PushFollow(Follow._lg_return_type_in_lg_method_declaration448);
            	lg_return_type13 = lg_return_type();
            	
            	PopFollow();
            	
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:182:5: ( ^( TN_MODIFIERS ( lg_modifier )* ) )?
            	int alt14 = 2;
            	try 
            	{
            	    
            	    int LA14_0 = input.LA(1);
            	    
            	    if ( (LA14_0 == TN_MODIFIERS) )
            	    {
            	        alt14 = 1;
            	    }
            	}
            	finally 
            	{
            	}
            	
            	switch (alt14) 
            	{
            	    case 1 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:182:6: ^( TN_MODIFIERS ( lg_modifier )* )
            	        {
            	        	Match(input,TN_MODIFIERS,Follow._TN_MODIFIERS_in_lg_method_declaration452); 
            	        	
            	        	if ( input.LA(1) == TokenTypes.Down )
            	        	{
            	        	    Match(input, TokenTypes.Down, null); 
            	        	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:182:21: ( lg_modifier )*
            	        	    try 
            	        	    {
            	        	    	while ( true )
            	        	    	{
            	        	    	    int alt13 = 2;
            	        	    	    try 
            	        	    	    {
            	        	    	        
            	        	    	        int LA13_0 = input.LA(1);
            	        	    	        
            	        	    	        if ( (LA13_0 == TN_STRING || (LA13_0 >= KEYWORD_INTERNAL && LA13_0 <= KEYWORD_STATIC)) )
            	        	    	        {
            	        	    	            alt13 = 1;
            	        	    	        }
            	        	    	    }
            	        	    	    finally 
            	        	    	    {
            	        	    	    }
            	        	    	    
            	        	    	    if (alt13 != 1)
            	        	    	        break;
            	        	    	    
            	        	    	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:182:21: lg_modifier
            	        	    	    {
            	        	    	    	PushFollow(Follow._lg_modifier_in_lg_method_declaration457);
            	        	    	    	lg_modifier14 = lg_modifier();
            	        	    	    	
            	        	    	    	PopFollow();
            	        	    	    	
            	        	    	    	if (method_modifiers == null) 
            	        	    	    		method_modifiers = new List<StringTemplate>();
            	        	    	    		
            	        	    	    	method_modifiers.Add(lg_modifier14.Template);
            	        	    	    
            	        	    	    }
            	        	    	}
            	        	    
            	        	    }
            	        	    finally 
            	        	    {
            	        	    }
            	        	    
            	        	    Match(input, TokenTypes.Up, null); 
            	        	}
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:183:5: ( ^( TN_PARAMS ( lg_parameter )* ) )?
            	int alt16 = 2;
            	try 
            	{
            	    
            	    int LA16_0 = input.LA(1);
            	    
            	    if ( (LA16_0 == TN_PARAMS) )
            	    {
            	        alt16 = 1;
            	    }
            	}
            	finally 
            	{
            	}
            	
            	switch (alt16) 
            	{
            	    case 1 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:183:6: ^( TN_PARAMS ( lg_parameter )* )
            	        {
            	        	Match(input,TN_PARAMS,Follow._TN_PARAMS_in_lg_method_declaration466); 
            	        	
            	        	if ( input.LA(1) == TokenTypes.Down )
            	        	{
            	        	    Match(input, TokenTypes.Down, null); 
            	        	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:183:18: ( lg_parameter )*
            	        	    try 
            	        	    {
            	        	    	while ( true )
            	        	    	{
            	        	    	    int alt15 = 2;
            	        	    	    try 
            	        	    	    {
            	        	    	        
            	        	    	        int LA15_0 = input.LA(1);
            	        	    	        
            	        	    	        if ( (LA15_0 == TN_PARAM) )
            	        	    	        {
            	        	    	            alt15 = 1;
            	        	    	        }
            	        	    	    }
            	        	    	    finally 
            	        	    	    {
            	        	    	    }
            	        	    	    
            	        	    	    if (alt15 != 1)
            	        	    	        break;
            	        	    	    
            	        	    	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:183:18: lg_parameter
            	        	    	    {
            	        	    	    	PushFollow(Follow._lg_parameter_in_lg_method_declaration471);
            	        	    	    	lg_parameter15 = lg_parameter();
            	        	    	    	
            	        	    	    	PopFollow();
            	        	    	    	
            	        	    	    	if (formal_parameters == null) 
            	        	    	    		formal_parameters = new List<StringTemplate>();
            	        	    	    		
            	        	    	    	formal_parameters.Add(lg_parameter15.Template);
            	        	    	    
            	        	    	    }
            	        	    	}
            	        	    
            	        	    }
            	        	    finally 
            	        	    {
            	        	    }
            	        	    
            	        	    Match(input, TokenTypes.Up, null); 
            	        	}
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	Match(input, TokenTypes.Up, null); 
            
            	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("MethodDeclaration", new Dictionary<string, object>(){ 
            	{ "name", t1 }, { "return_type", lg_return_type13.Template }, { "method_modifiers", method_modifiers }, { "formal_parameters", formal_parameters }}) 
            		 ;
            	
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_method_declaration"

    	/** Takes a lg_method_declaration and converts it into a standalone
    	 *  StringTemplate that can be output as a separate file.
    	 */
    // $ANTLR start "lg_method_declaration_standalone"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:193:1: public lg_method_declaration_standalone returns [StringTemplate template] : lg_method_declaration EOF ;
    [GrammarRule("lg_method_declaration_standalone")]
    public TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_method_declaration_standalone()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
    		TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_method_declaration16 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
    		
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:194:2: ( lg_method_declaration EOF )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:194:4: lg_method_declaration EOF
            {
            	PushFollow(Follow._lg_method_declaration_in_lg_method_declaration_standalone517);
            	lg_method_declaration16 = lg_method_declaration();
            	
            	PopFollow();
            	
            	Match(input,EOF,Follow._EOF_in_lg_method_declaration_standalone519); 
            	retval.Template = (StringTemplate)lg_method_declaration16.Template;
            
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_method_declaration_standalone"

    // $ANTLR start "lg_parameter"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:198:1: lg_parameter returns [StringTemplate template] : lg_parameter_declaration ;
    [GrammarRule("lg_parameter")]
    private TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_parameter()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
    		TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_parameter_declaration17 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
    		
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:199:2: ( lg_parameter_declaration )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:199:4: lg_parameter_declaration
            {
            	PushFollow(Follow._lg_parameter_declaration_in_lg_parameter536);
            	lg_parameter_declaration17 = lg_parameter_declaration();
            	
            	PopFollow();
            	
            	retval.Template = (StringTemplate)lg_parameter_declaration17.Template;
            
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_parameter"

    // $ANTLR start "lg_parameter_declaration"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:201:1: lg_parameter_declaration returns [StringTemplate template] : ^( TN_PARAM ^( TN_NAME t1= TN_STRING ) lg_type ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ( ^( TN_INIT t2= TN_STRING ) )? ) ;
    [GrammarRule("lg_parameter_declaration")]
    private TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_parameter_declaration()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
        CommonTree t1 = null;
        CommonTree t2 = null;
    
        				TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_type18 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        				TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_modifier19 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        
            try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:202:2: ( ^( TN_PARAM ^( TN_NAME t1= TN_STRING ) lg_type ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ( ^( TN_INIT t2= TN_STRING ) )? ) )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:202:4: ^( TN_PARAM ^( TN_NAME t1= TN_STRING ) lg_type ( ^( TN_MODIFIERS ( lg_modifier )* ) )? ( ^( TN_INIT t2= TN_STRING ) )? )
            {
            	Match(input,TN_PARAM,Follow._TN_PARAM_in_lg_parameter_declaration552); 
            	
            	Match(input, TokenTypes.Down, null); 
            	Match(input,TN_NAME,Follow._TN_NAME_in_lg_parameter_declaration555); 
            	
            	Match(input, TokenTypes.Down, null); 
            	t1=(CommonTree)Match(input,TN_STRING,Follow._TN_STRING_in_lg_parameter_declaration559); 
            	
            	Match(input, TokenTypes.Up, null); 
            	PushFollow(Follow._lg_type_in_lg_parameter_declaration564);
            	lg_type18 = lg_type();
            	
            	PopFollow();
            	
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:206:1: ( ^( TN_MODIFIERS ( lg_modifier )* ) )?
            	int alt18 = 2;
            	try 
            	{
            	    
            	    int LA18_0 = input.LA(1);
            	    
            	    if ( (LA18_0 == TN_MODIFIERS) )
            	    {
            	        alt18 = 1;
            	    }
            	}
            	finally 
            	{
            	}
            	
            	switch (alt18) 
            	{
            	    case 1 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:206:3: ^( TN_MODIFIERS ( lg_modifier )* )
            	        {
            	        	Match(input,TN_MODIFIERS,Follow._TN_MODIFIERS_in_lg_parameter_declaration568); 
            	        	
            	        	if ( input.LA(1) == TokenTypes.Down )
            	        	{
            	        	    Match(input, TokenTypes.Down, null); 
            	        	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:206:18: ( lg_modifier )*
            	        	    try 
            	        	    {
            	        	    	while ( true )
            	        	    	{
            	        	    	    int alt17 = 2;
            	        	    	    try 
            	        	    	    {
            	        	    	        
            	        	    	        int LA17_0 = input.LA(1);
            	        	    	        
            	        	    	        if ( (LA17_0 == TN_STRING || (LA17_0 >= KEYWORD_INTERNAL && LA17_0 <= KEYWORD_STATIC)) )
            	        	    	        {
            	        	    	            alt17 = 1;
            	        	    	        }
            	        	    	    }
            	        	    	    finally 
            	        	    	    {
            	        	    	    }
            	        	    	    
            	        	    	    if (alt17 != 1)
            	        	    	        break;
            	        	    	    
            	        	    	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:206:18: lg_modifier
            	        	    	    {
            	        	    	    	PushFollow(Follow._lg_modifier_in_lg_parameter_declaration571);
            	        	    	    	lg_modifier19 = lg_modifier();
            	        	    	    	
            	        	    	    	PopFollow();
            	        	    	    
            	        	    	    }
            	        	    	}
            	        	    
            	        	    }
            	        	    finally 
            	        	    {
            	        	    }
            	        	    
            	        	    Match(input, TokenTypes.Up, null); 
            	        	}
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:209:3: ( ^( TN_INIT t2= TN_STRING ) )?
            	int alt19 = 2;
            	try 
            	{
            	    
            	    int LA19_0 = input.LA(1);
            	    
            	    if ( (LA19_0 == TN_INIT) )
            	    {
            	        alt19 = 1;
            	    }
            	}
            	finally 
            	{
            	}
            	
            	switch (alt19) 
            	{
            	    case 1 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:209:4: ^( TN_INIT t2= TN_STRING )
            	        {
            	        	Match(input,TN_INIT,Follow._TN_INIT_in_lg_parameter_declaration580); 
            	        	
            	        	Match(input, TokenTypes.Down, null); 
            	        	t2=(CommonTree)Match(input,TN_STRING,Follow._TN_STRING_in_lg_parameter_declaration584); 
            	        	
            	        	Match(input, TokenTypes.Up, null); 
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	Match(input, TokenTypes.Up, null); 
            
            	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("ParameterDeclaration", new Dictionary<string, object>(){ 
            	{ "name", (t1 != null ? t1.Text : null) }, { "type", lg_type18.Template }, { "init", t2 }}) 
            		 ;
            	
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_parameter_declaration"

    	/** Takes a lg_parameter_declaration and converts it into a standalone
    	 *  StringTemplate that can be output as a separate file.
    	 */
    // $ANTLR start "lg_parameter_declaration_standalone"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:215:1: public lg_parameter_declaration_standalone returns [StringTemplate template] : lg_parameter_declaration EOF ;
    [GrammarRule("lg_parameter_declaration_standalone")]
    public TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_parameter_declaration_standalone()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
    		TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_parameter_declaration20 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
    		
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:216:2: ( lg_parameter_declaration EOF )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:216:4: lg_parameter_declaration EOF
            {
            	PushFollow(Follow._lg_parameter_declaration_in_lg_parameter_declaration_standalone623);
            	lg_parameter_declaration20 = lg_parameter_declaration();
            	
            	PopFollow();
            	
            	Match(input,EOF,Follow._EOF_in_lg_parameter_declaration_standalone625); 
            	retval.Template = (StringTemplate)lg_parameter_declaration20.Template;
            
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_parameter_declaration_standalone"

    // $ANTLR start "lg_modifier"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:218:1: lg_modifier returns [StringTemplate template] : (t1= TN_STRING | KEYWORD_PRIVATE | KEYWORD_PUBLIC | KEYWORD_INTERNAL | KEYWORD_PROTECTED | KEYWORD_STATIC ) ;
    [GrammarRule("lg_modifier")]
    private TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_modifier()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
        CommonTree t1 = null;
        CommonTree KEYWORD_PRIVATE21 = null;
        CommonTree KEYWORD_PUBLIC22 = null;
        CommonTree KEYWORD_INTERNAL23 = null;
        CommonTree KEYWORD_PROTECTED24 = null;
        CommonTree KEYWORD_STATIC25 = null;
    
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:219:2: ( (t1= TN_STRING | KEYWORD_PRIVATE | KEYWORD_PUBLIC | KEYWORD_INTERNAL | KEYWORD_PROTECTED | KEYWORD_STATIC ) )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:219:4: (t1= TN_STRING | KEYWORD_PRIVATE | KEYWORD_PUBLIC | KEYWORD_INTERNAL | KEYWORD_PROTECTED | KEYWORD_STATIC )
            {
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:219:4: (t1= TN_STRING | KEYWORD_PRIVATE | KEYWORD_PUBLIC | KEYWORD_INTERNAL | KEYWORD_PROTECTED | KEYWORD_STATIC )
            	int alt20 = 6;
            	try 
            	{
            	    
            	    int LA20_0 = input.LA(1);
            	    
            	    if ( (LA20_0 == TN_STRING) )
            	    {
            	        alt20 = 1;
            	    }
            	    else if ( (LA20_0 == KEYWORD_PRIVATE) )
            	    {
            	        alt20 = 2;
            	    }
            	    else if ( (LA20_0 == KEYWORD_PUBLIC) )
            	    {
            	        alt20 = 3;
            	    }
            	    else if ( (LA20_0 == KEYWORD_INTERNAL) )
            	    {
            	        alt20 = 4;
            	    }
            	    else if ( (LA20_0 == KEYWORD_PROTECTED) )
            	    {
            	        alt20 = 5;
            	    }
            	    else if ( (LA20_0 == KEYWORD_STATIC) )
            	    {
            	        alt20 = 6;
            	    }
            	    else 
            	    {
            	        NoViableAltException nvae_d20s0 =
            	            new NoViableAltException("", 19, 0, input, 1);
            	    
            	        throw nvae_d20s0;
            	    }
            	}
            	finally 
            	{
            	}
            	switch (alt20) 
            	{
            	    case 1 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:220:3: t1= TN_STRING
            	        {
            	        	t1=(CommonTree)Match(input,TN_STRING,Follow._TN_STRING_in_lg_modifier640); 
            	        	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("Text", new Dictionary<string, object>(){ 
            	        	{ "text", (t1 != null ? t1.Text : null) }}) 
            	        		 ;
            	        	
            	        }
            	        break;
            	    case 2 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:224:5: KEYWORD_PRIVATE
            	        {
            	        	KEYWORD_PRIVATE21=(CommonTree)Match(input,KEYWORD_PRIVATE,Follow._KEYWORD_PRIVATE_in_lg_modifier655); 
            	        	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("Text", new Dictionary<string, object>(){ 
            	        	{ "text", (KEYWORD_PRIVATE21 != null ? KEYWORD_PRIVATE21.Text : null) }}) 
            	        		 ;
            	        	
            	        }
            	        break;
            	    case 3 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:228:5: KEYWORD_PUBLIC
            	        {
            	        	KEYWORD_PUBLIC22=(CommonTree)Match(input,KEYWORD_PUBLIC,Follow._KEYWORD_PUBLIC_in_lg_modifier670); 
            	        	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("Text", new Dictionary<string, object>(){ 
            	        	{ "text", (KEYWORD_PUBLIC22 != null ? KEYWORD_PUBLIC22.Text : null) }}) 
            	        		 ;
            	        	
            	        }
            	        break;
            	    case 4 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:232:5: KEYWORD_INTERNAL
            	        {
            	        	KEYWORD_INTERNAL23=(CommonTree)Match(input,KEYWORD_INTERNAL,Follow._KEYWORD_INTERNAL_in_lg_modifier685); 
            	        	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("Text", new Dictionary<string, object>(){ 
            	        	{ "text", (KEYWORD_INTERNAL23 != null ? KEYWORD_INTERNAL23.Text : null) }}) 
            	        		 ;
            	        	
            	        }
            	        break;
            	    case 5 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:236:5: KEYWORD_PROTECTED
            	        {
            	        	KEYWORD_PROTECTED24=(CommonTree)Match(input,KEYWORD_PROTECTED,Follow._KEYWORD_PROTECTED_in_lg_modifier699); 
            	        	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("Text", new Dictionary<string, object>(){ 
            	        	{ "text", (KEYWORD_PROTECTED24 != null ? KEYWORD_PROTECTED24.Text : null) }}) 
            	        		 ;
            	        	
            	        }
            	        break;
            	    case 6 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:240:5: KEYWORD_STATIC
            	        {
            	        	KEYWORD_STATIC25=(CommonTree)Match(input,KEYWORD_STATIC,Follow._KEYWORD_STATIC_in_lg_modifier713); 
            	        	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("Text", new Dictionary<string, object>(){ 
            	        	{ "text", (KEYWORD_STATIC25 != null ? KEYWORD_STATIC25.Text : null) }}) 
            	        		 ;
            	        	
            	        }
            	        break;
            	
            	}

            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_modifier"

    // $ANTLR start "lg_return_type"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:250:1: lg_return_type returns [StringTemplate template] : ^( TN_RETURN_TYPE lg_type ) ;
    [GrammarRule("lg_return_type")]
    public TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_return_type()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:251:4: ( ^( TN_RETURN_TYPE lg_type ) )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:251:6: ^( TN_RETURN_TYPE lg_type )
            {
            	Match(input,TN_RETURN_TYPE,Follow._TN_RETURN_TYPE_in_lg_return_type737); 
            	
            	Match(input, TokenTypes.Down, null); 
            	PushFollow(Follow._lg_type_in_lg_return_type741);
            	TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_type26 = lg_type();
            	
            	PopFollow();
            	
            	Match(input, TokenTypes.Up, null); 
            	 retval.Template =  lg_type26.Template; 
            
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_return_type"

    // $ANTLR start "lg_type"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:254:1: lg_type returns [StringTemplate template] : ^( TN_TYPE ^( TN_NAME t1= TN_STRING ) (type_arguments= lg_type_arguments )? (parent_type= lg_type )? ( ^( TN_RANK_SPECIFIERS t2= TN_STRING ) )? ) ;
    [GrammarRule("lg_type")]
    public TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_type()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
        CommonTree t1 = null;
        CommonTree t2 = null;
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> type_arguments = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> parent_type = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
    
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:255:4: ( ^( TN_TYPE ^( TN_NAME t1= TN_STRING ) (type_arguments= lg_type_arguments )? (parent_type= lg_type )? ( ^( TN_RANK_SPECIFIERS t2= TN_STRING ) )? ) )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:255:6: ^( TN_TYPE ^( TN_NAME t1= TN_STRING ) (type_arguments= lg_type_arguments )? (parent_type= lg_type )? ( ^( TN_RANK_SPECIFIERS t2= TN_STRING ) )? )
            {
            	Match(input,TN_TYPE,Follow._TN_TYPE_in_lg_type760); 
            	
            	Match(input, TokenTypes.Down, null); 
            	Match(input,TN_NAME,Follow._TN_NAME_in_lg_type763); 
            	
            	Match(input, TokenTypes.Down, null); 
            	t1=(CommonTree)Match(input,TN_STRING,Follow._TN_STRING_in_lg_type767); 
            	
            	Match(input, TokenTypes.Up, null); 
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:258:2: (type_arguments= lg_type_arguments )?
            	int alt21 = 2;
            	try 
            	{
            	    
            	    int LA21_0 = input.LA(1);
            	    
            	    if ( (LA21_0 == TN_TYPE_ARGUMENTS) )
            	    {
            	        alt21 = 1;
            	    }
            	}
            	finally 
            	{
            	}
            	
            	switch (alt21) 
            	{
            	    case 1 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:0:0: type_arguments= lg_type_arguments
            	        {
            	        	PushFollow(Follow._lg_type_arguments_in_lg_type772);
            	        	type_arguments = lg_type_arguments();
            	        	
            	        	PopFollow();
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:258:29: (parent_type= lg_type )?
            	int alt22 = 2;
            	try 
            	{
            	    
            	    int LA22_0 = input.LA(1);
            	    
            	    if ( (LA22_0 == TN_TYPE) )
            	    {
            	        alt22 = 1;
            	    }
            	}
            	finally 
            	{
            	}
            	
            	switch (alt22) 
            	{
            	    case 1 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:0:0: parent_type= lg_type
            	        {
            	        	PushFollow(Follow._lg_type_in_lg_type777);
            	        	parent_type = lg_type();
            	        	
            	        	PopFollow();
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:259:2: ( ^( TN_RANK_SPECIFIERS t2= TN_STRING ) )?
            	int alt23 = 2;
            	try 
            	{
            	    
            	    int LA23_0 = input.LA(1);
            	    
            	    if ( (LA23_0 == TN_RANK_SPECIFIERS) )
            	    {
            	        alt23 = 1;
            	    }
            	}
            	finally 
            	{
            	}
            	
            	switch (alt23) 
            	{
            	    case 1 :
            	        // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:259:3: ^( TN_RANK_SPECIFIERS t2= TN_STRING )
            	        {
            	        	Match(input,TN_RANK_SPECIFIERS,Follow._TN_RANK_SPECIFIERS_in_lg_type782); 
            	        	
            	        	Match(input, TokenTypes.Down, null); 
            	        	t2=(CommonTree)Match(input,TN_STRING,Follow._TN_STRING_in_lg_type786); 
            	        	
            	        	Match(input, TokenTypes.Up, null); 
            	        
            	        }
            	        break;
            	
            	}
            	
            	
            	Match(input, TokenTypes.Up, null); 
            
            	retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("Type", new Dictionary<string, object>(){ 
            	{ "name", t1 }, { "type_arguments", (type_arguments != null ? type_arguments.Template : null) }, { "parent_type", (parent_type != null ? parent_type.Template : null) }, { "rank_specifiers", t2 }}) 
            		 ;
            	
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_type"

    	/** Takes a lg_type and converts it into a standalone
    	 *  StringTemplate that can be output as a separate file.
    	 */
    // $ANTLR start "lg_type_standalone"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:267:1: public lg_type_standalone returns [StringTemplate template] : lg_type EOF ;
    [GrammarRule("lg_type_standalone")]
    private TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_type_standalone()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
    		TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_type27 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
    		
        try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:268:2: ( lg_type EOF )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:268:4: lg_type EOF
            {
            	PushFollow(Follow._lg_type_in_lg_type_standalone828);
            	lg_type27 = lg_type();
            	
            	PopFollow();
            	
            	Match(input,EOF,Follow._EOF_in_lg_type_standalone830); 
            	retval.Template = (StringTemplate)lg_type27.Template;
            
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_type_standalone"

    // $ANTLR start "lg_type_arguments"
    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:272:1: lg_type_arguments returns [StringTemplate template] : ^( TN_TYPE_ARGUMENTS ( lg_type )+ ) ;
    [GrammarRule("lg_type_arguments")]
    private TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_type_arguments()
    {
        TemplateTreeRuleReturnScope<StringTemplate, CommonTree> retval = new TemplateTreeRuleReturnScope<StringTemplate, CommonTree>();
        retval.Start = (CommonTree)input.LT(1);
    
    
        List<StringTemplate> arguments = null;
    
        				TemplateTreeRuleReturnScope<StringTemplate, CommonTree> lg_type28 = default(TemplateTreeRuleReturnScope<StringTemplate, CommonTree>);
        
            try 
    	    {
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:273:2: ( ^( TN_TYPE_ARGUMENTS ( lg_type )+ ) )
            // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:273:4: ^( TN_TYPE_ARGUMENTS ( lg_type )+ )
            {
            	Match(input,TN_TYPE_ARGUMENTS,Follow._TN_TYPE_ARGUMENTS_in_lg_type_arguments846); 
            	
            	Match(input, TokenTypes.Down, null); 
            	// H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:273:24: ( lg_type )+
            	int cnt24 = 0;
            	    try 
            	    {
            	    	while ( true )
            	    	{
            	    	    int alt24 = 2;
            	    	    try 
            	    	    {
            	    	        
            	    	        int LA24_0 = input.LA(1);
            	    	        
            	    	        if ( (LA24_0 == TN_TYPE) )
            	    	        {
            	    	            alt24 = 1;
            	    	        }
            	    	    }
            	    	    finally 
            	    	    {
            	    	    }
            	    	    
            	    	    if (alt24 != 1)
            	    	    {
            	    	        if (cnt24 >= 1) break;
            	                    
            	    	        EarlyExitException eee24 =
            	    	            new EarlyExitException(23, input);
            	    	        throw eee24;
            	    	    }
            	    	    
            	    	    // H:\\Ixtevo\\Objectif\\Components\\ModelingLanguage\\Modeling\\Grammar\\ModelingGenerator.g:273:24: lg_type
            	    	    {
            	    	    	PushFollow(Follow._lg_type_in_lg_type_arguments850);
            	    	    	lg_type28 = lg_type();
            	    	    	
            	    	    	PopFollow();
            	    	    	
            	    	    	if (arguments == null) 
            	    	    		arguments = new List<StringTemplate>();
            	    	    		
            	    	    	arguments.Add(lg_type28.Template);
            	    	    
            	    	    }
            	    	    cnt24++;
            	    	}

            	    }
            	    finally 
            	    {
            	    }
            	    
            	    Match(input, TokenTypes.Up, null); 
            	
            	 retval.Template =   (StringTemplate)TemplateGroup.GetInstanceOf("TypeArguments", new Dictionary<string, object>(){ 
            	{ "arguments", arguments }}) 
            		 ;
            	
            }

        }
        		catch (RecognitionException re)
            	{
            	    ReportError(re);
            	    Recover(input, re);
            	}
    	    finally 
    	    {
                // do for sure before leaving
            }
            return retval;
        }

        // $ANTLR end "lg_type_arguments"
    #endregion Rules

    internal static readonly string[] tokenNames = new string[]
    {
        "<invalid>", "<EOR>", "<DOWN>", "<UP>", "CHAR", "ENUM_VALUE_IDENTIFIER", "EOL", "ESC_SEQ", "FLOAT", "IDENTIFIER", "INT", "KEYWORD_ENUM", "KEYWORD_FALSE", "KEYWORD_INTERNAL", "KEYWORD_PRIVATE", "KEYWORD_PROTECTED", "KEYWORD_PUBLIC", "KEYWORD_STATIC", "KEYWORD_TRUE", "LINE_WS", "OCTAL_ESC", "STRING", "TN_CLASS", "TN_CLASS_DECL", "TN_CLASS_MEMBERS", "TN_CONSTRUCTOR", "TN_CONSTRUCTOR_DECL", "TN_DESTRUCTOR", "TN_DESTRUCTOR_DECL", "TN_ENUMERATION", "TN_ENUMERATION_DECL", "TN_ENUMERATION_VALUE", "TN_ENUMERATION_VALUE_DECL", "TN_FIELD", "TN_FIELD_DECL", "TN_INIT", "TN_METHOD", "TN_METHOD_DECL", "TN_MODIFIERS", "TN_NAME", "TN_PARAM", "TN_PARAMS", "TN_PROPERTY", "TN_PROPERTY_DECL", "TN_PROPERTY_GET", "TN_PROPERTY_SET", "TN_RANK_SPECIFIERS", "TN_RETURN_TYPE", "TN_STRING", "TN_TYPE", "TN_TYPE_ARGUMENTS", "UNDEFINED_TOKEN", "'('", "')'", "','", "'.'", "'<'", "'='", "'>'", "'['", "']'", "'~'"
    };

    #region Follow
    static class Follow
    {
        public static readonly BitSet _TN_CONSTRUCTOR_DECL_in_lg_constructor_declaration57 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_NAME_in_lg_constructor_declaration60 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_STRING_in_lg_constructor_declaration64 = new BitSet(new ulong[]{0x0000000000000008UL});
        public static readonly BitSet _TN_MODIFIERS_in_lg_constructor_declaration69 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _lg_modifier_in_lg_constructor_declaration74 = new BitSet(new ulong[]{0x000100000003E008UL});
        public static readonly BitSet _TN_PARAMS_in_lg_constructor_declaration83 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _lg_parameter_in_lg_constructor_declaration88 = new BitSet(new ulong[]{0x0000010000000008UL});
        public static readonly BitSet _lg_constructor_declaration_in_lg_constructor_declaration_standalone129 = new BitSet(new ulong[]{0x0000000000000000UL});
        public static readonly BitSet _EOF_in_lg_constructor_declaration_standalone131 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _TN_DESTRUCTOR_DECL_in_lg_destructor_declaration147 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_NAME_in_lg_destructor_declaration150 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_STRING_in_lg_destructor_declaration154 = new BitSet(new ulong[]{0x0000000000000008UL});
        public static readonly BitSet _TN_MODIFIERS_in_lg_destructor_declaration159 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _lg_modifier_in_lg_destructor_declaration164 = new BitSet(new ulong[]{0x000100000003E008UL});
        public static readonly BitSet _lg_destructor_declaration_in_lg_destructor_declaration_standalone200 = new BitSet(new ulong[]{0x0000000000000000UL});
        public static readonly BitSet _EOF_in_lg_destructor_declaration_standalone202 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _TN_ENUMERATION_DECL_in_lg_enumeration_declaration217 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_NAME_in_lg_enumeration_declaration220 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_STRING_in_lg_enumeration_declaration224 = new BitSet(new ulong[]{0x0000000000000008UL});
        public static readonly BitSet _TN_MODIFIERS_in_lg_enumeration_declaration229 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _lg_modifier_in_lg_enumeration_declaration234 = new BitSet(new ulong[]{0x000100000003E008UL});
        public static readonly BitSet _lg_enumeration_declaration_in_lg_enumeration_declaration_standalone270 = new BitSet(new ulong[]{0x0000000000000000UL});
        public static readonly BitSet _EOF_in_lg_enumeration_declaration_standalone272 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _TN_ENUMERATION_VALUE_DECL_in_lg_enumeration_value_declaration288 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_NAME_in_lg_enumeration_value_declaration291 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_STRING_in_lg_enumeration_value_declaration295 = new BitSet(new ulong[]{0x0000000000000008UL});
        public static readonly BitSet _TN_INIT_in_lg_enumeration_value_declaration300 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_STRING_in_lg_enumeration_value_declaration304 = new BitSet(new ulong[]{0x0000000000000008UL});
        public static readonly BitSet _lg_enumeration_value_declaration_in_lg_enumeration_value_declaration_standalone338 = new BitSet(new ulong[]{0x0000000000000000UL});
        public static readonly BitSet _EOF_in_lg_enumeration_value_declaration_standalone340 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _TN_FIELD_DECL_in_lg_field_declaration356 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_NAME_in_lg_field_declaration359 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_STRING_in_lg_field_declaration363 = new BitSet(new ulong[]{0x0000000000000008UL});
        public static readonly BitSet _lg_type_in_lg_field_declaration368 = new BitSet(new ulong[]{0x0000004000000008UL});
        public static readonly BitSet _TN_MODIFIERS_in_lg_field_declaration372 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _lg_modifier_in_lg_field_declaration377 = new BitSet(new ulong[]{0x000100000003E008UL});
        public static readonly BitSet _lg_field_declaration_in_lg_field_declaration_standalone418 = new BitSet(new ulong[]{0x0000000000000000UL});
        public static readonly BitSet _EOF_in_lg_field_declaration_standalone420 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _TN_METHOD_DECL_in_lg_method_declaration436 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_NAME_in_lg_method_declaration439 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_STRING_in_lg_method_declaration443 = new BitSet(new ulong[]{0x0000000000000008UL});
        public static readonly BitSet _lg_return_type_in_lg_method_declaration448 = new BitSet(new ulong[]{0x0000024000000008UL});
        public static readonly BitSet _TN_MODIFIERS_in_lg_method_declaration452 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _lg_modifier_in_lg_method_declaration457 = new BitSet(new ulong[]{0x000100000003E008UL});
        public static readonly BitSet _TN_PARAMS_in_lg_method_declaration466 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _lg_parameter_in_lg_method_declaration471 = new BitSet(new ulong[]{0x0000010000000008UL});
        public static readonly BitSet _lg_method_declaration_in_lg_method_declaration_standalone517 = new BitSet(new ulong[]{0x0000000000000000UL});
        public static readonly BitSet _EOF_in_lg_method_declaration_standalone519 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _lg_parameter_declaration_in_lg_parameter536 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _TN_PARAM_in_lg_parameter_declaration552 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_NAME_in_lg_parameter_declaration555 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_STRING_in_lg_parameter_declaration559 = new BitSet(new ulong[]{0x0000000000000008UL});
        public static readonly BitSet _lg_type_in_lg_parameter_declaration564 = new BitSet(new ulong[]{0x0000004800000008UL});
        public static readonly BitSet _TN_MODIFIERS_in_lg_parameter_declaration568 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _lg_modifier_in_lg_parameter_declaration571 = new BitSet(new ulong[]{0x000100000003E008UL});
        public static readonly BitSet _TN_INIT_in_lg_parameter_declaration580 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_STRING_in_lg_parameter_declaration584 = new BitSet(new ulong[]{0x0000000000000008UL});
        public static readonly BitSet _lg_parameter_declaration_in_lg_parameter_declaration_standalone623 = new BitSet(new ulong[]{0x0000000000000000UL});
        public static readonly BitSet _EOF_in_lg_parameter_declaration_standalone625 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _TN_STRING_in_lg_modifier640 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _KEYWORD_PRIVATE_in_lg_modifier655 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _KEYWORD_PUBLIC_in_lg_modifier670 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _KEYWORD_INTERNAL_in_lg_modifier685 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _KEYWORD_PROTECTED_in_lg_modifier699 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _KEYWORD_STATIC_in_lg_modifier713 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _TN_RETURN_TYPE_in_lg_return_type737 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _lg_type_in_lg_return_type741 = new BitSet(new ulong[]{0x0000000000000008UL});
        public static readonly BitSet _TN_TYPE_in_lg_type760 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_NAME_in_lg_type763 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_STRING_in_lg_type767 = new BitSet(new ulong[]{0x0000000000000008UL});
        public static readonly BitSet _lg_type_arguments_in_lg_type772 = new BitSet(new ulong[]{0x0002400000000008UL});
        public static readonly BitSet _lg_type_in_lg_type777 = new BitSet(new ulong[]{0x0000400000000008UL});
        public static readonly BitSet _TN_RANK_SPECIFIERS_in_lg_type782 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _TN_STRING_in_lg_type786 = new BitSet(new ulong[]{0x0000000000000008UL});
        public static readonly BitSet _lg_type_in_lg_type_standalone828 = new BitSet(new ulong[]{0x0000000000000000UL});
        public static readonly BitSet _EOF_in_lg_type_standalone830 = new BitSet(new ulong[]{0x0000000000000002UL});
        public static readonly BitSet _TN_TYPE_ARGUMENTS_in_lg_type_arguments846 = new BitSet(new ulong[]{0x0000000000000004UL});
        public static readonly BitSet _lg_type_in_lg_type_arguments850 = new BitSet(new ulong[]{0x0002000000000008UL});
    }
    #endregion Follow
}
} // namespace Ixtevo.Objectif.Components.ModelingLanguage.Modeling.Grammar
