// Stand-in for Unity's WWW and WWWForm (the engine is not here): real HTTP through HttpClient, done before the
// constructor returns: GET, or POST of the form's fields as application/x-www-form-urlencoded. `error` is null on
// success, "<code> <reason>" for an HTTP error status, else the failure's message.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public sealed class WWW : YieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string url { get; }
        public string text { get; } = "";
        public string error { get; }
        /// <summary>
        /// Always true: the request ends in the constructor, while Unity's WWW is false until
        /// download ends.
        /// </summary>
        public bool isDone { get { return true; } }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            try
            {
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using (HttpResponseMessage response = client.Send(request))
                {
                    text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
        }
    }
}
