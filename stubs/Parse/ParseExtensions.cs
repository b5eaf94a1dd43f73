// Stands in for the Parse SDK's ParseExtensions: FetchAsync reloads a user's columns from ParseStore.
using System.Threading.Tasks;

namespace Parse {
    public static class ParseExtensions {
        public static Task<T> FetchAsync<T>(this T obj) where T : ParseObject {
            return ParseStore.Run(() => {
                obj.columns = ParseStore.Find(ParseStore.Load(), ((ParseUser)(ParseObject)obj).Username).Columns;
                return obj;
            });
        }
    }
}
