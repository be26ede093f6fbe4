/// <summary>
/// A sealed exception that only passes its message to System.Exception and adds no other data.
/// </summary>
internal sealed class UpdaterException : System.Exception
{
    public UpdaterException(string message) : base(message)
    {
    }
}
