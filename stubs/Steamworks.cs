// Stands in for Facepunch's Steamworks: the Steam client and Steam's servers are not available here,
// so the signed-in user, other users, lobbies, chat and callbacks all live in this process, and the
// achievements are kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Steamworks.Data;

namespace Steamworks
{
    public struct SteamId
    {
        public ulong Value;
        public static implicit operator ulong(SteamId id) => id.Value;
        public static implicit operator SteamId(ulong value) => new SteamId { Value = value };
        public override string ToString() => Value.ToString();
    }

    public enum Result { OK = 1 }

    public static class SteamClient
    {
        public static bool IsValid { get; internal set; }

        /// <summary>
        /// The appid and asyncCallbacks arguments are ignored and Init always succeeds here, while
        /// Facepunch's Init hands the appid to Steam and throws when Steam cannot start.
        /// </summary>
        public static void Init(uint appid, bool asyncCallbacks = true)
        {
            SteamService.Users[SteamService.LocalId] = Environment.UserName;
            IsValid = true;
        }

        public static void Shutdown() { IsValid = false; SteamService.Pending.Clear(); }

        public static void RunCallbacks()
        {
            // Only what was queued before this call: events queued by the handlers wait for the next one.
            for (int n = SteamService.Pending.Count; n > 0 && SteamService.Pending.Count > 0; n--)
                SteamService.Pending.Dequeue()();
        }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats() => SteamClient.IsValid;
    }

    public static class SteamMatchmaking
    {
        public static event Action<Result, Lobby> OnLobbyCreated;
        public static event Action<Lobby> OnLobbyEntered;
        public static event Action<Lobby, Friend, string> OnChatMessage;
        public static event Action<Lobby, Friend> OnLobbyMemberJoined;
        public static event Action<Lobby, Friend> OnLobbyMemberLeave;

        public static LobbyQuery LobbyList => new LobbyQuery();

        public static Task<Lobby?> CreateLobbyAsync(int maxMembers = 100)
        {
            if (!SteamClient.IsValid) return Task.FromResult<Lobby?>(null);
            Lobby lobby = SteamService.NewLobby(SteamService.LocalId, maxMembers, false);
            SteamService.Current = lobby.Id;
            SteamService.Queue(() => OnLobbyCreated?.Invoke(Result.OK, lobby));
            Entered(lobby);
            return Task.FromResult<Lobby?>(lobby);
        }

        internal static void Entered(Lobby l) => SteamService.Queue(() => OnLobbyEntered?.Invoke(l));
        internal static void Chat(Lobby l, Friend f, string text) => SteamService.Queue(() => OnChatMessage?.Invoke(l, f, text));
        internal static void MemberJoined(Lobby l, Friend f) => SteamService.Queue(() => OnLobbyMemberJoined?.Invoke(l, f));
        internal static void MemberLeft(Lobby l, Friend f) => SteamService.Queue(() => OnLobbyMemberLeave?.Invoke(l, f));
    }

    public static class SteamFriends
    {
        public static event Action<Lobby, SteamId> OnGameLobbyJoinRequested;

        internal static void JoinRequested(Lobby l, SteamId from) => SteamService.Queue(() => OnGameLobbyJoinRequested?.Invoke(l, from));
    }

    public struct Friend
    {
        public SteamId Id;
        public Friend(SteamId id) { Id = id; }
        public string Name => SteamService.NameOf(Id);

        /// <summary>
        /// Here the avatar is a 64 by 64 block of one colour made from the id, not the user's
        /// picture fetched from Steam.
        /// </summary>
        public Task<AvatarImage?> GetMediumAvatarAsync()
        {
            // No avatar for a user Steam does not know; else one flat colour from the mixed bits of the id.
            if (!SteamService.Users.ContainsKey(Id)) return Task.FromResult<AvatarImage?>(null);
            ulong h = Id.Value * 0x9E3779B97F4A7C15UL;
            byte[] pixel = { (byte)(h >> 56), (byte)(h >> 48), (byte)(h >> 40), 255 };
            byte[] data = Enumerable.Repeat(pixel, 64 * 64).SelectMany(b => b).ToArray();
            return Task.FromResult<AvatarImage?>(new AvatarImage { Width = 64, Height = 64, Data = data });
        }
    }

    internal sealed class LobbyState
    {
        public ulong Owner;
        public int Max;
        public bool Public, Joinable;
        public readonly List<ulong> Members = new List<ulong>();
    }

    // Not Steam's API: what other users do, for the console host and the tests.
    public static class SteamService
    {
        internal const ulong LocalId = 76561190000000001;
        const ulong FirstLobbyId = 109775240000000001;
        internal static readonly Dictionary<ulong, string> Users = new Dictionary<ulong, string>();
        internal static readonly Dictionary<ulong, LobbyState> Lobbies = new Dictionary<ulong, LobbyState>();
        internal static readonly Queue<Action> Pending = new Queue<Action>();
        internal static ulong Current; // the lobby the signed-in user entered last
        static ulong nextUser = LocalId + 1, nextLobby = FirstLobbyId;

        public static Lobby OpenLobby(string userName) => NewLobby(User(userName), 6, true);

        public static void Join(string userName)
        {
            ulong id = User(userName);
            if (!LocalLobby(out Lobby lobby, out LobbyState s) || s.Members.Contains(id)) return;
            if (s.Members.Count >= s.Max) { UnityEngine.Debug.Log("Steam: the lobby is full."); return; }
            s.Members.Add(id);
            SteamMatchmaking.MemberJoined(lobby, new Friend(id));
        }

        public static void Leave(string userName)
        {
            ulong id = User(userName);
            if (!LocalLobby(out Lobby lobby, out LobbyState s) || !s.Members.Remove(id)) return;
            if (s.Owner == id) s.Owner = s.Members[0];
            SteamMatchmaking.MemberLeft(lobby, new Friend(id));
        }

