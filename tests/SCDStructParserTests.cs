/*
 * Checks how the struct parser turns an offset inside a named struct into a readable field path.
 * Each test writes text to a temp file, loads it with a new parser and calls DoFind on a struct
 * picked by name. xUnit builds a fresh class instance for each test, so each test gets its own
 * file, which Dispose deletes.
 */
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

        /// <summary>
        /// The text is written to disk first because the parser is given a file path, not a string.
        /// </summary>
        private SCDStructParser Parse(string text)
        {
            File.WriteAllText(file, text);
            return new SCDStructParser(file);
        }

        /// <summary>
        /// Single fails the test if no struct, or more than one, has the name.
        /// </summary>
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
            // An array of structs links too: the element is given and the offset inside it followed.
            Assert.Equal("PLAYER->vPath[2] at [0] >>>> VEC->z", player.DoFind(6));
            Assert.Equal("PLAYER->vPath[2] at [1] >>>> VEC->y", player.DoFind(8));
            // If VEC holds three ints x, y and z, as the vPath asserts imply, then offset 8 is
            // element 8/3 = 2, counting row by row. That element is shown as [1][0], and the
            // remainder 2 selects z.
            SCDStructParser.ScriptStruct grid = Struct(Parse(ElementFinderTests.Scd + "STRUCT,GRID,12\r\n  FIELD,[2][2]STRUCT VEC,cells,0\r\n"), "GRID");
            Assert.Equal("GRID->cells[2][2] at [1][0] >>>> VEC->z", grid.DoFind(8));
            // An unknown struct name is not followed.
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
            // Offset 15 falls after grid at 10 and before single at 16, so the nearest field below
            // it, grid, is named.
            Assert.Equal("PLAYER->grid[3][2]", player.DoFind(15));
            Assert.Equal("PLAYER->vPath[2] at [1] >>>> VEC->z", player.DoFind(9));
        }

        [Fact]
        public void StructsEndAtTheFirstLineThatIsNoField()
        {
            // Because the OTHER line ends struct A, field b is dropped. Offset 5 therefore still
            // resolves to a.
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

        /// <summary>
        /// The cases are a non-numeric offset, two fields sharing an offset, and a field line with
        /// too few parts. Any one of them leaves the parser invalid and holding no structs.
        /// </summary>
        [Theory]
        [InlineData("  FIELD,INT,a,x\r\n")]
        [InlineData("  FIELD,INT,a,0\r\n  FIELD,INT,b,0\r\n")]
        [InlineData("  FIELD,0\r\n")]
        public void AFieldLineThatDoesNotParseFailsTheLoad(string fields)
        {
            SCDStructParser parser = Parse("STRUCT,A,1\r\n" + fields);
            Assert.False(parser.isValid());
            Assert.Empty(parser.GetStructs());
        }
    }
}
