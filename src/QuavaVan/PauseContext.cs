/*
 * Context whose only content is UIType.PauseMenu, passed to its base.
 */
namespace QuavaVan
{
    public class PauseContext : BaseContext
    {
        public PauseContext()
            : base(UIType.PauseMenu)
        {

        }
    }
}
