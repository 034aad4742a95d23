/*
 * Keeps a LiteDB file, MyData.db, in an unzip folder under the roaming application-data folder.
 * The file holds a Config collection of name/value pairs and an UploadFailMsg collection of
 * payloads that could not be sent. Each method opens the database, performs one operation and
 * disposes it, so no connection is held between calls. PostClient uses the failed-message methods
 * to store reports and replay them later.
 */
using LiteDB;
using System;
using System.IO;
using System.Linq;

namespace ZenveTor.Utils
{
    public class DBHelper
    {
        class Config
        {
            public int id { get; set; }
            public string Name { get; set; }
            public string Value { get; set; }
        }

        class UploadFailMsg
        {
            public int Id { get; set; }
            public string GUID { get; set; }
            public string Msg { get; set; }
            public DateTime CreateTime { get; set; }
        }
    

        /// <summary>
        /// Runs once, when the class is first touched, and creates the folder so that LiteDatabase
        /// can create the file inside it.
        /// </summary>
        static string savePath = InitializePath();

        static string InitializePath()
        {
            // SpecialFolderOption.Create creates the roaming folder if it is missing.
            var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);

            if (!Directory.Exists(path + "/unzip"))
            {
                Directory.CreateDirectory(path + "/unzip");
            }

            return path;
        }

        public static string[] GetUploadFailStringForToday()
        {
            using (var db = new LiteDatabase($"{savePath}/unzip/MyData.db"))
            {
                // Returns only messages stored on the current local date; older entries stay in
                // the file and are not returned.
                var msgs = db.GetCollection<UploadFailMsg>("UploadFailMsg").Find((x) => x.CreateTime.Date == DateTime.Now.Date);

                if (msgs.Count() > 0)
                {
                    return msgs.Select(v => v.Msg).ToArray();
                }

                return new string[0];
            }
        }

        public static long GetFirstLauchTime()
        {
            using (var db = new LiteDatabase($"{savePath}/unzip/MyData.db"))
            {
                var col = db.GetCollection<Config>("Config");

                // The first call stores the current Unix seconds and returns them; later calls
                // return that stored value.
                var msg = col.FindOne(v => v.Name == "FirstInstall");

                if (msg == null)
                {
                    msg = new Config { Name = "FirstInstall", Value = DateTimeOffset.Now.ToUniversalTime().ToUnixTimeSeconds().ToString() };
                    col.Insert(msg);
                }

                return long.Parse(msg.Value);
            }
        }

        public static void SetUploadFailString(string msg)
        {
            using (var db = new LiteDatabase($"{savePath}/unzip/MyData.db"))
            {
                var col = db.GetCollection<UploadFailMsg>("UploadFailMsg");

                var m = new UploadFailMsg { GUID = Guid.NewGuid().ToString(), Msg = msg, CreateTime = DateTime.Now };

                col.Insert(m);        
            }
        }

        public static void DeleteUploadFailString(string msg)
        {
            using (var db = new LiteDatabase($"{savePath}/unzip/MyData.db"))
            {
                var col = db.GetCollection<UploadFailMsg>("UploadFailMsg");

                // Matches on the full message text and removes only the first match, so duplicate
                // payloads need one call each.
                var m = col.FindOne(v => v.Msg == msg);

                if (m != null)
                {
                    col.Delete(m.Id);
                }
            }
        }
    }
}
