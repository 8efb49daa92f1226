// Stand-in for EPocalipse.IFilter (text extraction through Windows' IFilter): FilterReader reads a
// file's text as it stands.
using System.IO;

namespace EPocalipse.IFilter
{
    public class FilterReader : StreamReader
    {
        public FilterReader(string fileName) : base(fileName) { }
    }
}
