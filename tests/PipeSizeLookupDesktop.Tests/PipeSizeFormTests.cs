using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PipeSizeLookupDesktop.Tests
{
    public class PipeSizeFormTests
    {
        [Fact]
        public void OpensOnCasing10And3QuartersAt60Point7()
        {
            using (PipeSizeForm form = new PipeSizeForm())
            {
                Assert.Equal("API Casing & Tubing Size Calculator", form.Text);
                Assert.Equal("Casing", form.Field<ComboBox>("productCombo").Text);
                Assert.Equal("10-3/4 in", form.Field<ComboBox>("sizeCombo").Text);
                Assert.Equal("60.7 lb/ft", form.Field<ComboBox>("weightCombo").Text);
                Assert.Equal(new[] { "10.750 in", "9.660 in", "9.504 in", "0.545 in", "60.7 lb/ft" }, form.Cards());
            }
        }
    }
}
