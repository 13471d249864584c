using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;

namespace Calls
{
    /// <summary>
    /// Lista połączeń w bazie SQLite (tabela callListTable): zapis zdarzeń rozmów i odczyt wg kluczy HttpConst.
    /// </summary>
    public class CallManager : IProviderSQL
    {
        private readonly string connectionString;
        private readonly object lockDb = new object();
        private static readonly string[] columns = {"time", "numVTO", "vtoName", "callID", "cmd", "description"};

        public CallManager(string dbFile)
        {
            connectionString = "Data Source=" + dbFile;
            Execute("CREATE TABLE IF NOT EXISTS " + HttpConst.CallListTable +
                    " (id INTEGER PRIMARY KEY AUTOINCREMENT, time TEXT, numVTO INTEGER, vtoName TEXT," +
                    " callID TEXT, cmd TEXT, description TEXT)", null);
        }

        private int Execute(string sql, Dictionary<string, object> prm)
        {
            lock (lockDb)
            {
                using (var con = new SQLiteConnection(connectionString))
                {
                    con.Open();
                    using (var cmd = new SQLiteCommand(sql, con))
                    {
                        if (prm != null)
                            foreach (var p in prm)
                                cmd.Parameters.AddWithValue(p.Key, p.Value);
                        return cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        public void IntercomEventToDb(OBNOTORoutFR obnotoRoutFr)
        {
            if (obnotoRoutFr == null) return;
            Execute("INSERT INTO " + HttpConst.CallListTable +
                    " (time, numVTO, vtoName, callID, cmd, description) VALUES (@time, @numVTO, @vtoName, @callID, @cmd, @description)",
                    new Dictionary<string, object>
                        {
                            {"@time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)},
                            {"@numVTO", obnotoRoutFr.numVTO},
                            {"@vtoName", obnotoRoutFr.vtoName},
                            {"@callID", obnotoRoutFr.callID},
                            {"@cmd", obnotoRoutFr.cmd.ToString()},
                            {"@description", obnotoRoutFr.description}
                        });
        }

        /// <summary>
        /// l - ile wierszy, o - wiersze starsze niż id o, c - usuń wiersz o tym id,
        /// mode - kolumna, w której szukać tekstu q; najnowsze najpierw.
        /// </summary>
        public List<CallUnit> Query(Dictionary<string, string> dict)
        {
            var res = new List<CallUnit>();
            string v;
            long n;
            if (dict.TryGetValue(HttpConst.Delete, out v) && long.TryParse(v, out n))
                Execute("DELETE FROM " + HttpConst.CallListTable + " WHERE id = @id", new Dictionary<string, object> {{"@id", n}});

            long limit = 100;
            if (dict.TryGetValue(HttpConst.Limit, out v) && long.TryParse(v, out n))
                limit = n;
            long offsetId = 0;
            if (dict.TryGetValue(HttpConst.OffsetId, out v) && long.TryParse(v, out n))
                offsetId = n;
            string mode, q = null;
            if (dict.TryGetValue(HttpConst.Mode, out mode) && Array.IndexOf(columns, mode) >= 0 && dict.TryGetValue(HttpConst.Query, out q))
                q = "%" + Uri.UnescapeDataString(q) + "%";

            lock (lockDb)
            {
                using (var con = new SQLiteConnection(connectionString))
                {
                    con.Open();
                    using (var cmd = new SQLiteCommand("SELECT id, time, numVTO, vtoName, callID, cmd, description FROM " +
                        HttpConst.CallListTable + " WHERE (@o <= 0 OR id < @o)" + (q == null ? "" : " AND " + mode + " LIKE @q") + " ORDER BY id DESC LIMIT @l", con))
                    {
                        cmd.Parameters.AddWithValue("@o", offsetId);
                        cmd.Parameters.AddWithValue("@l", limit);
                        if (q != null)
                            cmd.Parameters.AddWithValue("@q", q);
                        using (var r = cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                res.Add(new CallUnit
                                    {
                                        id = r.GetInt64(0),
                                        time = r.IsDBNull(1) ? null : r.GetString(1),
                                        numVTO = r.IsDBNull(2) ? 0 : r.GetInt32(2),
                                        vtoName = r.IsDBNull(3) ? null : r.GetString(3),
                                        callID = r.IsDBNull(4) ? null : r.GetString(4),
                                        cmd = r.IsDBNull(5) ? null : r.GetString(5),
                                        description = r.IsDBNull(6) ? null : r.GetString(6)
                                    });
                            }
                        }
                    }
                }
            }
            return res;
        }
    }
}
