// Stand-in for Android (Mono.Android): only the types and members the web view renderer uses, doing plain work
// on this machine. External storage is the folder "ExternalStorage" in the phone's data folder (RENVALIX_DATA);
// started activities and shown progress dialogs are printed.
using System;
using System.IO;

namespace Java.Lang
{
    public class Object
    {
        readonly string text;

        public Object() { }

        Object(string text) { this.text = text; }

        public static implicit operator Object(string value) => value == null ? null : new Object(value);

        public override string ToString() => text ?? base.ToString();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }

        public string Path { get; }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Util
{
    /// <summary>Only the namespace is named by the renderer.</summary>
    public static class Log { }
}

namespace Android.Content.Res
{
    /// <summary>Only the namespace is named by the renderer.</summary>
    public class Resources : Java.Lang.Object { }
}

namespace Android.Graphics
{
    public struct Color
    {
        public static Color Transparent => new Color();
    }

    public class Bitmap : Java.Lang.Object { }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string uriString;

        Uri(string uriString) { this.uriString = uriString; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => uriString;
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearWhenTaskReset = 0x80000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action) { Action = action; }

        public Intent(string action, Android.Net.Uri uri) : this(action) { Data = uri; }

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }

        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }

        /// <summary>
        /// The flags are ignored here; Android's SetFlags stores them on the intent.
        /// </summary>
        public Intent SetFlags(ActivityFlags flags) => this;
    }

    public class Context : Java.Lang.Object
    {
        /// <summary>There is no other app here to take the intent: it is printed.</summary>
        public virtual void StartActivity(Intent intent) =>
            Console.WriteLine("[intent] " + intent.Action + " " + intent.Data + (intent.Type == null ? "" : " (" + intent.Type + ")"));
    }
}

namespace Android.App
{
    public class Application : Android.Content.Context
    {
        public static Android.Content.Context Context { get; } = new Application();
    }

    public class ProgressDialog : Java.Lang.Object
    {
        string message;

        public ProgressDialog(Android.Content.Context context) { }

        public void SetMessage(string message) { this.message = message; }

        /// <summary>
        /// Ignored here; on Android it decides whether the back key cancels the dialog.
        /// </summary>
        public void SetCancelable(bool flag) { }

        public void Show() => Console.WriteLine("[progress] " + message);

        /// <summary>
        /// Hide and Dismiss do nothing here; on Android they take the dialog off the screen.
        /// </summary>
        public void Hide() { }

        public void Dismiss() { }
    }
}

namespace Android.OS
{
    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>
        /// Each read of the two members below creates its folder here; Android returns the path
        /// whether or not the folder exists.
        /// </summary>
        static string Folder(string path) { Directory.CreateDirectory(path); return path; }

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Folder(Path.Combine(
            System.Environment.GetEnvironmentVariable("RENVALIX_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "RenvaLixData"), "ExternalStorage")));

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) =>
            new Java.IO.File(Folder(Path.Combine(ExternalStorageDirectory.Path, type)));
    }
}
