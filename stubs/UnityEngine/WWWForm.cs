// Stand-in for the Unity engine: WWWForm, which keeps the fields and files added to it.
using System.Collections.Generic;
namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, string value, byte[] data, string fileName, string mimeType)> fields = new List<(string, string, byte[], string, string)>();
        public void AddField(string fieldName, string value) => fields.Add((fieldName, value, null, null, null));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => fields.Add((fieldName, null, contents, fileName, mimeType));
    }
}
