namespace Launcher.Core
{
    /// <summary>
    /// An object the serializer fills from JSON text: FromJson reads a parsed tree into the object
    /// through its own reader.
    /// </summary>
    public interface IJsonSerializable
    {
        void FromJson(JSONNode node);
    }
}
