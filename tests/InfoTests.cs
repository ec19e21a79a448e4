using Wired_In.model;
using Xunit;

namespace Wired_In.Tests
{
    public class InfoTests
    {
        [Fact]
        public void parsesTheSignsVersionReply()
        {
            Info info = (Info)new Info().parse("$WiredIn:1.2/uid:AB12;");

            Assert.Equal("1.2", info.VersionNumber);
            Assert.Equal("AB12", info.UniqueID);
            Assert.Equal("Info: {Version:1.2 UID:AB12}", info.ToString());
        }

        /// <summary>
        /// A version reply lacking the uid part must come back as null, just like an unrelated
        /// reply.
        /// </summary>
        [Theory]
        [InlineData("$WiredIn:1.2;")]
        [InlineData("$c:255,0,0/on:1/brt:128;")]
        public void rejectsOtherReplies(string data)
        {
            Assert.Null(new Info().parse(data));
        }
    }
}