        public static void Say(string userName, string text)
        {
            if (LocalLobby(out Lobby lobby, out _)) SteamMatchmaking.Chat(lobby, new Friend(User(userName)), text);
        }

        public static void Invite(string userName)
        {
            ulong id = User(userName);
            ulong lobbyId = Lobbies.FirstOrDefault(p => p.Value.Members.Contains(id)).Key;
            Lobby lobby = lobbyId != 0 ? new Lobby(lobbyId) : OpenLobby(userName);
            SteamFriends.JoinRequested(lobby, id);
        }

        public static void Reset()
        {
            Users.Clear(); Lobbies.Clear(); Pending.Clear();
            Current = 0; nextUser = LocalId + 1; nextLobby = FirstLobbyId;
            SteamClient.IsValid = false;
        }

        internal static void Queue(Action a) => Pending.Enqueue(a);
        internal static string NameOf(ulong id) => Users.TryGetValue(id, out string name) ? name : "[unknown]";

        internal static Lobby NewLobby(ulong owner, int max, bool open)
        {
            var s = new LobbyState { Owner = owner, Max = max, Public = open, Joinable = open };
            s.Members.Add(owner);
            Lobbies[nextLobby] = s;
            return new Lobby(nextLobby++);
        }

        static ulong User(string name)
        {
            ulong id = Users.FirstOrDefault(p => p.Key != LocalId && p.Value == name).Key;
            if (id != 0) return id;
            Users[nextUser] = name;
            return nextUser++;
        }

        static bool LocalLobby(out Lobby lobby, out LobbyState s)
        {
            lobby = new Lobby(Current);
            if (Lobbies.TryGetValue(Current, out s) && s.Members.Contains(LocalId)) return true;
            UnityEngine.Debug.Log("Steam: the signed-in user is not in a lobby.");
            return false;
        }
    }
}

namespace Steamworks.Data
{
    public struct Lobby
    {
        public SteamId Id { get; }
        internal Lobby(ulong id) { Id = id; }

        LobbyState State => SteamService.Lobbies.TryGetValue(Id, out LobbyState s) ? s : null;
        public Friend Owner => new Friend(State?.Owner ?? 0);
        public IEnumerable<Friend> Members => (State?.Members ?? new List<ulong>()).Select(m => new Friend(m)).ToArray();

        /// <summary>
        /// Here Join gives a plain Task that is already complete and reports no failure, where
        /// Facepunch's Join waits for Steam and gives a RoomEnter result.
        /// </summary>
        public Task Join()
        {
            LobbyState s = State;
            bool member = s != null && s.Members.Contains(SteamService.LocalId);
            if (SteamClient.IsValid && s != null && (member || s.Members.Count < s.Max))
            {
                if (!member) s.Members.Add(SteamService.LocalId);
                SteamService.Current = Id;
                SteamMatchmaking.Entered(this);
            }
            return Task.CompletedTask;
        }

        public void Leave()
        {
            LobbyState s = State;
            if (s == null || !s.Members.Remove(SteamService.LocalId)) return;
            if (s.Members.Count == 0) SteamService.Lobbies.Remove(Id);
            else if (s.Owner == SteamService.LocalId) s.Owner = s.Members[0];
            if (SteamService.Current == Id) SteamService.Current = 0;
        }

        public bool SendChatString(string text)
        {
            LobbyState s = State;
            if (s == null || !s.Members.Contains(SteamService.LocalId)) return false;
            SteamMatchmaking.Chat(this, new Friend(SteamService.LocalId), text);
            return true;
        }

        public void SetPublic() { LobbyState s = State; if (s != null) s.Public = true; }

        public bool SetJoinable(bool b) { LobbyState s = State; if (s != null) s.Joinable = b; return s != null; }
    }

    public struct LobbyQuery
    {
        int slots;

        public LobbyQuery WithSlotsAvailable(int n) => new LobbyQuery { slots = n };

        /// <summary>
        /// With no matching lobby this gives an empty array, whereas Facepunch's RequestAsync gives
        /// null.
        /// </summary>
        public Task<Lobby[]> RequestAsync()
        {
            int n = slots;
            return Task.FromResult(SteamService.Lobbies
                .Where(p => p.Value.Public && p.Value.Joinable && p.Value.Max - p.Value.Members.Count >= n)
                .Select(p => new Lobby(p.Key)).ToArray());
        }
    }

    public struct Achievement
    {
        readonly string name;
        public Achievement(string name) { this.name = name; }

        static string FilePath => Path.Combine(UnityEngine.Application.persistentDataPath, "steam_achievements.txt");

        static List<string> Unlocked() =>
            File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Trim()).Where(l => l.Length > 0).ToList() : new List<string>();

        static void Save(List<string> ids) { Directory.CreateDirectory(Path.GetDirectoryName(FilePath)); File.WriteAllLines(FilePath, ids); }

        public bool State => SteamClient.IsValid && Unlocked().Contains(name);

        /// <summary>
        /// The apply argument is ignored: the unlock is written to the file at once, while
        /// Facepunch's Trigger stores the stats to Steam only when apply is true.
        /// </summary>
        public void Trigger(bool apply = true)
        {
            if (!SteamClient.IsValid) return;
            List<string> ids = Unlocked();
            if (!ids.Contains(name)) { ids.Add(name); Save(ids); }
        }

        public void Clear()
        {
            if (!SteamClient.IsValid) return;
            List<string> ids = Unlocked();
            if (ids.Remove(name)) Save(ids);
        }
    }

    public struct AvatarImage { public uint Width, Height; public byte[] Data; }
}
