namespace Else.ViewModel.Framework 
{
    /// <summary>
    /// Art der Änderung einer Collection von View-Items.
    /// </summary>
    public enum NotifyVMICollectionChangedAction
    {
        /// <summary>
        /// Values 0 to 4 match NotifyCollectionChangedAction member for member, so a cast between
        /// them keeps the meaning.
        /// </summary>
        Add = 0,
        Remove = 1,
        Replace = 2,
        Move = 3,
        Reset = 4,
        /// <summary>
        /// No counterpart in NotifyCollectionChangedAction, so casting 5 to it gives an undefined
        /// value.
        /// </summary>
        ItemModified = 5,
    }

    /// <summary>
    /// Art der Änderung einer Collection von View-Models.
    /// </summary>
    public enum NotifyVMMCollectionChangedAction
    {
        Add = 0,
        Remove = 1,
        Replace = 2,
        Move = 3,
        Reset = 4,
        /// <summary>
        /// Same numbering as ItemModified, so both action enums share 0 to 5.
        /// </summary>
        ModelModified = 5,
    }

    public delegate void VMICollectionChangedEventHandler(object sender, NotifyVMICollectionChangedEventArgs e);

    public delegate void VMMCollectionChangedEventHandler(object sender, NotifyVMMCollectionChangedEventArgs e);
}
