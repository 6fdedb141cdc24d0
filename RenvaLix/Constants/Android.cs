namespace RenvaLix.Constants
{
    public static class Android
    {
        // for android push notification
        public static string ANDROID_SENDER_ID = "YOUR_GCM_SENDER_ID";
    }
}
