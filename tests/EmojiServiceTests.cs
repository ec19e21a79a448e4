using System.Collections.Generic;
using Wired_In.Properties;
using Wired_In.services;
using Xunit;

namespace Wired_In.Tests
{
    public class EmojiServiceTests
    {
        [Fact]
        public void readsACategoryFromTheEmbeddedList()
        {
            List<string> nature = new EmojiService().getEmojiForCategory("Nature");

            Assert.Equal(12, nature.Count);
            Assert.Equal("🌸", nature[0]);
            Assert.Equal("🌈", nature[11]);
            Assert.DoesNotContain("😀", nature);
            Assert.Empty(new EmojiService().getEmojiForCategory("Unknown"));
        }

        [Fact]
        public void keepsRecentEmojiMostRecentFirstAndOnce()
        {
            // Clears the persisted list so earlier runs don't affect the order checked below.
            Settings.Default.recentEmoji = "";
            EmojiService service = new EmojiService();
            Assert.True(service.recentEmojiChanged());

            service.addRecentEmoji("🌸");
            service.addRecentEmoji("🎧");
            // Adding an emoji already present moves it to the front instead of storing it twice.
            service.addRecentEmoji("🌸");
            Assert.True(service.recentEmojiChanged());

            List<string> recent = service.getRecentEmojiList();
            // Reading the list clears the changed flag.
            Assert.False(service.recentEmojiChanged());
            Assert.Equal(new[] { "🌸", "🎧" }, recent);
        }
    }
}
