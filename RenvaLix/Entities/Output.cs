/*
 * Output carries a status, a message and a list of ErrorField entries; ErrorField uses public
 * fields rather than properties.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace RenvaLix.Entities
{
    public class ErrorField
    {
        public string f;
        public string m;
    }
    public class Output
    {
        public string status { get; set; }
        public string message { get; set; }
        public List<ErrorField> error_fields { get; set; }
    }
}
