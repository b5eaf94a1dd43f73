// Stands in for the Parse SDK's ParseCloud and the game's Cloud Code: each function the game calls
// is computed from the user store (ParseStore) for the current user.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Parse {
    public static class ParseCloud {
        const int MaxTicket = 5, TopRanks = 15, NearestOpponents = 5;

        /// <summary>Set by a test: every call to the server fails as with no network.</summary>
        internal static bool Offline;

        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters) {
            return ParseStore.Run(() => {
                var result = Call(name, parameters);
                return result == null || result is T ? (T)result : (T)Convert.ChangeType(result, typeof(T), CultureInfo.InvariantCulture);
            });
        }

        static object Call(string name, IDictionary<string, object> args) {
            var users = ParseStore.Load();
            if (name == "GetServerTime") { return DateTime.UtcNow; }
            if (name == "HasRegistered") { return users.ContainsKey((string)args["username"]); }

            var me = ParseStore.Find(users, ParseUser.CurrentUser?.Username).Columns;
            var others = users.Where(u => u.Value.Columns != me).ToList();
            Func<KeyValuePair<string, ParseStore.StoredUser>, long> points = u => Convert.ToInt64(u.Value.Columns["point"]);
            var myPoints = Convert.ToInt64(me["point"]);
            switch (name) {
                case "FindOpponent": // a user with medals, at random among the nearest to the caller's medals
                    var near = others.Where(u => points(u) > 0).OrderBy(u => Math.Abs(points(u) - myPoints)).Take(NearestOpponents).ToList();
                    return near.Count == 0 ? null : ToUser(near[UnityEngine.Random.Range(0, near.Count)]);
                case "FindRandomOpponent": // any other user; the caller when alone
                    if (others.Count == 0) { others = users.ToList(); }
                    return ToUser(others[UnityEngine.Random.Range(0, others.Count)]);
                case "TryBattle": // spends a ticket and keeps the team the opponents will meet
                    var ticket = Convert.ToInt64(me["ticket"]);
                    if (ticket <= 0) { return false; }
                    me["ticket"] = ticket - 1;
                    me["formation"] = args["formation"];
                    me["bonus"] = args["bonus"];
                    ParseStore.Save(users);
                    return true;
                case "Win":
                case "Lose": // medals by the rival's power (1 higher, 0 equal, -1 lower), as InGamePVPResultAnimation shows
                    var win = name == "Win";
                    var gained = new Dictionary<int, int> { { 1, win ? 10 : 3 }, { 0, win ? 7 : 2 }, { -1, win ? 5 : 1 } };
                    gained.TryGetValue(Convert.ToInt32(args["power"]), out var gain);
                    me["point"] = myPoints + gain;
                    var count = name.ToLowerInvariant();
                    me[count] = Convert.ToInt64(me[count]) + 1;
                    ParseStore.Save(users);
                    return me["point"].ToString();
                case "GetRank":
                    return 1 + others.Count(u => points(u) > myPoints);
                case "GetTopRanks":
                    return users.OrderByDescending(points).Take(TopRanks).Select(u => (object)ToUser(u)).ToList();
                case "RefreshTicket": // bought with sapphires
                    me["ticket"] = (long)MaxTicket;
                    ParseStore.Save(users);
                    return me["ticket"].ToString();
                case "SyncTicket": // the tickets come back on the first call after the UTC day of lastTicket
                    if (((DateTime)me["lastTicket"]).ToUniversalTime().Date >= DateTime.UtcNow.Date) { return false; }
                    me["ticket"] = (long)MaxTicket;
                    me["lastTicket"] = DateTime.UtcNow;
                    ParseStore.Save(users);
                    return true;
            }
            throw new ParseException("Invalid function: " + name);
        }

        static ParseUser ToUser(KeyValuePair<string, ParseStore.StoredUser> user) {
            return ParseStore.ToUser(user.Key, user.Value);
        }
    }
}
