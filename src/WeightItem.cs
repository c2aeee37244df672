/*
 * Pairs a numeric weight with the text ToString returns for display.
 */
namespace PipeSizeLookupDesktop
{
    internal sealed class WeightItem
    {
        public double Value;
        public string Text;
        public override string ToString()
        {
            return Text;
        }
    }
}
