/*
 * Context whose only content is UIType.BuyPropMenu, passed to its base.
 */
namespace QuavaVan
{
    public class BuyPropContext : BaseContext
    {
        public BuyPropContext()
            : base(UIType.BuyPropMenu)
        {

        }
    }
}
