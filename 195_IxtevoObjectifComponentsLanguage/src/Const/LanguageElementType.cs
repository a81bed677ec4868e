using System;


namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const
{
    /// <summary>
    /// Bits 0-4 are type kinds, 8-17 member kinds, 18-19 parameters, 20-22 roles and 28 the
    /// compilation unit. The values added at the end take bits 5-7, 23-27 and 29.
    /// </summary>
    [Flags]
    public enum LanguageElementType : int
    {
        /// <summary>
        /// Zero cannot be tested with Includes, because it always matches.
        /// </summary>
        UNKNOWN                  = 0,
        COMPILATION_UNIT         = 1 << 28,
        
        /// <summary>
        /// The composites below OR these bits together, so new flags must not overlap an existing
        /// bit.
        /// </summary>
        CLASS                    = 1 << 00,
        INTERFACE                = 1 << 01,
        ENUMERATION              = 1 << 02,
        DELEGATE                 = 1 << 03,
        STRUCT                   = 1 << 04,

        CONSTRUCTOR              = 1 << 08,
        DESTRUCTOR               = 1 << 09,
        FIELD                    = 1 << 10,
        PROPERTY                 = 1 << 11,
        METHOD                   = 1 << 12,
        OPERATOR                 = 1 << 13,
        EVENT                    = 1 << 14,
        INDEXER                  = 1 << 15,
        CONSTANT                 = 1 << 16,
        ENUMERATION_VALUE        = 1 << 17,

        PARAMETER                = 1 << 18,
        TYPE_PARAMETER           = 1 << 19,

        DECLARATION              = 1 << 20,
        CODE                     = 1 << 21,
        ACCESSOR                 = 1 << 22,


        // Declaration parts

        INTERFACE_EVENT          = INTERFACE | EVENT,
        /// <summary>
        /// Because INTERFACE_METHOD also contains METHOD, Includes(x, METHOD) is true for interface
        /// methods as well.
        /// </summary>
        INTERFACE_INDEXER        = INTERFACE | INDEXER,
        INTERFACE_METHOD         = INTERFACE | METHOD,
        INTERFACE_PROPERTY       = INTERFACE | PROPERTY,
        

        // Declarations

        CLASS_DECLARATION        = CLASS        | DECLARATION,
        /// <summary>
        /// Each declaration adds bit 20. For example, CLASS_DECLARATION is 1 + 1048576 = 1048577.
        /// </summary>
        INTERFACE_DECLARATION    = INTERFACE    | DECLARATION,
        ENUMERATION_DECLARATION  = ENUMERATION  | DECLARATION,
        DELEGATE_DECLARATION     = DELEGATE     | DECLARATION,
        STRUCT_DECLARATION       = STRUCT       | DECLARATION,
        
        // Members' declaration
        CONSTRUCTOR_DECLARATION  = CONSTRUCTOR | DECLARATION,
        DESTRUCTOR_DECLARATION   = DESTRUCTOR  | DECLARATION,
        FIELD_DECLARATION        = FIELD       | DECLARATION,
        PROPERTY_DECLARATION     = PROPERTY    | DECLARATION,
        METHOD_DECLARATION       = METHOD      | DECLARATION,
        OPERATOR_DECLARATION     = OPERATOR    | DECLARATION,
        EVENT_DECLARATION        = EVENT       | DECLARATION,
        INDEXER_DECLARATION      = INDEXER     | DECLARATION,
        CONSTANT_DECLARATION     = CONSTANT    | DECLARATION,

        // Elements' declaration
        ENUMERATION_VALUE_DECLARATION = ENUMERATION_VALUE | DECLARATION,

        // Parameters' declaration
        PARAMETER_DECLARATION = PARAMETER | DECLARATION,
        TYPE_PARAMETER_DECLARATION = TYPE_PARAMETER | DECLARATION,

        // Interface declarations
        INTERFACE_EVENT_DECLARATION     = INTERFACE_EVENT    | DECLARATION,
        INTERFACE_INDEXER_DECLARATION   = INTERFACE_INDEXER  | DECLARATION,
        INTERFACE_METHOD_DECLARATION    = INTERFACE_METHOD   | DECLARATION,
        INTERFACE_PROPERTY_DECLARATION  = INTERFACE_PROPERTY | DECLARATION,


        // Implementations

        // Constructors' and destructors' code
        CONSTRUCTOR_CODE         = CONSTRUCTOR | CODE,
        /// <summary>
        /// Code values use bit 21, so the same kind never carries both DECLARATION and CODE in the
        /// values defined here.
        /// </summary>
        DESTRUCTOR_CODE          = DESTRUCTOR  | CODE,

        // Members' code
        EVENT_CODE               = EVENT     | CODE,
        INDEXER_CODE             = INDEXER   | CODE,
        METHOD_CODE              = METHOD    | CODE,
        OPERATOR_CODE            = OPERATOR  | CODE,
        PROPERTY_CODE            = PROPERTY  | CODE,
        
        // Property accessors, getters and setters
        PROPERTY_ACCESSOR        = PROPERTY  | ACCESSOR,

        // Class-scope members and interface members, and their declarations
        CLASS_ATTRIBUTE          = 1 << 05,
        CLASS_METHOD             = 1 << 06,
        CLASS_MEMBER             = 1 << 07,
        INTERFACE_MEMBER         = 1 << 23,
        CLASS_ATTRIBUTE_DECLARATION  = CLASS_ATTRIBUTE  | DECLARATION,
        CLASS_METHOD_DECLARATION     = CLASS_METHOD     | DECLARATION,
        CLASS_MEMBER_DECLARATION     = CLASS_MEMBER     | DECLARATION,
        INTERFACE_MEMBER_DECLARATION = INTERFACE_MEMBER | DECLARATION,

        /// <summary>
        /// The language's internal rule for a constant declaration, kept apart from the public
        /// CONSTANT_DECLARATION by bit 24.
        /// </summary>
        INTERN_CONSTANT_DECLARATION  = CONSTANT_DECLARATION | 1 << 24,

        /// <summary>
        /// Asks parser and merger to go on past syntax errors. Added to a kind, like DECLARATION;
        /// the walker looked up for the kind is the same.
        /// </summary>
        IGNORE_ERRORS                = 1 << 25,

        /// <summary>
        /// The class (static) constructor, kept apart from CONSTRUCTOR by bit 26.
        /// </summary>
        CLASS_CONSTRUCTOR            = CONSTRUCTOR | 1 << 26,

        /// <summary>
        /// A property taken over from the base class, kept apart from PROPERTY by bit 27.
        /// </summary>
        CLASS_INHERITANCE_PROPERTY   = PROPERTY | 1 << 27,

        /// <summary>
        /// The language's internal rules for method, operator, property and indexer declarations,
        /// kept apart from the public ones by bit 24 as INTERN_CONSTANT_DECLARATION is.
        /// </summary>
        INTERN_METHOD_DECLARATION    = METHOD_DECLARATION | 1 << 24,
        INTERN_OPERATOR_DECLARATION  = OPERATOR_DECLARATION | 1 << 24,
        INTERN_PROPERTY_DECLARATION  = PROPERTY_DECLARATION | 1 << 24,
        INTERN_INDEXER_DECLARATION   = INDEXER_DECLARATION | 1 << 24,

        /// <summary>
        /// The element of a procedure (MethodKind.METHODKIND_PROCEDURE), kept apart from METHOD by bit
        /// 29; it is walked, parsed and generated as a method.
        /// </summary>
        PROCEDURE                    = METHOD | 1 << 29,
    }
}
