/*
 * Plain data types: a list of focus times, and a word with its play time.
 */
using System.Collections.Generic;

namespace StoryGame
{
    public class TextFocusData
    {
        public List<float> FocusTimeConfig { get; set; }
    }

    public class TextFocusAttribute
    {
        public string mWord;
        public float mPlayTime;
    }
}
