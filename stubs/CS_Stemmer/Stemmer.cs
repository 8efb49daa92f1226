// Stand-in for CS_Stemmer: Stemmer reduces an English word to its stem (handed on to the Snowball
// English stemmer of Lucene.Net.Analysis.Common); Cleaner turns search text into plain words.
using System.Text.RegularExpressions;
using Lucene.Net.Tartarus.Snowball.Ext;

namespace CS_Stemmer
{
    public class Stemmer
    {
        readonly EnglishStemmer stemmer = new EnglishStemmer();

        public string stem(string word)
        {
            stemmer.SetCurrent(word);
            stemmer.Stem();
            return stemmer.Current;
        }
    }

    public class Cleaner
    {
        // Lower-case words made of letters and digits, separated by single spaces.
        public string ParseString(string text)
        {
            return Regex.Replace(text, @"[^\p{L}\p{N}]+", " ").Trim().ToLowerInvariant();
        }
    }
}
