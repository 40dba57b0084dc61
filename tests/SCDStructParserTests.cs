using System;
using System.IO;
using System.Linq;
using CnCStructElementFinder;
using Xunit;

namespace Tests
{
    public class SCDStructParserTests : IDisposable
    {
        private readonly string file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(file);
        }

        private SCDStructParser Parse(string text)
        {
            File.WriteAllText(file, text);
            return new SCDStructParser(file);
        }

        private static SCDStructParser.ScriptStruct Struct(SCDStructParser parser, string name)
        {
            return parser.GetStructs().Single(s => s.GetName() == name);
        }

        [Fact]
        public void NestedStructsAreFollowedWithTheRemainingOffset()
        {
            SCDStructParser.ScriptStruct player = Struct(Parse(ElementFinderTests.Scd), "PLAYER");
            Assert.Equal("PLAYER->vPos >>>> VEC->x", player.DoFind(1));
            Assert.Equal("PLAYER->vPos >>>> VEC->z", player.DoFind(3));
            // An array of structs links too, and an unknown struct name is not followed.
            Assert.Equal("PLAYER->vPath[2] >>>> VEC->z", player.DoFind(6));
            Assert.Equal("PLAYER->lost", player.DoFind(40));
        }

        [Fact]
        public void ArraySizesFollowTheElementName()
        {
            SCDStructParser.ScriptStruct player = Struct(Parse(ElementFinderTests.Scd), "PLAYER");
            Assert.Equal("PLAYER->grid[3][2]", player.DoFind(10));
            Assert.Equal("PLAYER->id", player.DoFind(0));
            // A size of one shows no suffix.
            Assert.Equal("PLAYER->single", player.DoFind(16));
        }

        [Fact]
        public void TheFieldAtOrBelowTheIndexIsChosenWhateverTheLineOrder()
        {
            SCDStructParser.ScriptStruct player = Struct(Parse(ElementFinderTests.Scd), "PLAYER");
            Assert.Equal("PLAYER->grid[3][2]", player.DoFind(15));
            Assert.Equal("PLAYER->vPath[2] >>>> VEC->z", player.DoFind(9));
        }

        [Fact]
        public void StructsEndAtTheFirstLineThatIsNoField()
        {
            SCDStructParser parser = Parse("STRUCT,A,1\r\n  FIELD,INT,a,0\r\nOTHER\r\n  FIELD,INT,b,1\r\nSTRUCT,B,1\r\n  FIELD,INT,c,0\r\n");
            Assert.True(parser.isValid());
            Assert.Equal(new[] { "A", "B" }, parser.GetStructs().Select(s => s.GetName()));
            Assert.Equal("A->a", Struct(parser, "A").DoFind(5));
        }

        [Fact]
        public void AMissingFileIsNotValidAndHoldsNoStructs()
        {
            SCDStructParser parser = new SCDStructParser(file + ".missing");
            Assert.False(parser.isValid());
            Assert.Empty(parser.GetStructs());
        }
    }
}
