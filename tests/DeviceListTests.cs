/*
 * Drives Form1 against node device processes on loopback addresses to check the device list:
 * logging in saved and added devices, refusing bad entries, renaming, deleting, logging out on
 * close and writing debug messages. Each test starts its devices before App, so they are listening
 * when Form1 logs in. The using blocks dispose in reverse order, so Form1 closes before the
 * devices stop. Tests run one at a time, as App.cs turns parallelization off, because all of them
 * share VC.bin and the 127.0.0.x addresses.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace VCUtility.Tests
{
    public class DeviceListTests
    {
        [Fact]
        public void Start_LogsInToEverySavedDevice()
        {
            using (var a = new Device("127.0.0.2", "1234", "--name", "會議室", "--fw", "VC_A1_1.00", "--mac", "00:11:22:33:44:02"))
            using (var b = new Device("127.0.0.3", "pass", "--model", "VC-2000"))
            using (var app = new App("Room%20A 127.0.0.2 1234", "RoomB 127.0.0.3 pass"))
            {
                // Nine columns, though Rows compares only the first eight.
                Assert.Equal(9, app.Ui(() => app.List.Columns.Count));
                app.WaitStatus(0, "Connected");
                app.WaitStatus(1, "Connected");
                // The saved "Room%20A" shows as "Room A". The columns run number, name, status,
                // model, site name, FW version, IP and MAC, and the non-ASCII site name must
                // appear as plain text.
                Assert.Equal("1|Room A|Connected|VC-1000|會議室|VC_A1_1.00|127.0.0.2|00:11:22:33:44:02", app.Rows()[0]);
                // Without --name, the test expects the site name "Meeting Room".
                Assert.StartsWith("2|RoomB|Connected|VC-2000|Meeting Room|", app.Rows()[1]);
            }
        }

        [Fact]
        public void Add_LogsInAndSavesThePasswordProtected_AndRefusesMistakes()
        {
            string[] saved;
            using (new Device("127.0.0.2", "1234"))
            {
                using (var app = new App())
                {
                    app.Add("Room A", "127.0.0.2", "1234");
                    app.WaitStatus(0, "Connected");
                    // The saved line keeps %20 for the space. Its third field must not contain the
                    // typed password, as checked below.
                    Assert.Equal(new[] { "Room%20A 127.0.0.2" }, App.SavedList());
                    saved = File.ReadAllLines(Path.Combine(App.DataPath, "VC.bin"));
                    Assert.DoesNotContain("1234", saved[0].Split(' ')[2]);

                    // Each of the next three adds must be refused with a box: the same IP again,
                    // the same name again, and an empty password.
                    app.Add("Room B", "127.0.0.2", "1234");
                    app.CloseBox();
                    app.Add("Room A", "127.0.0.3", "1234");
                    app.CloseBox();
                    app.Add("Room C", "127.0.0.3", "");
                    app.CloseBox();
                    Assert.Single(app.Rows());
                    Assert.Single(App.SavedList());
                }
                // Restarting from the saved lines shows the stored password still logs in. The
                // first App has already restored VC.bin.
                using (var again = new App(saved))
                    again.WaitStatus(0, "Connected");
            }
        }

        [Fact]
        public void Add_WrongPassword_Disconnects()
        {
            using (new Device("127.0.0.2", "1234"))
            using (var app = new App())
            {
                app.Add("Room A", "127.0.0.2", "4321");
                // A wrong password must raise a box captioned "warning", leave the row at
                // "Disconnect" and write "Login Failed." into log127.0.0.2.txt.
                Assert.Equal("warning", app.CloseBox());
                Assert.Equal("Disconnect", app.Cell(0, 2));
                Assert.Contains("Login Failed.", File.ReadAllText(Path.Combine(App.DataPath, "log127.0.0.2.txt")));
            }
        }

        [Fact]
        public void Rename_DoubleClickTypeEnter()
        {
            using (new Device("127.0.0.2", "1234"))
            using (var app = new App("RoomA 127.0.0.2 1234"))
            {
                app.WaitStatus(0, "Connected");
                TextBox edit = app.Get<TextBox>("textBoxEdit");
                // A double click (clicks = 2) at (100, 30) is what the test relies on to hit row
                // 0's name. It expects an edit box showing the current name.
                app.Ui(() => App.Raise(app.List, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 2, 100, 30, 0)));
                Assert.True(app.Ui(() => edit.Visible));
                Assert.Equal("RoomA", app.Ui(() => edit.Text));
                app.Ui(() =>
                {
                    edit.Text = "Board Room";
                    // Enter must commit the new name to the cell and to VC.bin, with %20 for the
                    // space.
                    App.Raise(edit, "OnKeyDown", new KeyEventArgs(Keys.Return));
                });
                Assert.Equal("Board Room", app.Cell(0, 1));
                Assert.Equal(new[] { "Board%20Room 127.0.0.2" }, App.SavedList());
            }
        }

        [Fact]
        public void SelectAllDelete_RemovesCheckedAndLogsInTheRestAgain()
        {
            using (new Device("127.0.0.2", "1234"))
            using (new Device("127.0.0.3", "1234"))
            using (new Device("127.0.0.4", "1234"))
            using (var app = new App("A 127.0.0.2 1234", "B 127.0.0.3 1234", "C 127.0.0.4 1234"))
            {
                for (int i = 0; i < 3; i++)
                    app.WaitStatus(i, "Connected");
                // Select all, uncheck C, delete: A and B go, and C must be renumbered 1 and log in
                // again.
                app.Ui(() =>
                {
                    app.Get<Button>("buttonSelectAll").PerformClick();
                    app.List.Items[2].Checked = false;
                    app.Get<Button>("buttonDeleteVC").PerformClick();
                });
                Assert.Equal(new[] { "C 127.0.0.4" }, App.SavedList());
                Assert.Equal("1", app.Cell(0, 0));
                app.WaitStatus(0, "Connected");
            }
        }

        [Fact]
        public void Delete_RefusedWhileLoggingIn()
        {
            // Listens on port 80 but never accepts, so B's login gets no answer and B stays at
            // "logging...". Delete must then be refused with a box, even though only A is checked.
            var silent = new TcpListener(IPAddress.Parse("127.0.0.5"), 80);
            silent.Start();
            using (new Device("127.0.0.2", "1234"))
            using (var app = new App("A 127.0.0.2 1234", "B 127.0.0.5 1234"))
            {
                app.WaitStatus(0, "Connected");
                app.Ui(() => app.List.Items[0].Checked = true);
                app.Click("buttonDeleteVC");
                app.CloseBox();
                Assert.Equal("logging...", app.Cell(1, 2));
                // Nothing was deleted: VC.bin still holds both lines.
                Assert.Equal(2, App.SavedList().Length);
            }
            silent.Stop();
        }

        [Fact]
        public void Close_LogsOutOfEveryDevice()
        {
            using (var device = new Device("127.0.0.2", "1234"))
            using (var app = new App("A 127.0.0.2 1234"))
            {
                app.WaitStatus(0, "Connected");
                // Disposing inside the using closes Form1 while the device still runs, so the
                // device can record the Logout.
                app.Dispose();
                Assert.False(app.Running);
                Assert.True(device.Saw("Logout"));
            }
        }

        [Fact]
        public void DebugMessage_WritesTheChannelsMessagesIntoTheDataFolder()
        {
            using (new Device("127.0.0.2", "1234"))
            using (var app = new App())
            {
                // The test expects an IP of "DebugMessage 0" with an empty name to turn on channel
                // 0's debug messages. The device added next should then write "docmd getinfo" into
                // vcUtiDbg0.txt.
                app.Add("", "DebugMessage 0", "");
                app.Add("Room A", "127.0.0.2", "1234");
                app.WaitStatus(0, "Connected");
                Assert.Contains("docmd getinfo", File.ReadAllText(Path.Combine(App.DataPath, "vcUtiDbg0.txt")));
            }
        }
    }
}
