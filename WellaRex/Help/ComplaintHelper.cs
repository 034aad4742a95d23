/*
 * Sends a complaint to the complaint service as a multipart form: each field as a form value and
 * each existing file as an attachment. The service address is the appSettings value
 * "ComplaintUrl", by default a service on this machine.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace WellaRex.Help
{
    public static class ComplaintHelper
    {
        private static string ComplaintUrl => ConfigurationManager.AppSettings["ComplaintUrl"] ?? "http://localhost:5080/complaint";

        /// <summary>
        /// True when the service accepted the complaint; false when it refused or could not be reached.
        /// </summary>
        public static async Task<bool> ComplaintAsync(Dictionary<string, string> fields, List<string> filePaths)
        {
            try
            {
                using (var client = new HttpClient())
                using (var content = new MultipartFormDataContent())
                {
                    foreach (var field in fields)
                    {
                        content.Add(new StringContent(field.Value ?? ""), field.Key);
                    }
                    foreach (var path in filePaths)
                    {
                        if (!string.IsNullOrEmpty(path) && File.Exists(path))
                        {
                            content.Add(new ByteArrayContent(File.ReadAllBytes(path)), "files", Path.GetFileName(path));
                        }
                    }
                    var response = await client.PostAsync(ComplaintUrl, content);
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"complaint not sent: {ex.Message}");
                return false;
            }
        }
    }
}
