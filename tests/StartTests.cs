/*
 * Starts the whole program through ApplicationRuntime.Run on the kernel that CreateKernel builds,
 * then plays the operator's part on each screen it opens: licence entry, a refused stored licence,
 * the unreachable-server warning, a language change and a second process. Run blocks inside modal
 * loops, so Drive uses a WinForms timer to find the next expected form and post the step to that
 * form's message loop. Steps pair a predicate on a form with an action on it, and are built by
 * On<T> and OnMessage. Each test gets its own TicketServer, which Dispose stops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelleVia.Events;
using BelleVia.Runtime;
using BelleVia.Service;
using BelleVia.Ui.Presenters;
using BelleVia.Ui.Views;
using Ninject;
using TicketServerStandIn;
using Xunit;
using static BelleVia.Tests.TestEnvironment;

namespace BelleVia.Tests
{
    /// <summary>
    /// The start (ApplicationRuntime with the program's own wiring), the licence screen and the
    /// language, driven on screen as an operator would.
    /// </summary>
    [Collection("WinForms")]
    public class StartTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own server on a new
        /// free port.
        /// </summary>
        private readonly TicketServer _server = TestEnvironment.StartServer();

        public void Dispose()
        {
            _server.Stop();
        }

        /// <summary>
        /// Runs the screen flow, doing each step on the top-most open form once it is of the step's
        /// type; a WinForms timer ticks inside every modal loop, so a step may open the next one.
        /// </summary>
        private static void Drive(Action run, params KeyValuePair<Func<Form, bool>, Action<Form>>[] steps)
        {
            // next counts the steps already started; failure keeps only the first exception,
            // whether from a timeout or from a step.
            int next = 0;
            Exception failure = null;
            DateTime deadline = DateTime.Now.AddSeconds(20);
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // The last visible form in OpenForms is treated as the top-most one.
                    var top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    if (top == null)
                        return;
                    if (DateTime.Now > deadline)
                    {
                        failure = failure ?? new TimeoutException(top.Text);
                        // Past the deadline, whatever form is on top is cancelled and closed on
                        // every tick until run() can return. The TimeoutException carries that
                        // form's caption.
                        top.DialogResult = DialogResult.Cancel;
                        top.Close();
                    }
                    else if (next < steps.Length && (top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && steps[next].Key(f))) != null)
                    {
                        // Run from the message loop, not the tick, so the timer goes on ticking
                        // inside any modal window the step opens.
                        var step = steps[next++].Value;
                        top.BeginInvoke(new Action(() =>
                        {
                            try { step(top); }
                            catch (Exception ex) { failure = failure ?? ex; }
                        }));
                    }
                };
                timer.Start();
                // run() blocks until the program's message loops end; the timer is disposed only
                // afterwards.
                run();
            }
            if (failure != null)
                throw new Exception("A step failed", failure);
            // If fewer steps started than were given, the flow ended before reaching them.
            Assert.Equal(steps.Length, next);
        }

        private static KeyValuePair<Func<Form, bool>, Action<Form>> On<T>(Action<T> step) where T : Form
        {
            // The predicate is a type test, and the action casts the form to that same type.
            return new KeyValuePair<Func<Form, bool>, Action<Form>>(form => form is T, form => step((T)form));
        }

        /// <summary>
        /// Answers a message box (Mono's MessageBoxForm) with the given caption.
        /// </summary>
        private static KeyValuePair<Func<Form, bool>, Action<Form>> OnMessage(string caption, DialogResult answer)
        {
            return new KeyValuePair<Func<Form, bool>, Action<Form>>(
                form => form.GetType().FullName.StartsWith("System.Windows.Forms.MessageBox"),
                form =>
                {
                    // A caption mismatch throws inside the step, and Drive rethrows it as the
                    // step's failure.
                    Assert.Equal(caption, form.Text);
                    // Setting DialogResult closes the box with that answer.
                    form.DialogResult = answer;
                });
        }

        private static void TypeLicence(LicenseView view, string device, params string[] parts)
        {
            Find<TextBox>(view, "txt_device").Text = device;
            // Key parts go into textBox1, textBox2 and so on, in order.
            for (int i = 0; i < parts.Length; i++)
                Find<TextBox>(view, "textBox" + (i + 1)).Text = parts[i];
        }

        [Fact]
        public void WithoutLicenceTheKeyIsRegisteredRefusedAndCancelEnds()
        {
            using (var kernel = TestEnvironment.CreateKernel(_server))
            {
                bool retried = false;
                Drive(() => kernel.Get<ApplicationRuntime>().Run(),
                    On<LicenseView>(view =>
                    {
                        Assert.Equal("REGISTRO PELLAVAN", Find<Label>(view, "labelFormTitle").Text);
                        // The device id and the key parts are typed in lowercase; the assertions
                        // below show the program stores them in uppercase, with the key parts
                        // joined by dashes.
                        TypeLicence(view, "t100", "abcde", "1234", "5678", "9abc");
                        view.Menu.MenuItems[0].PerformClick();
                    }),
                    OnMessage("ERROR EN VALIDACIÓN", DialogResult.Retry),
                    On<LicenseView>(view =>
                    {
                        // Retry keeps the screen to edit the key and accept again.
                        retried = view.Visible;
                        view.Menu.MenuItems[0].PerformClick();
                    }),
                    OnMessage("ERROR EN VALIDACIÓN", DialogResult.Cancel));

                // Cancel ended the program (Application.Exit); the quit it left queued ends this
                // empty loop, so the next test's screens run.
                using (var form = new Form())
                    Application.Run(form);
                // retried is recorded inside the step because the step runs on the UI thread; it
                // is asserted only after Drive returns.
                Assert.True(retried);
                // The licence stays registered even though the server refused it.
                Assert.True(kernel.Get<IRegistryService>().IsApplicationLicenseInstalled());
                Assert.Equal("T100", kernel.Get<IDeviceService>().getDeviceId());
                Assert.Equal("ABCDE-1234-5678-9ABC", GlobalVar.LicenseKey);
                Assert.Empty(Application.OpenForms.OfType<LicenseView>());
            }
        }

        [Fact]
        public void StoredLicenceRefusedOpensTheLicenceScreenWithIt()
        {
            using (var kernel = TestEnvironment.CreateKernel(_server))
            {
                // A licence registered before Run makes the start find a stored key; the server
                // refuses it, and the program opens the licence screen instead of the login.
                kernel.Get<IRegistryService>().RegisterKey("ABCDE-1234-5678-9ABC", "T100");
                string shown = null;
                Drive(() => kernel.Get<ApplicationRuntime>().Run(),
                    On<LicenseView>(view =>
                    {
                        shown = Find<Label>(view, "labelStoredLicenseCode").Text;
                        Assert.Equal("T100", Find<TextBox>(view, "txt_device").Text);
                        // Closing the licence screen ends the flow with no further step.
                        view.Close();
                    }));
                Assert.Equal("ABCDE-1234-5678-9ABC", shown);
            }
        }

        [Fact]
        public void UnreachableServerOpensTheWarningWithTheErrorAndCloseEnds()
        {
            // Without a server, every endpoint points at a port where nothing answers, so the
            // start shows NoAccessAPIForm.
            using (var kernel = TestEnvironment.CreateKernel())
            {
                kernel.Get<IRegistryService>().RegisterKey("ABCDE-1234-5678-9ABC", "T100");
                string message = null;
                Drive(() => kernel.Get<ApplicationRuntime>().Run(),
                    On<NoAccessAPIForm>(form =>
                    {
                        message = form.Message;
                        form.Menu.MenuItems[0].PerformClick();
                    }));
                Assert.False(string.IsNullOrEmpty(message));
                // The message must be non-empty and must differ from the literal text "Error 500".
                Assert.NotEqual("Error 500", message);
                Assert.Empty(Application.OpenForms.OfType<NoAccessAPIForm>());
            }
        }

        [Fact]
        public void ChangingTheLanguageSavesItAndOpenScreensReadTheirTextsAgain()
        {
            string configPath = TestEnvironment.OutputPath("BelleVia.config");
            // The language change rewrites BelleVia.config, so the original text is kept and
            // restored in the finally block, even when an assertion fails.
            string original = File.ReadAllText(configPath);
            try
            {
                using (var kernel = TestEnvironment.CreateKernel(_server))
                using (var view = new LicenseView(kernel.Get<ViewContext>()))
                {
                    // The licence view is shown outside Drive and stays open while the profile
                    // dialog runs modally; this is what shows that open screens re-read their
                    // texts.
                    view.Show();
                    Assert.Contains("es-ES", kernel.Get<Globalization.CultureRepository>().AvailableCultureNames.Keys);
                    Assert.Equal("Registro Pellavan", view.Text);
                    Drive(() => { using (var profile = new ProfileForm(kernel.Get<ViewContext>())) profile.ShowDialog(); },
                        On<ProfileForm>(profile =>
                        {
                            // The culture value "ca" is chosen, and accepting the dialog saves it
                            // and closes the dialog, which lets ShowDialog return.
                            Find<ComboBox>(profile, "cbCulture").SelectedValue = "ca";
                            profile.Menu.MenuItems[0].PerformClick();
                        }));

                    Assert.Equal("Registre Pellavan", view.Text);
                    Assert.Contains("CultureName=\"ca\"", File.ReadAllText(configPath));
                }
            }
            finally
            {
                File.WriteAllText(configPath, original);
            }
        }

        [Fact]
        public void ASecondCopyExitsWithoutAWindow()
        {
            string folder = Path.GetDirectoryName(TestEnvironment.OutputPath("BelleVia.exe"));
            string log = Path.Combine(folder, "logs", "BelleVia.log");
            // The log is deleted first, so the marker being waited for can only come from this
            // run.
            File.Delete(log);
            var start = new ProcessStartInfo("mono", "BelleVia.exe") { WorkingDirectory = folder, UseShellExecute = false };
            using (var first = Process.Start(start))
            {
                try
                {
                    // The test waits up to 100 times 100 ms for the first copy to write the marker
                    // line, then starts the second copy anyway.
                    for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).Contains("INICIO 2-")); i++)
                        System.Threading.Thread.Sleep(100);
                    using (var second = Process.Start(start))
                    {
                        Assert.True(second.WaitForExit(20000));
                        // The second copy must exit on its own within 20 seconds with code 0,
                        // while the first copy keeps running.
                        Assert.Equal(0, second.ExitCode);
                    }
                    Assert.False(first.HasExited);
                }
                finally
                {
                    // The first copy never ends by itself, so it is killed whatever the outcome.
                    first.Kill();
                }
            }
        }
    }
}
