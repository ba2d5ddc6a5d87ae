namespace LorbeDor.Apps.Vouhcer.Printing
{
    /// <summary>
    /// How an article is laid out on its order ticket (the ViewType of an article's \t parameter);
    /// a view type this program does not know is read as Normal.
    /// </summary>
    public enum OrderTicketArticleViewType
    {
        Normal = 0
    }
}
