namespace ComponentServices.Tests
{
    using System.Collections.Generic;

    using Antlr.Runtime;
    using Antlr.Runtime.Tree;

    using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchInterpreter;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    /// <summary>
    /// 267 FullTextSearchServices, reached by the service id its client (059) sends, and the search
    /// expression parser (275) its query reads. The search itself runs SQL Server full-text
    /// queries and waits for the database.
    /// </summary>
    public class FullTextSearchServicesTests
    {
        private const string SearchService = "Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.SearchService";

        [Fact]
        public void SearchServiceIdTheClientSendsResolvesToTheSearchService()
        {
            // ExecuteSearch itself reads the NHibernate session and waits for the database
            Assert.True(ModelServiceFactory.TryGetModelService(null, SearchService, out var service));
            Assert.Equal(SearchService, service.GetType().FullName);
        }

        [Fact]
        public void AndBindsBeforeOrAndPlainWordsSearchAsFreeText()
        {
            // a OR b c* : the words side by side belong together before the alternative
            var parser = Parse(Token(SearchInterpreterLexer.WORD, "a", 0), Token(SearchInterpreterLexer.OR, "OR", 2),
                Token(SearchInterpreterLexer.WORD, "b", 5), Token(SearchInterpreterLexer.FORMS_WORD, "c*", 7));
            var tree = (CommonTree)parser.parse().Tree;

            Assert.Equal(0, parser.NumberOfSyntaxErrors);
            Assert.False(parser.IsFreetext);
            Assert.Equal("(OR_GROUP a (AND_GROUP b c*)) <EOF>", tree.ToStringTree());
            var wildcard = (CommonTree)tree.GetChild(0).GetChild(1).GetChild(1);
            Assert.Equal(SearchInterpreterParser.INFECTION_TERM, wildcard.Type);

            var words = Parse(Token(SearchInterpreterLexer.WORD, "a", 0), Token(SearchInterpreterLexer.WORD, "b", 2));
            words.parse();
            Assert.True(words.IsFreetext);

            // NOT only excludes from what comes before it
            var leadingNot = Parse(Token(SearchInterpreterLexer.NOT, "NOT", 0), Token(SearchInterpreterLexer.WORD, "a", 4));
            leadingNot.parse();
            Assert.Equal(1, leadingNot.NumberOfSyntaxErrors);
        }

        private static SearchInterpreterParser Parse(params IToken[] tokens)
        {
            return new SearchInterpreterParser(new CommonTokenStream(new Tokens(tokens)));
        }

        private static IToken Token(int type, string text, int start)
        {
            return new CommonToken(type, text) { StartIndex = start, StopIndex = start + text.Length - 1 };
        }

        /// <summary>
        /// The tokens the lexer would hand on (its prediction tables are empty, so it can't lex yet).
        /// </summary>
        private sealed class Tokens : ITokenSource
        {
            private readonly Queue<IToken> _tokens;

            public Tokens(IEnumerable<IToken> tokens)
            {
                _tokens = new Queue<IToken>(tokens);
            }

            public string SourceName => "search";

            public string[] TokenNames => null;

            public IToken NextToken()
            {
                return _tokens.Count > 0 ? _tokens.Dequeue() : new CommonToken(CharStreamConstants.EndOfFile, "<EOF>");
            }
        }
    }
}
