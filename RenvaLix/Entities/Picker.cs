/*
 * PickerString and PickerObject share the status, message and redirect envelope and differ only in
 * data: plain strings versus key-value PickerItem pairs.
 */
using System.Collections.Generic;

namespace RenvaLix.Entities
{
    /// <summary>
    /// Both key and value are strings, so any numeric key is kept as text.
    /// </summary>
    public class PickerItem
    {
        public string key { get; set; }
        public string value { get; set; }
    }

    public class PickerString
    {
        public string status { get; set; }
        public string message { get; set; }
        public string redirect_url { get; set; }
        public string redirect_formid { get; set; }
        public List<string> data { get; set; }
    }

    public class PickerObject
    {
        public string status { get; set; }
        public string message { get; set; }
        public string redirect_url { get; set; }
        public string redirect_formid { get; set; }
        public List<PickerItem> data { get; set; }
    }
}
