/*
 * Collects search criteria for archived items: a date range kept as strings, folders to include or
 * exclude, categories and a search text. Each Add or Set method stores its value and raises the
 * matching Is...Set flag, so a consumer can tell which criteria were given without inspecting the
 * values. The constructor must run first, since it creates the three lists the Add methods append
 * to.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PrinoVex.Archiving
{
    public class Filter
    {
        /// <summary>
        /// Date bounds are stored exactly as given; nothing here parses or validates their format.
        /// </summary>
        public string From;
        public string To;
        public List<string> IncludeFolders;
        public List<string> ExcludeFolders;
        public List<string> Categories;
        public bool IsFromDateSet;
        public bool IsToDateSet;
        public bool IsIncludeFolderSet;
        public bool IsExcludeFolderSet;
        public bool IsCategorySet;
        /// <summary>
        /// Search text; null after construction means none was supplied.
        /// </summary>
        public string ToBeSearched;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddIncludeFolder(string folderName)
        {
            // Duplicate names are appended again, since no membership check is made.
            this.IncludeFolders.Add(folderName);
            this.IsIncludeFolderSet = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearIncludeFolder()
        {
            this.IncludeFolders.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearExcludeFolder()
        {
            this.ExcludeFolders.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddExcludeFolder(string folderName)
        {
            this.ExcludeFolders.Add(folderName);
            this.IsExcludeFolderSet = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddCategories(string category)
        {
            this.Categories.Add(category);
            this.IsCategorySet = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFromDate(string fromDate)
        {
            this.From = fromDate;
            this.IsFromDateSet = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetToDate(string toDate)
        {
            this.To = toDate;
            this.IsToDateSet = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Filter()
        {
            // Lists start empty rather than null, so the Add methods work and consumers can
            // iterate without null checks.
            this.IncludeFolders = new List<string>();
            this.ExcludeFolders = new List<string>();
            this.Categories = new List<string>();
            this.IsFromDateSet = false;
            this.IsToDateSet = false;
            this.IsIncludeFolderSet = false;
            this.IsExcludeFolderSet = false;
            this.IsCategorySet = false;
            this.ToBeSearched = null;
        }
    }
}
