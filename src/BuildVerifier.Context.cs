using Launcher.Core;

public partial class BuildVerifier
{
    public BuildVerifier(UpdatingContext context)
    {
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW = context;
    }

    protected BuildVerifier()
    {
    }
}
