/*
 * Context whose only content is UIType.AchievementMenu, passed to its base.
 */
namespace QuavaVan
{
    public class AchievementPopupContext : BaseContext
    {
        public AchievementPopupContext()
            : base(UIType.AchievementMenu)
        {

        }
    }
}
