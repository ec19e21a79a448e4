using System;
using System.Collections.Generic;
using Wired_In.Properties;

namespace Wired_In.services
{
    /// <summary>
    /// Reads the emoji of a category from the EmojisList resource, where each category's lines
    /// ("CODE;EMOJI;name") follow a line that holds just its name, and keeps the recently chosen
    /// emoji in Settings.recentEmoji, separated by ';'.
    /// </summary>
    public class EmojiService
    {
        private bool recentChanged = true;

        public List<String> getEmojiForCategory(String category)
        {
            List<String> emojiList = new List<String>();
            bool inCategory = false;
            foreach (String line in Resources.EmojisList.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                String[] fields = line.Split(';');
                if (fields.Length == 1)
                {
                    inCategory = line == category;
                }
                else if (inCategory)
                {
                    emojiList.Add(fields[1]);
                }
            }
            return emojiList;
        }

        /// <summary>
        /// Most recent first.
        /// </summary>
        public List<String> getRecentEmojiList()
        {
            recentChanged = false;
            return new List<String>(Settings.Default.recentEmoji.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Puts the emoji first; an emoji already in the list moves to the front.
        /// </summary>
        public void addRecentEmoji(String emoji)
        {
            List<String> recent = getRecentEmojiList();
            recent.Remove(emoji);
            recent.Insert(0, emoji);
            Settings.Default.recentEmoji = String.Join(";", recent);
            Settings.Default.Save();
            recentChanged = true;
        }

        /// <summary>
        /// True until the list is first read and after each addRecentEmoji.
        /// </summary>
        public bool recentEmojiChanged()
        {
            return recentChanged;
        }
    }
}
