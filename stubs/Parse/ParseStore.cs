// Stands in for the Parse server's user table: a JSON file at env PARSE_STORE, else
// <persistentDataPath>/parse-store.json, shared by every profile that points at it. Also ParseException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse {
    /// <summary>
    /// Carries only a message; the Parse SDK's ParseException also has a Code giving the error
    /// kind.
    /// </summary>
    public class ParseException : Exception {
        public ParseException(string message) : base(message) { }
    }

    internal static class ParseStore {
        internal class StoredUser {
            public string Password { get; set; }
            public Dictionary<string, object> Columns { get; set; }
        }

        static string FilePath {
            get {
                var path = Environment.GetEnvironmentVariable("PARSE_STORE");
                return Path.GetFullPath(string.IsNullOrEmpty(path) ? Path.Combine(Application.persistentDataPath, "parse-store.json") : path);
            }
        }

        /// <summary>A completed task with op's answer, or a faulted one when op fails or ParseCloud.Offline is set.</summary>
        internal static Task<T> Run<T>(Func<T> op) {
            try {
                if (ParseCloud.Offline) { throw new ParseException("The network is unreachable"); }
                // op runs synchronously on the calling thread, so the task is already complete
                // when returned, unlike the SDK's network calls, which finish later.
                return Task.FromResult(op());
            } catch (Exception e) {
                return Task.FromException<T>(e);
            }
        }

        internal static Dictionary<string, StoredUser> Load() {
            if (!File.Exists(FilePath)) { return new Dictionary<string, StoredUser>(); }
            var users = JsonSerializer.Deserialize<Dictionary<string, StoredUser>>(File.ReadAllText(FilePath));
            foreach (var user in users.Values) {
                user.Columns = user.Columns.ToDictionary(c => c.Key, c => Decode((JsonElement)c.Value));
            }
            return users;
        }

        internal static void Save(Dictionary<string, StoredUser> users) {
            var encoded = users.ToDictionary(u => u.Key, u => new StoredUser {
                Password = u.Value.Password,
                Columns = u.Value.Columns.ToDictionary(c => c.Key, c => Encode(c.Value))
            });
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(encoded, new JsonSerializerOptions { WriteIndented = true }));
        }

        internal static StoredUser Find(Dictionary<string, StoredUser> users, string username) {
            StoredUser user;
            if (username == null || !users.TryGetValue(username, out user)) { throw new ParseException("Object not found"); }
            return user;
        }

        internal static ParseUser ToUser(string username, StoredUser stored) {
            return new ParseUser { Username = username, columns = new Dictionary<string, object>(stored.Columns) };
        }

        internal static string Hash(string password) {
            // Passwords are stored as the SHA-256 hex of their UTF-8 bytes (null as empty); Parse
            // Server hashes with bcrypt, so its stored hashes do not match these.
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? string.Empty)));
        }

        // Dates are kept as {"__type":"Date","iso":...} in UTC, numbers come back as long or double.
        static object Encode(object value) {
            if (value is DateTime date) {
                return new Dictionary<string, string> { { "__type", "Date" }, { "iso", date.ToUniversalTime().ToString("o") } };
            }
            return value;
        }

        static object Decode(JsonElement e) {
            switch (e.ValueKind) {
                case JsonValueKind.Number: return e.TryGetInt64(out var l) ? l : (object)e.GetDouble();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Object:
                    return DateTime.Parse(e.GetProperty("iso").GetString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                default: return null;
            }
        }
    }
}
