namespace PrinoVex.Archiving
{
    /// <summary>
    /// Order of the search results by received time; each name is the SQL word SearchStore appends.
    /// </summary>
    public enum SortOrder
    {
        asc,
        desc
    }
}
