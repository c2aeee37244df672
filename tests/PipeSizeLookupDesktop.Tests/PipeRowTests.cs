/*
 * Pins PipeRow's arithmetic: where the drift allowance steps up, that drift never goes negative,
 * and how rounding treats exact midpoints.
 */
using Xunit;

namespace PipeSizeLookupDesktop.Tests
{
    public class PipeRowTests
    {
        /// <summary>
        /// Each step is tested on both sides: the boundary OD keeps the smaller allowance and 0.001
        /// above it takes the next one.
        /// </summary>
        [Theory]
        [InlineData("tubing", 2.875, 0.09375)]
        [InlineData("tubing", 2.876, 0.125)]
        [InlineData("casing", 9.625, 0.125)]
        [InlineData("casing", 9.626, 0.15625)]
        [InlineData("casing", 13.375, 0.15625)]
        [InlineData("casing", 13.376, 0.1875)]
        public void DriftAllowanceBoundariesAreInclusive(string product, double od, double allowance)
        {
            Assert.Equal(allowance, PipeRow.DriftAllowance(product, od));
        }

        [Fact]
        public void DriftIsFlooredAtZero()
        {
            // The bore is 1.0 - 2 * 0.47 = 0.06, smaller than the 0.09375 tubing allowance, so an
            // unfloored drift would come out negative.
            Assert.Equal(0.0, new PipeRow { Product = "tubing", OD = 1.0, Wall = 0.47 }.Drift);
        }

        [Fact]
        public void RoundTakesMidpointsAwayFromZero()
        {
            // 0.125 is exact in binary, so this is a true midpoint; rounding half to even would
            // give 0.12.
            Assert.Equal(0.13, PipeRow.Round(0.125, 2));
            Assert.Equal(-3.0, PipeRow.Round(-2.5, 0));
        }
    }
}
