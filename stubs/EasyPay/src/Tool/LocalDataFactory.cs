// Stand-in for EasyPay.Tool.LocalDataFactory (EasyPay's own helper, not in this repository),
// written from its callers: a small store of named text values kept on this machine for the current
// user, in %LOCALAPPDATA%\<program name>\localdata.json. GetValue gives null for a name never set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace EasyPay.Tool
{
    public static class LocalDataFactory
    {
        private static LocalData current;

        public static LocalData GetLocalDataByCurrentEnv()
        {
            if (current == null)
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    Assembly.GetEntryAssembly()?.GetName().Name ?? "EasyPay");
                current = new LocalData(Path.Combine(folder, "localdata.json"));
            }
            return current;
        }
    }

    public class LocalData
    {
        private readonly string filePath;
        private readonly object sync = new object();

        public LocalData(string filePath)
        {
            this.filePath = filePath;
        }

        public string GetValue(string name)
        {
            lock (sync)
            {
                return Load().TryGetValue(name, out var value) ? value : null;
            }
        }

        public void SetValue(string name, string value)
        {
            lock (sync)
            {
                var values = Load();
                values[name] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                File.WriteAllText(filePath, JsonConvert.SerializeObject(values));
            }
        }

        private Dictionary<string, string> Load()
        {
            if (!File.Exists(filePath))
            {
                return new Dictionary<string, string>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(filePath)) ?? new Dictionary<string, string>();
        }
    }
}
