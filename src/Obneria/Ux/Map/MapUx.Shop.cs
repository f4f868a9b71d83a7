namespace Obneria.Ux.Map
{
    public partial class MapUx
    {
        /// <summary>
        /// Buys teeth in the store; the answer comes back through OnBought.
        /// </summary>
        private void OnVisitShop()
        {
            _marketController.Buy("silver_tooths");
        }
    }
}
