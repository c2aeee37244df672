/*
 * Helpers that drive a PipeSizeForm without showing it. The form's private controls are read by
 * name through reflection, its private handlers are invoked directly, and controls with no field
 * are located by a depth-first walk of the control tree. Cards and GridColumn return displayed
 * text as string arrays so tests can compare whole rows at once.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Windows Forms under Mono does not want forms on parallel threads.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PipeSizeLookupDesktop.Tests
{
    /// <summary>
    /// Reaches into a real PipeSizeForm: its private controls and handlers by reflection, and the
    /// unnamed controls by their text.
    /// </summary>
    internal static class FormDriver
    {
        /// <summary>
        /// Matches instance members of any non-public access, so private fields and handlers are
        /// reachable.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        public static T Field<T>(this PipeSizeForm form, string name)
        {
            // A misspelled name makes GetField return null, so the test fails with a
            // NullReferenceException here.
            return (T)typeof(PipeSizeForm).GetField(name, Private).GetValue(form);
        }

        public static void Call(this PipeSizeForm form, string method, params object[] args)
        {
            typeof(PipeSizeForm).GetMethod(method, Private).Invoke(form, args);
        }

        public static T Find<T>(Control root, Func<T, bool> match) where T : Control
        {
            // Pre-order depth-first: a matching child wins before any of its own descendants, and
            // non-T children are still searched.
            foreach (Control child in root.Controls)
            {
                T found = child as T;
                if (found != null && match(found))
                {
                    return found;
                }
                found = Find(child, match);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static void Click(Control control)
        {
            // Raises Click through the protected OnClick, so the control's handlers run as they
            // would for a user click.
            typeof(Control).GetMethod("OnClick", Private).Invoke(control, new object[] { EventArgs.Empty });
        }

        public static string[] Cards(this PipeSizeForm form)
        {
            // Same order as the info cards in AssertSelected: OD, ID, drift, wall, weight.
            return new[] { "odValue", "idValue", "driftValue", "wallValue", "weightValue" }
                .Select(name => form.Field<Label>(name).Text).ToArray();
        }

        public static string[] GridColumn(this PipeSizeForm form, int column)
        {
            return form.Field<DataGridView>("resultsGrid").Rows.Cast<DataGridViewRow>()
                .Select(row => Convert.ToString(row.Cells[column].Value)).ToArray();
        }

        public static void Choose(ComboBox combo, string text)
        {
            // Text not in the list gives index -1, which clears the selection rather than
            // throwing.
            combo.SelectedIndex = combo.Items.Cast<object>().Select(item => item.ToString()).ToList().IndexOf(text);
        }

        public static void PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            // Returns quietly after 10 seconds, so the caller must assert the outcome afterwards.
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
