/*
 * Builds each web-service endpoint by appending a method name to WebServiceUrl, which itself rests
 * on WebServiceBaseUrl. When the KORVEX_SERVER environment variable is present, it replaces the
 * default host for both the service and the portal. The properties re-read the variable on each
 * access. The static fields below compute their value once, when the class is first initialized.
 */
namespace RenvaLix.Constants
{
    public static class WebServiceUrls
    {
        /// <summary>
        /// The two home-realm addresses are fixed and do not follow KORVEX_SERVER.
        /// </summary>
        public static string DomainName1HomeRealm
        {
            get { return "http://auth-int.korvex.example/adfs/services/trust"; }
        }

        public static string DomainName2HomeRealm
        {
            get { return "http://auth-ext.korvex.example/adfs/services/trust"; }
        }

        /// <summary>
        /// Both addresses move to the server named by the environment variable KORVEX_SERVER when
        /// it is set.
        /// </summary>
        public static string PortalUrl
        {
            // The variable's value is used as given and b2eqa/ is appended directly. A value
            // ending in a slash yields a separate segment; one without it runs b2eqa/ straight
            // onto the last character.
            get { return System.Environment.GetEnvironmentVariable("KORVEX_SERVER") is string server ? server + "b2eqa/" : "https://portal.korvex.example/b2eqa/"; }
        }

        public static string WebServiceBaseUrl
        {
            // This value is used whole as the base, so it needs to end with a slash for the paths
            // below to form separate segments.
            get { return System.Environment.GetEnvironmentVariable("KORVEX_SERVER") ?? "https://mobile.korvex.example/"; }
        }

        /// <summary>
        /// Every endpoint derives from this; for example, GetUserInfo becomes the base URL followed
        /// by ESSServices/KorvexWebService.asmx/GetUserInfo.
        /// </summary>
        public static string WebServiceUrl
        {
            get { return WebServiceBaseUrl + "ESSServices/KorvexWebService.asmx/"; }
        }

        /// <summary>
        /// Each property from here down rebuilds its string from WebServiceUrl on every read.
        /// </summary>
        public static string WebServiceGetCurrentServerDateTime
        {
            get { return WebServiceUrl + "GetCurrentServerDateTime"; }
        }

        public static string WebServiceGetActivationCodeUrl
        {
            get { return WebServiceUrl + "GetActivationCode"; }
        }

        public static string WebServiceValidateActivationCodeUrl
        {
            get { return WebServiceUrl + "ValidateActivationCode"; }
        }

        public static string WebServiceGetTOTPSecretCodeUrl
        {
            get { return WebServiceUrl + "GetTOTPSecretCode"; }
        }

        public static string WebServiceValidateTOTPSecretCodeUrl
        {
            get { return WebServiceUrl + "ValidateTOTPSecretCode"; }
        }

        public static string WebServiceSaveCustomEmailUrl
        {
            get { return WebServiceUrl + "SaveCustomEmail"; }
        }

        public static string WebServiceGetActivationCodeCustomEmailUrl
        {
            get { return WebServiceUrl + "GetActivationCodeCustomEmail"; }
        }

        /// <summary>
        /// From here on the URLs are static fields, so they capture WebServiceUrl once at type
        /// initialization. Changing KORVEX_SERVER afterwards affects the properties above but not
        /// these.
        /// </summary>
        public static string WebServiceUrlGetUserInfo = WebServiceUrl + "GetUserInfo";

        public static string WebServiceUrlGetCustomEmail = WebServiceUrl + "GetCustomEmail";

        public static string WebServiceUrlGetEmployeeInfo = WebServiceUrl + "GetEmployeeInfo";

        public static string WebServiceUrlGetAllNews = WebServiceUrl + "GetAllNews";

        public static string WebServiceUrlGetLeaves = WebServiceUrl + "GetLeaves";

        public static string WebServiceUrlGetApprovedEmployeeInfo = WebServiceUrl + "GetApprovedEmployeeInfo";

        public static string WebServiceUrlGetTemporaryEmployeeInfo = WebServiceUrl + "GetTempEmployeeInfo";

        public static string WebServiceUrlRegisterAPNS = WebServiceUrl + "RegisterAPNSDevice";

        public static string WebServiceUrlRegisterGCM = WebServiceUrl + "RegisterGCMDevice";

        public static string WebServiceUrlUnRegisterAPNS = WebServiceUrl + "UnregisterAPNSDevice";

        public static string WebServiceUrlUnRegisterGCM = WebServiceUrl + "UnregisterGCMDevice";

        public static string WebServiceUrlAddUserToken = WebServiceUrl + "AddUserToken";

        public static string WebServiceUrlAddLogNews = WebServiceUrl + "AddLogNews";
        public static string WebServiceUrlAddLogLeaves = WebServiceUrl + "AddLogLeave";
        public static string WebServiceUrlAddLoginLog = WebServiceUrl + "AddLogLogin";
        public static string WebServiceUrlAddPersonalDataLog = WebServiceUrl + "AddLogProfile";

        public static string WebServiceUrlAddLogActivities = WebServiceUrl + "AddLogActivities";

        public static string WebServiceUrlEditPersonalData = WebServiceUrl + "SetEmployeeInfo";

        public static string WebServiceUrlImageNews = WebServiceUrl + "GetNewsImage";

        public static string WebServiceUrlDownloadAttachment = WebServiceUrl + "DownloadFile";

        public static string WebServiceUrlGetTokenUser = WebServiceUrl + "GetUserToken";

        public static string WebServiceUrlGetPicture = WebServiceUrl + "GetUserProfilePicture";

        public static string WebServiceUrlUploadPicture = WebServiceUrl + "SetUserProfilePicture";
    }
}
