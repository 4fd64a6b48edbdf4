using MudBlazor;

namespace Brasatra.RMS.App.Client.ViewModel.Connection
{
    /// <summary>
    /// Rms Property Group Tree Item which is used for TreeView
    /// </summary>
    public class RmsGroupTreeItem
    {
        public RmsGroupTreeItem(int id, string title)
        {
            Id = id;
            Title = title;
            // The prefix keeps group keys apart from plain property ids when both share one tree;
            // id 5 gives "GRP-5".
            GroupId = $"GRP-{id}";
            // Starts empty, so a new item reports CanExpand false until children are added.
            TreeItems = [];
        }

        /// <summary>
        /// Group id or property id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Display title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Id prefixed with "GRP-"
        /// </summary>
        public string GroupId { get; set; }

        /// <summary>
        /// Contains child items if item is a group
        /// </summary>
        public HashSet<TreeItemData<RmsGroupTreeItem>> TreeItems { get; set; }

        /// <summary>
        /// If TreeItem can expand
        /// </summary>
        public bool CanExpand => TreeItems.Count > 0;
    }
}
