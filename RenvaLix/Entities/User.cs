/*
 * UserCookies holds one static CookieContainer shared by the whole process. UserInfo wraps a Data
 * record in the usual status envelope, and User holds only a name.
 */
using System.Net;
using Xamarin.Forms;

namespace RenvaLix.Entities
{
    public class UserCookies
    {
        /// <summary>
        /// Created once when the type initializes and never replaced in this code.
        /// </summary>
        public static CookieContainer CookieContainer = new CookieContainer();
    }

    public class UserInfo
    {
        public string status { get; set; }
        public string message { get; set; }
        public string redirect_url { get; set; }
        public string redirect_formid { get; set; }
        public Data data { get; set; }
    }

    public class Data
    {
        public string Nrp { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string UserTempFolder { get; set; }
    }

    public class User
    {
        public string vnama { get; set; }
    }
}
