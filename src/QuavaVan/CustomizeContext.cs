/*
 * Context whose only content is UIType.CustomizeMenu, passed to its base.
 */
namespace QuavaVan
{
    public class CustomizeContext : BaseContext
    {
        public CustomizeContext()
            : base(UIType.CustomizeMenu)
        {

        }
    }
}
