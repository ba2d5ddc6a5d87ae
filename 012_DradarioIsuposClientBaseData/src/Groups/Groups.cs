/*
 * Plain data holders for product groups. Each Group points to its parent through ParentId and
 * carries display settings and attached files. GroupsInformation bundles the group list with the
 * quick-button start ids and the image files in use.
 */
using Dradario.Isupos.Client.Base.Data.WebAPI;
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Groups
{
    public class Group
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public Boolean IsQuickButton { get; set; }
        public int DisplayOrder { get; set; }
        public List<ProductFile> Files { get; set; }
    }

    public class GroupsInformation
    {
        public List<string> QuickButtonStart { get; set; }
        public List<Group> Groups { get; set; }
        public List<ButtonImageFileInformation> UsedImageFiles { get; set; }

        /// <summary>
        /// Every list starts empty rather than null, so callers can add items straight away without
        /// a null check.
        /// </summary>
        public GroupsInformation()
        {
            Groups = new List<Group>();
            QuickButtonStart = new List<string>();
            UsedImageFiles = new List<ButtonImageFileInformation>();
        }
    }

    public class ButtonImageFileInformation
    {
        public string Id { get; set; }
        public DateTime LastAccess { get; set; }
    }


}
