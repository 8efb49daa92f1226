// Stand-in for Lucene.Net 2.x: the 2.x names the archiving engine calls (index writer, documents and
// fields, index searcher, query parser, standard analyzer), handed on to Lucene.Net 4.8.
extern alias Lucene48;
using System;
using L = Lucene48::Lucene.Net;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Search;
using Lucene.Net.Store;

namespace Lucene.Net.Store
{
    // Index folders are opened by path; the engine names this namespace but calls nothing in it.
    public static class FSDirectory
    {
        internal static L.Store.FSDirectory Open(string path) { return L.Store.FSDirectory.Open(path); }
    }
}

namespace Lucene.Net.Analysis
{
    public abstract class Analyzer
    {
        internal L.Analysis.Analyzer Inner;
    }
}

namespace Lucene.Net.Analysis.Standard
{
    public class StandardAnalyzer : Analyzer
    {
        /// <summary>
        /// Tokens follow Lucene 4.8's StandardTokenizer and its Unicode word rules, so text can
        /// split into words differently than under the 2.x StandardAnalyzer.
        /// </summary>
        public StandardAnalyzer() { Inner = new L.Analysis.Standard.StandardAnalyzer(L.Util.LuceneVersion.LUCENE_48); }
    }
}

namespace Lucene.Net.Documents
{
    public class Field
    {
        /// <summary>
        /// Only the values the engine passes exist; Lucene.Net 2.x also has Store.NO and COMPRESS,
        /// Index.NO and UN_TOKENIZED, and further TermVector kinds.
        /// </summary>
        public enum Store { YES }
        public enum Index { TOKENIZED }
        public enum TermVector { YES }

        internal readonly L.Documents.Field Inner;

        public Field(string name, string value, Store store, Index index, TermVector termVector)
        {
            Inner = new L.Documents.Field(name, value, new L.Documents.FieldType
            {
                IsIndexed = true,
                IsStored = store == Store.YES,
                IsTokenized = index == Index.TOKENIZED,
                StoreTermVectors = termVector == TermVector.YES
            });
        }
    }

    public class Document
    {
        internal readonly L.Documents.Document Inner;

        public Document() : this(new L.Documents.Document()) { }
        internal Document(L.Documents.Document inner) { Inner = inner; }

        public void Add(Field field) { Inner.Add(field.Inner); }
        public string Get(string name) { return Inner.Get(name); }
    }
}

namespace Lucene.Net.Index
{
    public class IndexWriter
    {
        readonly L.Store.Directory directory;
        readonly L.Index.IndexWriter inner;

        // create = true makes a new, empty index (replacing one already there); false adds to it.
        public IndexWriter(string path, Analyzer analyzer, bool create)
        {
            directory = FSDirectory.Open(path);
            inner = new L.Index.IndexWriter(directory, new L.Index.IndexWriterConfig(L.Util.LuceneVersion.LUCENE_48, analyzer.Inner)
            {
                OpenMode = create ? L.Index.OpenMode.CREATE : L.Index.OpenMode.APPEND,
                MergePolicy = new L.Index.LogByteSizeMergePolicy()
            });
        }

        public void SetMergeFactor(int mergeFactor) { ((L.Index.LogMergePolicy)inner.Config.MergePolicy).MergeFactor = mergeFactor; }
        public void AddDocument(Document document) { inner.AddDocument(document.Inner); }
        public void Optimize() { inner.ForceMerge(1); }

        // Commits what was added and releases the index.
        public void Close()
        {
            inner.Dispose();
            directory.Dispose();
        }
    }

    public static class IndexReader
    {
        public static bool IndexExists(string path)
        {
            using (L.Store.Directory directory = FSDirectory.Open(path))
            {
                return L.Index.DirectoryReader.IndexExists(directory);
            }
        }
    }
}

namespace Lucene.Net.Search
{
    public class Query
    {
        internal readonly L.Search.Query Inner;
        internal Query(L.Search.Query inner) { Inner = inner; }
    }

    // The engine passes no filter (null).
    public class Filter
    {
        internal readonly L.Search.Filter Inner;
        internal Filter(L.Search.Filter inner) { Inner = inner; }
    }

    public class ScoreDoc
    {
        public int doc;
    }

    public class TopDocs
    {
        public ScoreDoc[] scoreDocs;
    }

    public class IndexSearcher
    {
        readonly L.Store.Directory directory;
        readonly L.Search.IndexSearcher inner;

        public IndexSearcher(string path)
        {
            directory = FSDirectory.Open(path);
            inner = new L.Search.IndexSearcher(L.Index.DirectoryReader.Open(directory));
        }

        // One more than the highest document number in the index.
        public int MaxDoc() { return inner.IndexReader.MaxDoc; }

        // The best n hits; n must be more than 0, as in Lucene.
        public TopDocs Search(Query query, Filter filter, int n)
        {
            L.Search.ScoreDoc[] hits = inner.Search(query.Inner, filter == null ? null : filter.Inner, n).ScoreDocs;
            TopDocs results = new TopDocs { scoreDocs = new ScoreDoc[hits.Length] };
            for (int i = 0; i < hits.Length; i++)
            {
                // Only the document number is copied, so each hit's score and the total hit count
                // that 2.x TopDocs carries are dropped.
                results.scoreDocs[i] = new ScoreDoc { doc = hits[i].Doc };
            }
            return results;
        }

        public Document Doc(int n) { return new Document(inner.Doc(n)); }

        // Releases the index files that the searcher holds open.
        public void Close()
        {
            inner.IndexReader.Dispose();
            directory.Dispose();
        }
    }
}

namespace Lucene.Net.QueryParsers
{
    public class QueryParser
    {
        readonly L.QueryParsers.Classic.QueryParser inner;

        public QueryParser(string field, Analyzer analyzer)
        {
            inner = new L.QueryParsers.Classic.QueryParser(L.Util.LuceneVersion.LUCENE_48, field, analyzer.Inner);
        }

        /// <summary>
        /// A malformed query throws Lucene 4.8's classic ParseException, not the 2.x
        /// Lucene.Net.QueryParsers type.
        /// </summary>
        public Query Parse(string query) { return new Query(inner.Parse(query)); }
    }
}
