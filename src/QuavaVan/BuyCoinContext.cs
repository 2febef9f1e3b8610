/*
 * Context whose only content is UIType.BuyCoinMenu, passed to its base.
 */
namespace QuavaVan
{
    public class BuyCoinContext : BaseContext
    {
        public BuyCoinContext()
            : base(UIType.BuyCoinMenu)
        {

        }
    }
}
