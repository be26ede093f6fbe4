/// <summary>
/// A sealed exception that carries only a message, with no inner exception or extra fields.
/// </summary>
internal sealed class DownloadFailedException:System.Exception{
public DownloadFailedException(string message):base(message){}
}
