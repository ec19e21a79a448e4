/*
 * Callback type receiving one emoji, passed as a string.
 */
namespace Wired_In {
    public delegate void EmojiSelectedDelegate(string emoji);
}
