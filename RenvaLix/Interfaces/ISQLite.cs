/*
 * Resolved through DependencyService by the helpers to open each SQLiteConnection they use.
 */
using SQLite;

namespace RenvaLix.Interfaces
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
