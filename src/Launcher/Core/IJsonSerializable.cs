namespace Launcher.Core
{
    /// <summary>
    /// An object the serializer writes to and fills from JSON text: ToJson gives the object's tree
    /// and FromJson reads a parsed tree back into the object.
    /// </summary>
    public interface IJsonSerializable
    {
        JSONNode ToJson();

        void FromJson(JSONNode node);
    }
}
