/*
 * Sends report JSON to the configured server from one background thread. Post adds a payload to a
 * locked queue and signals the thread. The constructor first queues today's stored failures as
 * ReSend entries, then starts the thread. The thread tries each payload up to three times. It
 * deletes a replayed payload from the database once it succeeds, and stores a first-time payload
 * there when all tries fail. Instance creates the client lazily, so the replay and the thread
 * start happen on first use.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenveTor.Utils
{
    public class PostClient
    {
        public enum MsgKind
        {
            ReSend,
            FirstSend
        }
        // The report server; the appSettings value "ReportServer" of the program config, by default this machine.
        static readonly string url = System.Configuration.ConfigurationManager.AppSettings["ReportServer"] ?? "http://localhost:5080";
        const string api = "api/log/receive";
        static PostClient instance;
        object lockObj = new object();
        /// <summary>
        /// Starts signaled, so the first wait returns at once. Set in Post wakes the thread after
        /// it has found the queue empty.
        /// </summary>
        AutoResetEvent autoReset = new AutoResetEvent(true);
        /// <summary>
        /// Each entry pairs the send kind with the JSON text; access is guarded by lockObj.
        /// </summary>
        Queue<Tuple<MsgKind, string>> jsonMsg = new Queue<Tuple<MsgKind, string>>();
        Thread postThread;

        public static PostClient Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PostClient();
                }

                return instance;
            }
        }

        public PostClient()
        {
            var messages = DBHelper.GetUploadFailStringForToday();

            if (messages.Length > 0)
            {
                foreach (var m in messages)
                {
                    lock (lockObj)
                    {
                        jsonMsg.Enqueue(new Tuple<MsgKind, string>(MsgKind.ReSend, m));
                    }
                }
            }

            postThread = new Thread(PostJsonString)
            {
                IsBackground = true,
                Name = "PostThread"
            };

            postThread.Start();
        }

        private void PostJsonString()
        {
            while (true)
            {
                string json = string.Empty;
                MsgKind msgType = MsgKind.FirstSend;

                lock (lockObj)
                {
                    if (jsonMsg.Count > 0)
                    {
                        var tuple = jsonMsg.Dequeue();

                        json = tuple.Item2;
                        msgType = tuple.Item1;
                    }
                }

                // An empty string means nothing was dequeued. An empty payload passed to Post also
                // lands in the else branch and is skipped.
                if (!string.IsNullOrEmpty(json))
                {
                    bool sendOk = false;
                    // Pauses 2 s after every failed try, including the last. With the 20 s request
                    // timeout, a payload that fails all three tries can hold the thread for about
                    // 66 s.
                    for (int i = 0; i < 3; i++)
                    {
                        sendOk = Send(json);
                        if (sendOk) break;
                        Thread.Sleep(2000);
                    }

                    // A replayed payload that fails again stays in the database as it was. A
                    // first-time failure is stored and can be replayed by a later process on the
                    // same local date.
                    if (sendOk && msgType == MsgKind.ReSend)
                    {
                        DBHelper.DeleteUploadFailString(json);
                    }

                    if (!sendOk)
                    {
                        if (msgType == MsgKind.FirstSend)
                        {
                            DBHelper.SetUploadFailString(json);
                        }

                    }
                }
                else
                {
                    // Post enqueues and sets the event under the same lock, so a payload added
                    // between the empty check and this wait leaves the event set and is not
                    // missed.
                    autoReset.WaitOne();
                }
            }
        }

        /// <summary>
        /// Builds a new RestClient with a 20-second timeout for each attempt. Success needs a
        /// completed request, HTTP 200, IsSuccessful and no error message. Any other outcome,
        /// including other 2xx codes or an exception, returns false.
        /// </summary>
        bool Send(string msg)
        {
            try
            {
                var client = new RestClient(url);
                client.Timeout = 20000;
                client.ThrowOnAnyError = false;
                var request = new RestRequest(api, DataFormat.Json);


                request.AddJsonBody(msg);

                IRestResponse<object> response = client.Execute<object>(request, Method.POST);

                if (response.ResponseStatus == ResponseStatus.Completed
                      && response.StatusCode == System.Net.HttpStatusCode.OK
                      && response.IsSuccessful
                      && string.IsNullOrEmpty(response.ErrorMessage)
                      )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public void Post(string json)
        {
            lock (lockObj)
            {
                jsonMsg.Enqueue(new Tuple<MsgKind, string>(MsgKind.FirstSend, json));

                autoReset.Set();
            }
        }
    }
}
