/*
 * Walks the wizard through its pages before scanning: the start-up switch, server and proxy
 * settings, the intro, the update check and login. Each test prepares the saved configuration,
 * either clearing it or saving a URL, user and password, so the wizard starts on the page under
 * test. An AwareServer answers as the server and is disposed partway through some tests to make
 * calls fail. Dialogs collects the messages shown, and the tests check both their text and which
 * page the wizard stays on.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DormeVik.OMR.Imaging;
using Xunit;

namespace OmrScanner.Tests
{
    /// <summary>
    /// The wizard's pages before scanning: start, settings, intro, update check and login.
    /// </summary>
    [Collection("Windows")]
    public class WizardTests
    {
        [Fact]
        public void Start_switch_presets_the_image_source_in_any_case()
        {
            Ui.Run(() =>
            {
                SavedConfiguration.Clear();
                ImageSource preset = null;
                // Main is called synchronously below, so a UI-thread timer looks for the wizard
                // every 200 ms, records its ImageSource and closes it, which lets Main return.
                Timer timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    frmWizard wizard = Application.OpenForms.OfType<frmWizard>().FirstOrDefault();
                    if (wizard == null)
                        return;
                    timer.Stop();
                    preset = wizard.ImageSource;
                    wizard.Close();
                };
                timer.Start();

                // Main is static and non-public, so it is found on the program type by reflection
                // and given "/TIFF" as its one argument.
                using (new Dialogs())
                    typeof(frmWizard).Assembly.GetType("OmrScanner.Program")
                        .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                        .Invoke(null, new object[] { new[] { "/TIFF" } });

                // Even with no saved configuration, the switch presets a TIFFScanner.
                Assert.IsType<TIFFScanner>(preset);
            });
        }

        [Fact]
        public void Settings_page_refuses_an_empty_url_and_Cancel_closes_the_wizard()
        {
            Ui.Run(() =>
            {
                SavedConfiguration.Clear();
                using (Dialogs dialogs = new Dialogs())
                {
                    WizardDriver w = new WizardDriver();
                    // With no saved configuration, the wizard starts on the settings page.
                    Assert.Equal("wpSettings", w.Page);

                    // Next with an empty URL shows exactly one message and stays on the page.
                    w.ClickNext();

                    Assert.StartsWith("The URI entered is not valid", dialogs.Messages.Single());
                    Assert.Equal("wpSettings", w.Page);

                    System.Windows.Forms.Button cancel = Ui.Field<System.Windows.Forms.Button>(w.Wizard, "btnCancel");
                    cancel.PerformClick();
                    // Cancel closes and disposes the form.
                    Assert.True(w.Form.IsDisposed);
                }
            });
        }

        [Fact]
        public void Settings_page_checks_the_server_and_the_saved_url_is_read_on_the_next_start()
        {
            using (AwareServer server = new AwareServer())
            {
                Ui.Run(() =>
                {
                    SavedConfiguration.Clear();
                    using (Dialogs dialogs = new Dialogs())
                    {
                        WizardDriver w = new WizardDriver();
                        w.Type("txtServerUrl", "http://localhost:" + server.Port);
                        w.ClickNext();

                        Assert.Empty(dialogs.Messages);
                        // The URL was accepted without a message and the wizard moved on.
                        Assert.Equal(server.Url, w.Text("txtServerUrl"));
                        Assert.Equal("wpIntro", w.Page);
                        w.Form.Close();
                    }

                    // After Forget, a fresh wizard still starts on wpIntro with the URL, so the
                    // URL was saved and read back at start.
                    SavedConfiguration.Forget();
                    WizardDriver restarted = new WizardDriver();
                    Assert.Equal("wpIntro", restarted.Page);
                    Assert.Equal(server.Url, restarted.Text("txtServerUrl"));
                    restarted.Form.Close();
                });
            }
        }

        [Fact]
        public void Settings_page_refuses_an_invalid_proxy_and_a_server_that_does_not_answer()
        {
            Ui.Run(() =>
            {
                SavedConfiguration.Clear();
                using (Dialogs dialogs = new Dialogs())
                {
                    WizardDriver w = new WizardDriver();
                    w.Type("txtServerUrl", "localhost:1");

                    // Showing the proxy settings makes them count, and the non-numeric port brings
                    // the proxy message and keeps the page.
                    w.ClickLink("lnkProxyServer");
                    Assert.True(w.Control<GroupBox>("gbProxySettings").Visible);
                    w.Type("txtProxyAddress", "proxy.example");
                    w.Type("txtProxyPort", "not a port");
                    w.ClickNext();
                    Assert.Equal("Your proxy settings are invalid.  Please update your proxy settings and try again.", dialogs.Messages.Last());
                    Assert.Equal("wpSettings", w.Page);

                    // Once the proxy group is hidden its bad port no longer counts, and
                    // "localhost:1" fails the connection check instead.
                    w.ClickLink("lnkHideProxySettings");
                    Assert.False(w.Control<GroupBox>("gbProxySettings").Visible);
                    w.ClickNext();
                    Assert.StartsWith("Please make sure your connection information is correct.", dialogs.Messages.Last());
                    Assert.Equal("wpSettings", w.Page);
                    // A failed check writes no configuration file.
                    Assert.False(File.Exists(SavedConfiguration.File));
                    w.Form.Close();
                }
            });
        }

        [Fact]
        public void Intro_page_shows_the_product_version_and_its_settings_button_returns_to_settings()
        {
            using (AwareServer server = new AwareServer())
            {
                Ui.Run(() =>
                {
                    SavedConfiguration.Save(server.Url);
                    WizardDriver w = new WizardDriver();
                    Assert.Equal("wpIntro", w.Page);
                    // The label shows the running version, 2.0.0, which the update-check rows
                    // compare against.
                    Assert.Equal("v2.0.0", w.Text("lblVersionNumber"));

                    w.Click("btnSettings");

                    Assert.Equal("wpSettings", w.Page);
                    w.Form.Close();
                });
            }
        }

        /// <summary>
        /// Each row gives the server's required, recommended and latest versions against the
        /// running 2.0.0. With latest at 2.0.0 the wizard is up to date, and a higher latest alone
        /// advises staying; both of these move on to login. A higher recommended version advises
        /// upgrading and stops on wpCheck, and a higher required version stops the wizard from
        /// going on.
        /// </summary>
        [Theory]
        [InlineData("1.0.0", "2.0.0", "2.0.0", "You are currently on the latest version.", "wpLogin")]
        [InlineData("1.0.0", "2.0.0", "2.1.0", "A newer version of Plain Paper Scanner is available for download.  We recommend you stay with the current version.", "wpLogin")]
        [InlineData("1.0.0", "2.1.0", "2.1.0", "A newer version of Plain Paper Scanner is available for download.  We recommended you upgrade to the latest version.", "wpCheck")]
        [InlineData("2.1.0", "2.1.0", "2.1.0", "A newer version of Plain Paper Scanner is required for scanning.", "wpCheck")]
        public void Update_check_words_each_tier_of_the_server_versions(string required, string recommended, string latest, string description, string page)
        {
            using (AwareServer server = new AwareServer(required, recommended, latest))
            {
                Ui.Run(() =>
                {
                    SavedConfiguration.Save(server.Url);
                    WizardDriver w = new WizardDriver();
                    w.ClickNext();
                    // Waits for the description, which is filled once the server answers.
                    Ui.WaitFor(() => w.Text("lblUpdateDescription") != "");

                    Assert.Equal(description, w.Text("lblUpdateDescription"));
                    Assert.Equal(page, w.Page);
                    // Next stays enabled unless the required version, 2.1.0 in the last row, is
                    // above the running one.
                    Assert.Equal(required != "2.1.0", w.Wizard.NextEnabled);
                    w.Form.Close();
                });
            }
        }

        [Fact]
        public void Update_check_that_fails_moves_on_and_checks_again_on_the_next_visit()
        {
            using (AwareServer server = new AwareServer())
            {
                Ui.Run(() =>
                {
                    SavedConfiguration.Save(server.Url);
                    using (Dialogs dialogs = new Dialogs())
                    {
                        WizardDriver w = new WizardDriver();
                        // The server is disposed before Next, so the version request fails.
                        server.Dispose();
                        w.ClickNext();
                        // A failed check shows one message but still moves on to login.
                        w.WaitForPage("wpLogin");
                        Assert.Equal("Could not check for updated version.", dialogs.Messages.Single());

                        w.ClickBack();
                        // Two Backs lead from login back to the intro.
                        w.ClickBack();
                        Assert.Equal("wpIntro", w.Page);
                        w.ClickNext();
                        w.WaitForPage("wpLogin");
                        // Coming forward again checks once more, so a second message appears.
                        Assert.Equal(2, dialogs.Messages.Count);
                        w.Form.Close();
                    }
                });
            }
        }

        [Fact]
        public void Login_rejects_a_wrong_password_then_logs_in_and_loads_the_profiles()
        {
            using (AwareServer server = new AwareServer())
            {
                Ui.Run(() =>
                {
                    SavedConfiguration.Save(server.Url);
                    using (Dialogs dialogs = new Dialogs())
                    {
                        WizardDriver w = new WizardDriver();
                        w.ClickNext();
                        w.WaitForPage("wpLogin");

                        w.Type("txtUsername", "teacher");
                        w.Type("txtPassword", "wrong wrong wrong wrong");
                        w.ClickNext();
                        // The wrong password shows one message and the login error label, and the
                        // page stays.
                        Assert.StartsWith("We could not log you in", dialogs.Messages.Single());
                        Assert.True(w.Control<Label>("lblLoginError").Visible);
                        Assert.Equal("wpLogin", w.Page);

                        w.Type("txtPassword", "abcd efgh ijkl mnop");
                        // The right password moves on to scan type, loads the server's two
                        // profiles and writes the password into the configuration file.
                        w.ClickNext();
                        Assert.Equal("wpScanType", w.Page);
                        Assert.Equal(2, ScannerProfiles.Profiles.Count);
                        Assert.Contains("<Password>abcd efgh ijkl mnop</Password>", File.ReadAllText(SavedConfiguration.File));
                        w.Form.Close();
                    }
                });
            }
        }

        [Fact]
        public void Saved_password_logs_in_by_itself_and_a_lost_server_returns_to_settings()
        {
            using (AwareServer server = new AwareServer())
            {
                Ui.Run(() =>
                {
                    // A saved password logs in without typing.
                    SavedConfiguration.Save(server.Url, "teacher", "abcd efgh ijkl mnop");
                    WizardDriver w = new WizardDriver();
                    w.ClickNext();
                    w.WaitForPage("wpScanType");
                    w.Form.Close();
                });

                Ui.Run(() =>
                {
                    // With only the user saved, the wizard stops on login for the password.
                    SavedConfiguration.Save(server.Url, "teacher");
                    using (Dialogs dialogs = new Dialogs())
                    {
                        WizardDriver w = new WizardDriver();
                        w.ClickNext();
                        w.WaitForPage("wpLogin");
                        // The server goes away after login is reached, so the login call fails.
                        server.Dispose();

                        w.Type("txtPassword", "abcd efgh ijkl mnop");
                        w.ClickNext();

                        Assert.StartsWith("Please make sure your connection information is correct.", dialogs.Messages.Single());
                        // The lost server sends the wizard back to settings.
                        Assert.Equal("wpSettings", w.Page);
                        w.Form.Close();
                    }
                });
            }
        }
    }
}
