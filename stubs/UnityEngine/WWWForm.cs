// Stand-in for the Unity engine: WWWForm, which keeps the fields and files added to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, string value, byte[] data, string fileName, string mimeType)> fields = new List<(string, string, byte[], string, string)>();
        public void AddField(string fieldName, string value) => fields.Add((fieldName, value, null, null, null));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => fields.Add((fieldName, null, contents, fileName, mimeType));

        // The body the form is posted as: its fields URL-encoded, or each a part of a multipart body once it holds a file.
        public byte[] data
        {
            get
            {
                if (!fields.Exists(f => f.data != null))
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.ConvertAll(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(f.value ?? ""))));
                var body = new MemoryStream();
                void Write(string text) { var b = Encoding.UTF8.GetBytes(text); body.Write(b, 0, b.Length); }
                foreach (var f in fields)
                {
                    Write("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" + (f.data == null ? "" : "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType) + "\r\n\r\n");
                    if (f.data == null) Write(f.value ?? ""); else body.Write(f.data, 0, f.data.Length);
                    Write("\r\n");
                }
                Write("--" + Boundary + "--\r\n");
                return body.ToArray();
            }
        }

        const string Boundary = "form-boundary";
    }
}
