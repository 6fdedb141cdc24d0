/*
 * A SQLite-mapped inbox row whose computed properties split the Created string and pick a star
 * image from IsBookmarked.
 */
using System;
using SQLite;

namespace RenvaLix.Entities
{
    public class InboxItem
    {
        /// <summary>
        /// AutoIncrement lets the database assign ID on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Title { get; set; }
        public string CoverImage { get; set; }
        public string Created { get; set; }
        public DateTime CreatedDateTime { get; set; }
        /// <summary>
        /// Takes characters 0 and 1 of Created, so "ab-cde" gives "ab"; a null or empty Created
        /// gives "".
        /// </summary>
        public string CreatedDate
        {
            get
            {
                if (!string.IsNullOrEmpty(Created))
                    return Created.Substring(0, 2);

                return "";
            }
        }
        /// <summary>
        /// Takes the three characters starting at index 3, so "ab-cde" gives "cde"; Created must
        /// therefore be at least six characters long.
        /// </summary>
        public string CreatedMonth
        {
            get
            {
                if (!string.IsNullOrEmpty(Created))
                    return Created.Substring(3, 3);

                return "";
            }
        }
        public string Description { get; set; }
        public bool IsRead { get; set; }
        public bool IsBookmarked { get; set; }
        public string InboxStatus
        {
            get
            {
                return IsBookmarked ? "inbox_star_yellow.png" : "inbox_star_grey.png";
            }
        }
    }
}
