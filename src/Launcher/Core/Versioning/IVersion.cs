namespace Launcher.Core.Versioning
{
    /// <summary>
    /// A build version; equal versions compare equal through Equals and print the same ToString.
    /// </summary>
    public interface IVersion
    {
    }
}
