namespace Launcher.Core
{
    /// <summary>
    /// What a definition entry asks for its file. Stored in definitions as its integer, so the
    /// numbers must not change.
    /// </summary>
    public enum PatchOperation
    {
        Added = 0,
        Updated = 1,
        Deleted = 2
    }
}
