// Stand-in for the Unity engine's WWW and WWWForm: a form's fields, URL-encoded, really posted over HTTP
// (handed on to System.Net.Http); a coroutine waiting on the WWW holds the frame until the answer or the
// error is in, as the player's frames run faster than the clock.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly System.Threading.Tasks.Task answer;

        public string text { get; private set; }
        public string error { get; private set; }
        public override bool keepWaiting { get { answer.Wait(); return false; } }

        public WWW(string url, WWWForm form)
        {
            text = string.Empty;
            answer = http.PostAsync(url, new FormUrlEncodedContent(form.fields)).ContinueWith(t =>
            {
                try
                {
                    var response = t.Result;
                    text = response.Content.ReadAsStringAsync().Result;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    error = e.GetBaseException().Message;
                }
            });
        }
    }
}
