namespace Reason.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Answers every WinForms message box shown while in use by clicking the named button (or
    /// closing it), and keeps the captions, so that code paths with a message run in a test.
    /// </summary>
    sealed class MessageBoxAnswer : IDisposable
    {
        readonly Timer _timer = new Timer { Interval = 50 };
        public readonly List<string> Captions = new List<string>();

        public MessageBoxAnswer(string button = "OK")
        {
            _timer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                {
                    Captions.Add(box.Text);
                    Button answer = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text == button);
                    if (answer != null)
                        answer.PerformClick();
                    else
                        box.Close();
                }
            };
            _timer.Start();
        }

        public void Dispose() => _timer.Dispose();
    }
}
