// Stands in for the Parse SDK's ParseUser: sign-up, log-in and the current user, kept in ParseStore.
using System.Threading.Tasks;

namespace Parse {
    public class ParseUser : ParseObject {
        public string Username { internal get; set; }
        public string Password { internal get; set; }

        public static ParseUser CurrentUser { get; private set; }

        /// <summary>Fails when the user name is taken; else stores the user and logs it in.</summary>
        public Task SignUpAsync() {
            return ParseStore.Run(() => {
                var users = ParseStore.Load();
                if (users.ContainsKey(Username)) { throw new ParseException("Username " + Username + " already taken"); }
                users[Username] = new ParseStore.StoredUser { Password = ParseStore.Hash(Password), Columns = columns };
                ParseStore.Save(users);
                columns = ParseStore.Load()[Username].Columns;
                return CurrentUser = this;
            });
        }

        public static Task<ParseUser> LogInAsync(string username, string password) {
            return ParseStore.Run(() => {
                ParseStore.StoredUser stored;
                if (!ParseStore.Load().TryGetValue(username, out stored) || stored.Password != ParseStore.Hash(password)) {
                    throw new ParseException("Invalid login parameters");
                }
                return CurrentUser = ParseStore.ToUser(username, stored);
            });
        }

        public static void LogOut() {
            CurrentUser = null;
        }
    }
}
