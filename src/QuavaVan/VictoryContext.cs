namespace QuavaVan
{
    /// <summary>
    /// Context that opens the end-of-level results screen.
    /// </summary>
    public class VictoryContext : BaseContext
    {
        public VictoryContext():base(UIType.VictoryMenu)
        {

        }
    }
}
