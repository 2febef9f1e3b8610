/*
 * Context bound to the DailyRewardBigboxMenu UI type through its base constructor.
 */
namespace QuavaVan {
    public class DailyRewardBigboxContext : BaseContext {
        public DailyRewardBigboxContext() : base(UIType.DailyRewardBigboxMenu) { }
    }
}
