/*
 * Lets TwoWayTranslator be built from an updating context, which goes straight to its base class.
 */
namespace Launcher.Core.Advanced
{
    public partial class TwoWayTranslator
    {
        public TwoWayTranslator(UpdatingContext context) : base(context)
        {
        }
    }
}
