using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace DocPlace.Library.Integration
{
    /// <summary>
    /// Small window shown while Program copies the application files. It runs its own message
    /// loop on a background thread, so it stays drawn while the caller's thread copies.
    /// </summary>
    internal class SplashForm : Form
    {
        private static readonly ManualResetEvent formShown = new ManualResetEvent(false);
        private static SplashForm splashForm;
        private static Thread splashThread;

        private SplashForm()
        {
            Text = "Dorravan DocPlace";
            ClientSize = new Size(320, 80);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Controls.Add(new Label { Text = "Dorravan DocPlace is being updated, please wait...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            Shown += delegate { formShown.Set(); };
        }

        /// <summary>
        /// Returns once the form is on screen, or at once when it can't be shown.
        /// </summary>
        public static void ShowSplashForm()
        {
            formShown.Reset();
            splashThread = new Thread(RunSplashForm);
            splashThread.IsBackground = true;
            splashThread.Start();
            formShown.WaitOne();
        }

        /// <summary>
        /// Asks the splash thread to close the form; with waitForClose it also waits until that
        /// thread has ended.
        /// </summary>
        public static void CloseForm(bool waitForClose)
        {
            SplashForm form = splashForm;
            splashForm = null;
            try
            {
                if (form != null)
                {
                    form.BeginInvoke(new MethodInvoker(form.Close));
                }

                if (waitForClose && splashThread != null)
                {
                    splashThread.Join();
                }
            }
            catch
            {
                //noop
            }
        }

        private static void RunSplashForm()
        {
            try
            {
                splashForm = new SplashForm();
                Application.Run(splashForm);
            }
            catch
            {
                // No display: the files are copied without a splash.
                splashForm = null;
            }
            finally
            {
                formShown.Set();
            }
        }
    }
}
