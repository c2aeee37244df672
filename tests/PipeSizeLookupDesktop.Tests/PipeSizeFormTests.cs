/*
 * End-to-end tests of PipeSizeForm. Each test builds a new form, changes its controls through
 * FormDriver, and checks the visible cards, grid cells, custom-pipe label and clipboard. The
 * expected numbers trace the form's arithmetic. The last test starts the built executable as a
 * separate process to check how it fails without a display.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PipeSizeLookupDesktop.Tests
{
    public class PipeSizeFormTests
    {
        private const string Prompt = "Enter OD and wall, or OD and weight.";
        private const string Check = "Check the OD, wall, and weight values.";

        /// <summary>
        /// The weight string is checked twice, once in the weight combo and once as the fifth card.
        /// </summary>
        private static void AssertSelected(PipeSizeForm form, string product, string size, string weight, string od, string id, string drift, string wall)
        {
            Assert.Equal(product, form.Field<ComboBox>("productCombo").Text);
            Assert.Equal(size, form.Field<ComboBox>("sizeCombo").Text);
            Assert.Equal(weight, form.Field<ComboBox>("weightCombo").Text);
            Assert.Equal(new[] { od, id, drift, wall, weight }, form.Cards());
        }

        private static void EnterCustom(PipeSizeForm form, string od, string wall, string weight)
        {
            form.Field<TextBox>("customOdBox").Text = od;
            form.Field<TextBox>("customWallBox").Text = wall;
            form.Field<TextBox>("customWeightBox").Text = weight;
        }

        [Fact]
        public void OpensOnCasing10And3QuartersAt60Point7()
        {
            using (PipeSizeForm form = new PipeSizeForm())
            {
                Assert.Equal("API Casing & Tubing Size Calculator", form.Text);
                // Drift 9.504 is ID 9.660 less the 0.15625 casing allowance for OD above 9.625,
                // giving 9.50375 rounded to three places.
                AssertSelected(form, "Casing", "10-3/4 in", "60.7 lb/ft", "10.750 in", "9.660 in", "9.504 in", "0.545 in");
            }
        }

        [Fact]
        public void SelectorsCascadeFromProductToSizeToWeight()
        {
            using (PipeSizeForm form = new PipeSizeForm())
            {
                FormDriver.Choose(form.Field<ComboBox>("productCombo"), "Tubing");
                // Switching product repopulates the size list and selects its first entry, which
                // cascades on to the weight list.
                Assert.Equal("1.050 in", form.Field<ComboBox>("sizeCombo").Items[0]);
                Assert.Equal("1.050 in", form.Field<ComboBox>("sizeCombo").Text);
                Assert.Equal(new[] { "1.1 lb/ft" }, form.Field<ComboBox>("weightCombo").Items.Cast<object>().Select(i => i.ToString()));
                // Wall 0.113 is (1.050 - 0.824) / 2, and drift 0.730 is 0.824 - 0.09375.
                Assert.Equal(new[] { "1.050 in", "0.824 in", "0.730 in", "0.113 in", "1.1 lb/ft" }, form.Cards());

                FormDriver.Choose(form.Field<ComboBox>("sizeCombo"), "2-3/8 in");
                FormDriver.Choose(form.Field<ComboBox>("weightCombo"), "4.7 lb/ft");
                AssertSelected(form, "Tubing", "2-3/8 in", "4.7 lb/ft", "2.375 in", "1.995 in", "1.901 in", "0.190 in");
            }
        }

        [Fact]
        public void UnitToggleShowsMillimetresAndBackInches()
        {
            using (PipeSizeForm form = new PipeSizeForm())
            {
                form.Field<RadioButton>("mmRadio").Checked = true;
                // Lengths are OD 10.75 * 25.4 = 273.05 and so on, shown to two places; weight
                // keeps lb/ft in both unit modes.
                Assert.Equal(new[] { "273.05 mm", "245.36 mm", "241.40 mm", "13.84 mm", "60.7 lb/ft" }, form.Cards());
                // Grid cells carry numbers without units, so 4.500 in appears as 114.30.
                Assert.Equal("114.30", form.GridColumn(3)[0]);
                // The custom result converts too: 14.5, 0.25 and 15 inches become 368.30, 6.35 and
                // 381.00 mm.
                Assert.StartsWith("ID: 368.30 mm\r\nWALL: 6.35 mm\r\nOD: 381.00 mm", form.Field<Label>("customResult").Text);

                form.Field<RadioButton>("inchesRadio").Checked = true;
                Assert.Equal("10.750 in", form.Field<Label>("odValue").Text);
                Assert.Equal("4.500", form.GridColumn(3)[0]);
                Assert.StartsWith("ID: 14.500 in", form.Field<Label>("customResult").Text);
            }
        }

        [Fact]
        public void QuickSearchMatchesEveryTermAcrossProducts()
        {
            using (PipeSizeForm form = new PipeSizeForm())
            {
                TextBox search = form.Field<TextBox>("searchBox");
                // Terms are split on spaces, and a row must match each term, here size 7 in and
                // weight 32.0.
                search.Text = "7 32";
                Assert.Contains(form.Field<DataGridView>("resultsGrid").Rows.Cast<DataGridViewRow>(),
                    row => row.Cells[0].Value.Equals("Casing") && row.Cells[1].Value.Equals("7 in") && row.Cells[2].Value.Equals("32.0"));

                search.Text = "4-1/2";
                Assert.Equal(new[] { "Casing", "Tubing" }, form.GridColumn(0).Distinct());

                search.Text = "no such pipe";
                Assert.Empty(form.GridColumn(0));

                search.Text = "";
                // An empty search is expected to list 75 rows, every one Casing, the product
                // selected at start.
                Assert.Equal(Enumerable.Repeat("Casing", 75), form.GridColumn(0));
            }
        }

        [Fact]
        public void GridRowClickSelectsThatRowOfTheOtherProduct()
        {
            using (PipeSizeForm form = new PipeSizeForm())
            {
                form.Field<TextBox>("searchBox").Text = "2-3/8 4.7";
                Assert.Equal(new[] { "2-3/8 in" }, form.GridColumn(1));

                // Column 1, row 0. The handler takes the row's product as well as its size and
                // weight, so the selection moves from Casing to Tubing.
                form.Call("ResultGridClick", form.Field<DataGridView>("resultsGrid"), new DataGridViewCellEventArgs(1, 0));
                AssertSelected(form, "Tubing", "2-3/8 in", "4.7 lb/ft", "2.375 in", "1.995 in", "1.901 in", "0.190 in");
            }
        }

        [Fact]
        public void CopyResultCopiesTheSelectedRowAndRestoresItsLabel()
        {
            using (PipeSizeForm form = new PipeSizeForm())
            {
                Button copy = FormDriver.Find<Button>(form, b => b.Text == "Copy Result");
                FormDriver.Click(copy);
                // The copied text joins its lines with CRLF and uses the inch values on the cards.
                Assert.Equal("PIPE SIZE: 10-3/4 in\r\nWEIGHT: 60.7 lb/ft\r\nID: 9.660 in\r\nDRIFT: 9.504 in\r\nWALL: 0.545 in", Clipboard.GetText());
                Assert.Equal("Copied", copy.Text);
                // The label goes back only as the message loop runs, so events are pumped until it
                // changes or 10 seconds pass.
                FormDriver.PumpUntil(() => copy.Text != "Copied");
                Assert.Equal("Copy Result", copy.Text);
            }
        }

        [Fact]
        public void CustomPipeFromOdAndWallOrOdAndWeight()
        {
            using (PipeSizeForm form = new PipeSizeForm())
            {
                Label result = form.Field<Label>("customResult");
                // With no weight entered, the weight is derived from OD and wall. The ID is 15 - 2
                // * 0.25 = 14.5.
                Assert.Equal("ID: 14.500 in\r\nWALL: 0.250 in\r\nOD: 15.000 in\r\nWEIGHT: 39.4 lb/ft", result.Text);

                EnterCustom(form, "10.75", "", "60.7");
                // Without a wall, it is derived from the weight: 0.557 gives ID 10.75 - 2 * 0.557
                // = 9.636, unlike the 0.545 of the listed 60.7 lb/ft row.
                Assert.Equal("ID: 9.636 in\r\nWALL: 0.557 in\r\nOD: 10.750 in\r\nWEIGHT: 60.7 lb/ft", result.Text);
            }
        }

        [Theory]
        [InlineData("", "0.25", "", Prompt)]
        [InlineData("-2", "0.25", "", Prompt)]
        [InlineData("1", "0.5", "", Check)]
        [InlineData("2", "", "30", Check)]
        [InlineData("15", "0,25", "", Check)]
        public void CustomPipeRejectsMissingOrImpossibleValues(string od, string wall, string weight, string message)
        {
            using (PipeSizeForm form = new PipeSizeForm())
            {
                EnterCustom(form, od, wall, weight);
                Assert.Equal(message, form.Field<Label>("customResult").Text);
            }
        }

        [Fact]
        public void CustomCopyCopiesTheCustomResult()
        {
            using (PipeSizeForm form = new PipeSizeForm())
            {
                FormDriver.Click(FormDriver.Find<Button>(form, b => b.Text == "Copy"));
                // The clipboard must hold the label text exactly, including the line breaks.
                Assert.Equal(form.Field<Label>("customResult").Text, Clipboard.GetText());
            }
        }

        [Fact]
        public void LogoClickWithNoBrowserLeavesTheFormAsItWas()
        {
            // Saved first so the finally block can restore PATH for later tests even if the click
            // throws.
            string path = Environment.GetEnvironmentVariable("PATH");
            using (PipeSizeForm form = new PipeSizeForm())
            {
                try
                {
                    // With no PATH there is no program that could open a browser.
                    Environment.SetEnvironmentVariable("PATH", "");
                    // The first PictureBox in the control tree is taken as the logo.
                    FormDriver.Click(FormDriver.Find<PictureBox>(form, p => true));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }
                Assert.False(form.IsDisposed);
                AssertSelected(form, "Casing", "10-3/4 in", "60.7 lb/ft", "10.750 in", "9.660 in", "9.504 in", "0.545 in");
            }
        }

        [Fact]
        public void StartWithNoDisplayWritesTheErrorBesideTheExe()
        {
            string exe = typeof(PipeSizeForm).Assembly.Location;
            string log = Path.Combine(Path.GetDirectoryName(exe), "PipeSizeLookup-error.txt");
            // Cleared first so a log left by an earlier run cannot satisfy the assertion.
            File.Delete(log);
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            start.EnvironmentVariables.Remove("DISPLAY");
            using (Process process = Process.Start(start))
            {
                // Stderr is drained before waiting so a full pipe cannot block the child from
                // exiting.
                process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
            }
            // The log is expected next to the assembly, in the same folder the test deleted it
            // from.
            Assert.Contains("Could not open display", File.ReadAllText(log));
        }
    }
}
