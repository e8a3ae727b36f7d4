namespace TelleLio.AndroidAdmin
{
    /// <summary>
    /// One entry of the drawer menu: its text and the page id it opens.
    /// </summary>
    public class MenuItem
    {
        public string Title { get; set; }
        public int Id { get; set; }

        public MenuItem(string pTitle, int pId)
        {
            this.Title = pTitle;
            this.Id = pId;
        }
    }
}
