/*
 * Constructs a BuildVerifier either around an updating context kept in Context, or, for derived
 * classes only, with none.
 */
using Launcher.Core;

public partial class BuildVerifier
{
    public BuildVerifier(UpdatingContext context)
    {
        Context = context;
    }

    protected BuildVerifier()
    {
    }
}
