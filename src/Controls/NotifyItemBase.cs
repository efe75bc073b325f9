namespace Close.Controls
{
    /// <summary>
    /// Base of the items shown in the level and game lists; NotifyList sets List when the item is
    /// added to it.
    /// </summary>
    public abstract class NotifyItemBase
    {
        public NotifyList List { get; set; }
    }
}
