/*
 * Row model for a selectable list, holding an id, a title, an optional description and image, and
 * a selection flag.
 */
using Android.Graphics.Drawables;

namespace TelleLio.AndroidAdmin.Domain
{
    public class SelectListItem
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public Drawable Image { get; set; }
        public string ImageFileName { get; set; }
        public bool Selected { get; set; }

        /// <summary>
        /// Every new item starts unselected; an omitted image file name becomes an empty string,
        /// while an omitted description or image stays null.
        /// </summary>
        public SelectListItem(
            long pId,
            string pTitle,
            string pDesc = null,
            Drawable pImage = null,
            string pImageFileName = "")
        {
            Id = pId;
            Title = pTitle;
            Description = pDesc;
            Image = pImage;
            ImageFileName = pImageFileName;
            Selected = false;
        }
    }
}
