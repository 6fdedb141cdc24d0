/*
 * A news record stored through SQLite with id as primary key; published is kept as a string, and
 * publishedDate as a separate DateTime column.
 */
using Newtonsoft.Json;
using SQLite;

namespace RenvaLix.Entities
{
    public class DetailNewsItem
    {
        [PrimaryKey]
		public int id { get; set; }
		 
		public string thumb { set; get; }

		public string title { set; get; }

		public string content { set; get; }

		public string author{ set; get; }

		public string published{ set; get; }

		public string description { set; get; }

		public System.DateTime publishedDate
		{
			get;
			set;
		}
    }
}
