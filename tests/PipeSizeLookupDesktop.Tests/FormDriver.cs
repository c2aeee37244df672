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
    /// Reaches into a real PipeSizeForm: its private controls by reflection.
    /// </summary>
    internal static class FormDriver
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        public static T Field<T>(this PipeSizeForm form, string name)
        {
            return (T)typeof(PipeSizeForm).GetField(name, Private).GetValue(form);
        }

        public static string[] Cards(this PipeSizeForm form)
        {
            return new[] { "odValue", "idValue", "driftValue", "wallValue", "weightValue" }
                .Select(name => form.Field<Label>(name).Text).ToArray();
        }
    }
}
