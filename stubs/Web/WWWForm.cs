// Stand-in for Unity's WWWForm: named fields sent as an application/x-www-form-urlencoded body.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        /// <summary>
        /// Always url-encoded in this stub; Unity's WWWForm sends multipart/form-data once binary
        /// data is added, which this stub cannot take.
        /// </summary>
        internal string ContentType
        {
            get { return "application/x-www-form-urlencoded"; }
        }

        internal byte[] Encode()
        {
            var body = new StringBuilder();
            foreach (KeyValuePair<string, string> field in fields)
            {
                if (body.Length > 0)
                {
                    body.Append('&');
                }
                body.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value));
            }
            return Encoding.UTF8.GetBytes(body.ToString());
        }
    }
}
