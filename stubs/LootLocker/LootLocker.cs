// Stand-in for the LootLocker SDK (namespaces LootLocker and LootLocker.Requests) and its
// server: white-label accounts and logins, sessions with player ids and names, and asset
// candidates whose attached files are copied into a folder of its own and served as file:// URLs.
// The server's state and a remembered login are kept as JSON in that folder and read back after
// a start. Every answer is computed from what was sent before, and at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LootLocker.LootLockerEnums
{
    public enum FilePurpose { primary_thumbnail, file }
}

namespace LootLocker.Requests
{
    using LootLocker.LootLockerEnums;

    public class LootLockerResponse
    {
        public bool success;
        public string Error;
        public override string ToString() => success ? "success" : Error;
    }

    public class LootLockerWhiteLabelLoginResponse : LootLockerResponse { }
    public class LootLockerSessionResponse : LootLockerResponse { public int player_id; }
    public class LootLockerPlayerNameResponse : LootLockerResponse { public string name; }
    public class LootLockerUserGenerateContentResponse : LootLockerResponse { public int asset_candidate_id; }
    public class LootLockerFile { public string url; public string name; public FilePurpose purpose; }
    public class LootLockerAssetCandidate { public int created_by_player_id; }
    public class LootLockerCommonAsset { public int id; public string name; public LootLockerFile[] files; public LootLockerAssetCandidate asset_candidate; }
    public class LootLockerGetAssetListResponse : LootLockerResponse { public LootLockerCommonAsset[] assets; }
    public class PlayerNameWithIDs { public ulong player_id; public string name; }
    public class PlayerNameLookupResponse : LootLockerResponse { public PlayerNameWithIDs[] players; }

    public static class LootLockerSDKManager
    {
        class Account { public string email, password, name = ""; public int id; }
        class Candidate { public int id, creator; public string name; public bool completed; public List<LootLockerFile> files = new List<LootLockerFile>(); }

        /// <summary>The server's state, with its files in a folder of its own beside the game's data.</summary>
        class Server
        {
            [JsonIgnore] public string folder;
            [JsonIgnore] public int start;
            public List<Account> accounts = new List<Account>();
            public List<Candidate> candidates = new List<Candidate>();
            public List<Candidate> assets = new List<Candidate>();
            public Account remembered;
            [JsonIgnore] public Account loggedIn, session;
        }

        static Server server;
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, ReferenceHandler = ReferenceHandler.Preserve };

        /// <summary>The server of the current data folder: another folder is another server, and a start reads it again.</summary>
        static Server Current
        {
            get
            {
                string folder = Path.Combine(UnityEngine.Application.persistentDataPath, "LootLocker Server");
                if (server?.folder != folder || server.start != UnityEngine.Engine.starts)
                {
                    string file = Path.Combine(folder, "server.json");
                    server = File.Exists(file) ? JsonSerializer.Deserialize<Server>(File.ReadAllText(file), json) : new Server();
                    server.folder = folder;
                    server.start = UnityEngine.Engine.starts;
                }
                return server;
            }
        }

        /// <summary>Writes the server's state after a change.</summary>
        static void Save()
        {
            Directory.CreateDirectory(Current.folder);
            File.WriteAllText(Path.Combine(Current.folder, "server.json"), JsonSerializer.Serialize(Current, json));
        }

        static List<Account> accounts => Current.accounts;
        static List<Candidate> candidates => Current.candidates;
        static List<Candidate> assets => Current.assets;
        static Account loggedIn { get => Current.loggedIn; set => Current.loggedIn = value; }
        static Account remembered { get => Current.remembered; set => Current.remembered = value; }
        static Account session { get => Current.session; set => Current.session = value; }

        static T Fail<T>(string error) where T : LootLockerResponse, new() => new T { success = false, Error = error };

        public static void WhiteLabelSignUp(string email, string password, Action<LootLockerResponse> onComplete)
        {
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                onComplete(Fail<LootLockerResponse>("email and password are required"));
            else if (accounts.Any(a => a.email == email))
                onComplete(Fail<LootLockerResponse>("an account with this email exists"));
            else
            {
                accounts.Add(new Account { email = email, password = password, id = accounts.Count + 1 });
                Save();
                onComplete(new LootLockerResponse { success = true });
            }
        }

        public static void WhiteLabelLogin(string email, string password, Action<LootLockerWhiteLabelLoginResponse> onComplete) =>
            WhiteLabelLogin(email, password, false, onComplete);

        /// <summary>remember keeps the login for CheckWhiteLabelSession.</summary>
        public static void WhiteLabelLogin(string email, string password, bool remember, Action<LootLockerWhiteLabelLoginResponse> onComplete)
        {
            Account account = accounts.Find(a => a.email == email && a.password == password);
            if (account == null)
            {
                onComplete(Fail<LootLockerWhiteLabelLoginResponse>("wrong email or password"));
                return;
            }
            loggedIn = account;
            remembered = remember ? account : null;
            Save();
            onComplete(new LootLockerWhiteLabelLoginResponse { success = true });
        }

