// Stand-in for the company's servers: the users and news of data.json, and its state (sessions, unused activation
// codes, user tokens, profile pictures, custom e-mails, devices) kept in state.json in its data folder, written when a
// request changes it and read at start; the logged activities are kept in memory only.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace KorvexServer
{
    public class KorvexUser
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Nrp { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Fullname { get; set; }
    }

    public class KorvexNews
    {
        public int Id { get; set; }
        public string Thumb { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Author { get; set; }
        public string Published { get; set; }
    }

    public class KorvexData
    {
        public Dictionary<string, string> Realms { get; set; }
        public List<KorvexUser> Users { get; set; }
        public List<KorvexNews> News { get; set; }
    }

    public class KorvexState
    {
        readonly string outboxPath;
        readonly string statePath;
        readonly object outboxLock = new();

        public KorvexState(KorvexData data, string dataFolder)
        {
            Data = data;
            Directory.CreateDirectory(dataFolder);
            outboxPath = Path.Combine(dataFolder, "outbox.txt");
            statePath = Path.Combine(dataFolder, "state.json");
            if (File.Exists(statePath))
                JsonConvert.PopulateObject(File.ReadAllText(statePath), this);
        }

        /// <summary>Writes the state that lasts beyond one start to state.json.</summary>
        public void Save()
        {
            lock (Devices)
                File.WriteAllText(statePath, JsonConvert.SerializeObject(new { Sessions, ActivationCodes, UserTokens, ProfilePictures, CustomEmails, Devices }));
        }

        public KorvexData Data { get; }
        /// <summary>FedAuth cookie value to user name.</summary>
        public ConcurrentDictionary<string, string> Sessions { get; } = new();
        public ConcurrentDictionary<string, string> ActivationCodes { get; } = new();
        public ConcurrentDictionary<string, string> UserTokens { get; } = new();
        public ConcurrentDictionary<string, string> ProfilePictures { get; } = new();
        public ConcurrentDictionary<string, string> CustomEmails { get; } = new();
        /// <summary>User name to its devices, each "GCM:id" or "APNS:token".</summary>
        public ConcurrentDictionary<string, HashSet<string>> Devices { get; } = new();
        public ConcurrentQueue<string> Activities { get; } = new();

        public static KorvexState Load(string dataFile, string dataFolder) =>
            new KorvexState(JsonConvert.DeserializeObject<KorvexData>(File.ReadAllText(dataFile)), dataFolder);

        public KorvexUser FindUser(string username) =>
            Data.Users.FirstOrDefault(u => string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase));

        public static string NewSecret() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16));

        /// <summary>Prints a message "sent" by e-mail or SMS and appends it to outbox.txt.</summary>
        public void Send(string username, string channel, string address, string text)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}\t{username}\t{channel}\t{address}\t{text}";
            Console.WriteLine("[outbox] " + line);
            lock (outboxLock)
                File.AppendAllText(outboxPath, line + Environment.NewLine);
        }

        /// <summary>A new five-digit code for the user, which validates once.</summary>
        public string NewActivationCode(string username)
        {
            var code = ActivationCodes[username] = RandomNumberGenerator.GetInt32(10000, 100000).ToString();
            Save();
            return code;
        }

        public bool ValidateActivationCode(string username, string code)
        {
            if (string.IsNullOrEmpty(code) || !ActivationCodes.TryGetValue(username, out var expected) || expected != code
                || !ActivationCodes.TryRemove(new KeyValuePair<string, string>(username, expected)))
                return false;
            Save();
            return true;
        }

        public string TokenUser(string token) =>
            token == null ? null : UserTokens.FirstOrDefault(t => t.Value == token).Key;

        public void Log(string text)
        {
            Console.WriteLine("[activity] " + text);
            Activities.Enqueue(text);
        }
    }
}
