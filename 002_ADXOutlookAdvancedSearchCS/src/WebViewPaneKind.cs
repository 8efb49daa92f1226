namespace ADX_Outlook_Advanced_Search_CS
{
    /// <summary>
    /// The pane numbers IsPaneVisible passes to Outlook. The code names none of them yet.
    /// </summary>
    public enum WebViewPaneKind
    {
    }
}
