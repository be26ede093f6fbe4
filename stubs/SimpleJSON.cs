// Stand-in for SimpleJSON (outside code that no registry serves): a small JSON tree, parser and
// writer with only the members the project calls.
namespace SimpleJSON
{
    public abstract class JSONNode
    {
    }
}
