/*
 * NewsItem is a SQLite-mapped row, and AbstractNewsItem pairs a news ID with content text.
 */
using SQLite;
using Xamarin.Forms;

namespace RenvaLix.Entities
{
    public class NewsItem
    {
        /// <summary>
        /// This primary key has no AutoIncrement, so callers must set ID themselves.
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }
        public string Title { get; set; }
        public string CoverImage { get; set; }
        public string Description { get; set; }
        public string Modified { get; set; }
    }

    public class AbstractNewsItem
    {
        public int NewsID { get; set; }
        public string NewsContent { get; set; }
    }
}
