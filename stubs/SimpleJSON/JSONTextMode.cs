// Stand-in for SimpleJSON (outside code that no registry serves): how a node tree is written out.
namespace SimpleJSON
{
    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
