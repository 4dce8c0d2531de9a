using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace Vector.CANalyzer.Wlan.Tests
{
    // Drives the modal dialogs as a user would: a timer on the test's thread ticks inside their
    // message loop and runs each step, through BeginInvoke, on the newest form once it is of the
    // step's kind (a message box or not). A form that no step expects is cancelled and fails the test.
    internal static class Driver
    {
        internal class Step
        {
            public bool MessageBox;
            public Action<Form> Act;
        }

        public static List<string> Messages = new List<string>();

        public static Step Dialog(Action<Form> act)
        {
            return new Step { MessageBox = false, Act = act };
        }

        // Sets the key mode radio button and password, unchecks the named boxes and presses OK.
        public static Step Choose(string keyMode, string password, params string[] uncheck)
        {
            return Dialog(form =>
            {
                Get<RadioButton>(form, keyMode).Checked = true;
                Get<TextBox>(form, "mPasswordText").Text = password;
                foreach (string box in uncheck)
                {
                    Get<CheckBox>(form, box).Checked = false;
                }
                Get<Button>(form, "mOkBtn").PerformClick();
            });
        }

        // Answers a message box, keeping its text in Messages.
        public static Step Answer(DialogResult result)
        {
            return new Step
            {
                MessageBox = true,
                Act = form =>
                {
                    Messages.Add((string)form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form));
                    // Setting DialogResult closes the modal box.
                    form.DialogResult = result;
                }
            };
        }

        public static T Get<T>(Form form, string name) where T : Control
        {
            // Searches nested controls too; throws if no control has the name.
            return (T)form.Controls.Find(name, true)[0];
        }

        public static T Run<T>(Func<T> call, params Step[] steps)
        {
            Messages.Clear();
            int next = 0;
            bool unexpected = false;
            Form last = null;
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += (sender, e) =>
                {
                    Form form = Application.OpenForms.Count == 0 ? null : Application.OpenForms[Application.OpenForms.Count - 1];
                    // A form already handled may still be open on the next tick, so it is skipped
                    // to act on each form only once.
                    if (form == null || form == last)
                    {
                        return;
                    }
                    // With every step used, an extra form is cancelled so the call can return and
                    // the test then fails.
                    if (next == steps.Length)
                    {
                        unexpected = true;
                        last = form;
                        form.BeginInvoke(new Action(() => form.DialogResult = DialogResult.Cancel));
                    }
                    else if ((form.GetType().Name == "MessageBoxForm") == steps[next].MessageBox)
                    {
                        // A form of the wrong kind is left open and checked again on each tick.
                        last = form;
                        // BeginInvoke runs the step from the form's own message loop once this
                        // tick returns.
                        form.BeginInvoke(steps[next++].Act, form);
                    }
                };
                timer.Start();
                // The call blocks inside the modal dialogs' message loop, and this thread's timer
                // ticks only while that loop pumps messages.
                T result = call();
                Assert.False(unexpected, "a form was shown that no step expected");
                Assert.Equal(steps.Length, next);
                return result;
            }
        }
    }
}