        /// <summary>True when a remembered login can start a session.</summary>
        public static void CheckWhiteLabelSession(Action<bool> onComplete)
        {
            loggedIn = remembered ?? loggedIn;
            onComplete(remembered != null);
        }

        public static void StartWhiteLabelSession(Action<LootLockerSessionResponse> onComplete)
        {
            session = loggedIn;
            onComplete(session == null ? Fail<LootLockerSessionResponse>("not logged in") : new LootLockerSessionResponse { success = true, player_id = session.id });
        }

        public static void SetPlayerName(string name, Action<LootLockerPlayerNameResponse> onComplete)
        {
            if (session == null) { onComplete(Fail<LootLockerPlayerNameResponse>("no session")); return; }
            session.name = name;
            Save();
            onComplete(new LootLockerPlayerNameResponse { success = true, name = name });
        }

        public static void GetPlayerName(Action<LootLockerPlayerNameResponse> onComplete) =>
            onComplete(session == null ? Fail<LootLockerPlayerNameResponse>("no session") : new LootLockerPlayerNameResponse { success = true, name = session.name });

        public static void LookupPlayerNamesByPlayerIds(ulong[] playerIds, Action<PlayerNameLookupResponse> onComplete)
        {
            Account[] found = playerIds.Select(id => accounts.Find(a => (ulong)a.id == id)).ToArray();
            if (session == null || found.Contains(null)) onComplete(Fail<PlayerNameLookupResponse>("unknown player"));
            else onComplete(new PlayerNameLookupResponse { success = true, players = found.Select(a => new PlayerNameWithIDs { player_id = (ulong)a.id, name = a.name }).ToArray() });
        }

        public static void WhiteLabelRequestPassword(string email, Action<LootLockerResponse> onComplete) =>
            onComplete(accounts.Any(a => a.email == email) ? new LootLockerResponse { success = true } : Fail<LootLockerResponse>("no account with this email"));

        /// <summary>Ends the session and forgets the login.</summary>
        public static void EndSession(Action<LootLockerResponse> onComplete)
        {
            if (session == null) { onComplete(Fail<LootLockerResponse>("no session")); return; }
            session = null;
            loggedIn = null;
            remembered = null;
            Save();
            onComplete(new LootLockerResponse { success = true });
        }

        public static void CreatingAnAssetCandidate(string name, Action<LootLockerUserGenerateContentResponse> onComplete)
        {
            if (session == null) { onComplete(Fail<LootLockerUserGenerateContentResponse>("no session")); return; }
            var candidate = new Candidate { id = candidates.Count + 1, name = name, creator = session.id };
            candidates.Add(candidate);
            Save();
            onComplete(new LootLockerUserGenerateContentResponse { success = true, asset_candidate_id = candidate.id });
        }

        /// <summary>Copies the file into the server's folder; a missing file fails.</summary>
        public static void AddingFilesToAssetCandidates(int assetCandidateID, string filePath, string fileName, FilePurpose filePurpose, Action<LootLockerUserGenerateContentResponse> onComplete)
        {
            Candidate candidate = candidates.Find(c => c.id == assetCandidateID && c.creator == session?.id && !c.completed);
            if (candidate == null || !File.Exists(filePath))
            {
                onComplete(Fail<LootLockerUserGenerateContentResponse>(candidate == null ? "no such asset candidate" : "file not found: " + filePath));
                return;
            }
            string folder = Path.Combine(Current.folder, candidate.id.ToString());
            Directory.CreateDirectory(folder);
            string stored = Path.Combine(folder, candidate.files.Count + "_" + Path.GetFileName(fileName));
            File.Copy(filePath, stored, true);
            candidate.files.Add(new LootLockerFile { url = new Uri(stored).AbsoluteUri, name = fileName, purpose = filePurpose });
            Save();
            onComplete(new LootLockerUserGenerateContentResponse { success = true, asset_candidate_id = candidate.id });
        }

        /// <summary>A completed candidate becomes a listed asset.</summary>
        public static void UpdatingAnAssetCandidate(int assetId, bool isCompleted, Action<LootLockerUserGenerateContentResponse> onComplete)
        {
            Candidate candidate = candidates.Find(c => c.id == assetId && c.creator == session?.id && !c.completed);
            if (candidate == null) { onComplete(Fail<LootLockerUserGenerateContentResponse>("no such asset candidate")); return; }
            candidate.completed = isCompleted;
            if (isCompleted) assets.Add(candidate);
            Save();
            onComplete(new LootLockerUserGenerateContentResponse { success = true, asset_candidate_id = candidate.id });
        }

        /// <summary>The first assets in upload order.</summary>
        public static void GetAssetListWithCount(int assetCount, Action<LootLockerGetAssetListResponse> onComplete)
        {
            if (session == null) { onComplete(Fail<LootLockerGetAssetListResponse>("no session")); return; }
            onComplete(new LootLockerGetAssetListResponse
            {
                success = true,
                assets = assets.Take(assetCount).Select(c => new LootLockerCommonAsset
                {
                    id = c.id,
                    name = c.name,
                    files = c.files.ToArray(),
                    asset_candidate = new LootLockerAssetCandidate { created_by_player_id = c.creator }
                }).ToArray()
            });
        }
    }
}
