using System;

namespace Launcher.Core
{
    /// <summary>
    /// Reads JSON text into the objects of the updating context.
    /// </summary>
    public class DataSerializer
    {
        public void DeserializeOn(IJsonSerializable target, string text)
        {
            target.FromJson(JSONNode.Parse(text));
        }

        public T Deserialize<T>(string text) where T : IJsonSerializable
        {
            var target = Activator.CreateInstance<T>();
            DeserializeOn(target, text);
            return target;
        }
    }
}
