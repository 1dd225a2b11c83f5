// Test helper: drives the project's WinForms dialogs without waiting on a modal box. Message boxes
// that a handler opens are read and closed by a timer that ticks inside their modal loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MELMETIX.Tests
{
    public static class Dialogs
    {
        /// <summary>
        /// Runs the action and returns the text of every message box it showed, each closed at once.
        /// </summary>
        public static List<string> Messages(Action action)
        {
            var messages = new List<string>();
            var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => !known.Contains(f) && f.Modal).ToList())
                    {
                        // Mono's message box paints its text itself and keeps it in a private field.
                        var text = box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                            .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box));
                        messages.Add(string.Join(" ", text.Where(t => !string.IsNullOrEmpty(t))));
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return messages;
        }

        /// <summary>
        /// Calls a form's private event handler, as a click on its control would.
        /// </summary>
        public static void Click(object form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(form, new object[] { form, EventArgs.Empty });
        }

        public static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }
    }
}
