/*
 * Checks Form1's firmware upgrade against a node device process: a full upgrade through every
 * status step, refusal of a file for another model, abort during upload, and the confirm box when
 * closing mid-upload. FirmwareFile writes a file whose name carries the model code and whose first
 * line carries the version. Upgrade waits for row 0, checks it, sets the path and clicks the
 * button. WaitConnectedWith then polls the row and records the statuses it passes through.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace VCUtility.Tests
{
    public class FirmwareTests
    {
        // A firmware file whose name carries the model code at Length - 12 and whose first line is the new version.
        private static string FirmwareFile(string modelCode, string version, int size)
        {
            string dir = Path.Combine(Path.GetTempPath(), "vcutility-tests");
            Directory.CreateDirectory(dir);
            // For "A1" the name is "VCFW_A1000200.dat", 17 characters long, so Length - 12 = 5,
            // where "A1" starts.
            string path = Path.Combine(dir, "VCFW_" + modelCode + "000200.dat");
            // After the version line come size filler bytes, so size sets how long the upload
            // takes. The same model code reuses and overwrites the same path.
            File.WriteAllText(path, version + "\n" + new string('x', size));
            return path;
        }

        private static void Upgrade(App app, string firmware)
        {
            app.WaitStatus(0, "Connected");
            app.Ui(() =>
            {
                app.List.Items[0].Checked = true;
                app.Get<TextBox>("textBoxFirmwarePath").Text = firmware;
            });
            // Posted with Later, because the upgrade may raise a box, as for a model mismatch,
            // that would block Ui.
            app.Click("buttonFirmwareUpgrade");
        }

        // Waits until row 0 is Connected with this FW version; gives every status it went through.
        private static List<string> WaitConnectedWith(App app, string version, int seconds)
        {
            var seen = new List<string>();
            App.WaitFor(() =>
            {
                string status = app.Cell(0, 2);
                // A status is added only when it differs from the last one, so many UPLOADING
                // reads give one entry. Polls are about 50 ms apart, so a shorter status can be
                // missed.
                if (seen.LastOrDefault() != status)
                    seen.Add(status);
                return status == "Connected" && app.Cell(0, 5) == version;
            }, seconds);
            return seen;
        }

        [Fact]
        public void Upgrade_UploadsUpdatesRebootsAndComesBackWithTheNewVersion()
        {
            using (var device = new Device("127.0.0.2", "1234", "--fw", "VC_A1_1.00", "--rate", "100000"))
            using (var app = new App("A 127.0.0.2 1234"))
            {
                Upgrade(app, FirmwareFile("A1", "VC_A1_2.00", 200000));
                List<string> seen = WaitConnectedWith(app, "VC_A1_2.00", 80);
                Assert.Equal(new[] { "UPLOADING", "UPDATING KNL", "UPDATING APP", "REBOOTING", "Connected" },
                    seen.SkipWhile(s => s != "UPLOADING").ToArray());
                Assert.True(device.Saw("Firmware uploaded: VCFW_A1000200.dat"));
            }
        }

        [Fact]
        public void Upgrade_SkipsModelsTheFileDoesNotFit()
        {
            using (var device = new Device("127.0.0.2", "1234", "--fw", "VC_A1_1.00"))
            using (var app = new App("A 127.0.0.2 1234"))
            {
                Upgrade(app, FirmwareFile("B2", "VC_B2_2.00", 1000));
                // A B2 file on an A1 device must raise a box captioned "VCUtility". After a
                // second, the row must still be Connected and the device must have received no
                // firmware.
                Assert.Equal("VCUtility", app.CloseBox());
                System.Threading.Thread.Sleep(1000);
                Assert.Equal("Connected", app.Cell(0, 2));
                Assert.False(device.Saw("Firmware"));
            }
        }

        [Fact]
        public void Abort_WhileUploading_RebootsWithTheOldVersion()
        {
            using (var device = new Device("127.0.0.2", "1234", "--fw", "VC_A1_1.00", "--rate", "100000"))
            using (var app = new App("A 127.0.0.2 1234"))
            {
                Upgrade(app, FirmwareFile("A1", "VC_A1_2.00", 1000000));
                // The file is 1,000,000 bytes against 200,000 in the full upgrade, which keeps the
                // row at UPLOADING while Abort is clicked.
                app.WaitStatus(0, "UPLOADING");
                app.Click("buttonUpgradeAbort");
                app.WaitStatus(0, "REBOOTING");
                Assert.True(device.Saw("Firmware upgrade aborted"));
                // After the abort the device must come back with its old version.
                WaitConnectedWith(app, "VC_A1_1.00", 80);
            }
        }

        [Fact]
        public void Close_WhileUploading_AsksFirst()
        {
            using (var device = new Device("127.0.0.2", "1234", "--rate", "100000"))
            using (var app = new App("A 127.0.0.2 1234"))
            {
                Upgrade(app, FirmwareFile("A1", "VC_A1_2.00", 1000000));
                app.WaitStatus(0, "UPLOADING");
                // Posted with Later so the test thread stays free to find and click the confirm
                // box.
                app.Later(() => app.Form.Close());
                ClickInConfirmBox(app, "buttonNo");
                // No must leave Form1 running. Yes must let it close, and the device must see the
                // upload aborted.
                Assert.True(app.Running);
                app.Later(() => app.Form.Close());
                ClickInConfirmBox(app, "buttonYes");
                App.WaitFor(() => !app.Running, 20);
                Assert.True(device.Saw("Firmware upgrade aborted"));
            }
        }

        /// <summary>
        /// Finds the visible FormMessageBox, reads its private button by field name and clicks it
        /// on the UI thread.
        /// </summary>
        private static void ClickInConfirmBox(App app, string button)
        {
            FormMessageBox box = null;
            App.WaitFor(() => (box = app.Ui(() => Application.OpenForms.OfType<FormMessageBox>().FirstOrDefault(f => f.Visible))) != null, 10);
            var b = (Button)typeof(FormMessageBox).GetField(button, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            app.Ui(() => b.PerformClick());
        }
    }
}
