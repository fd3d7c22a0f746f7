/*
 * Each test starts simulated devices on loopback addresses and opens the app with one matching row
 * per device. It waits for every row to connect, checks all rows, then runs phonebook export,
 * phonebook import or log export. It then inspects the files written and the status in column 8 of
 * the grid. Output folders under the temp path are emptied before use, so files from earlier runs
 * cannot satisfy an assertion.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace VCUtility.Tests
{
    public class PhonebookLogTests
    {
        /// <summary>
        /// Deletes any existing folder recursively and then recreates it, so the folder always
        /// exists and starts empty.
        /// </summary>
        private static string EmptyFolder(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "vcutility-tests", name);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Rows are indexed from 0, so rows = 2 waits on rows 0 and 1 in turn before select-all is
        /// clicked on the UI thread.
        /// </summary>
        private static void ConnectAndSelectAll(App app, int rows)
        {
            for (int i = 0; i < rows; i++)
                app.WaitStatus(i, "Connected");
            app.Ui(() => app.Get<Button>("buttonSelectAll").PerformClick());
        }

        [Fact]
        public void ExportPhonebooks_WritesAFileForEachCheckedDevice()
        {
            using (var roomA = new Device("127.0.0.2", "1234", "--name", "RoomA"))
            using (new Device("127.0.0.3", "1234", "--name", "RoomB"))
            using (var app = new App("A 127.0.0.2 1234", "B 127.0.0.3 1234"))
            {
                ConnectAndSelectAll(app, 2);
                string dir = EmptyFolder("phonebooks");
                app.Ui(() => app.Call("PBExportApply", dir));
                Assert.Contains("Name=\"RoomA\"", File.ReadAllText(Path.Combine(dir, "VCPhoneBook_127.0.0.2.xml")));
                Assert.Contains("Name=\"RoomB\"", File.ReadAllText(Path.Combine(dir, "VCPhoneBook_127.0.0.3.xml")));
                Assert.Equal("Completed", app.Cell(1, 8));

                // The second export runs with RoomA's device stopped, in a freshly emptied folder;
                // it then checks row 0's status cell and that RoomB's file is written again.
                roomA.Dispose();
                dir = EmptyFolder("phonebooks");
                app.Ui(() => app.Call("PBExportApply", dir));
                Assert.Equal("Completed", app.Cell(0, 8));
                Assert.True(File.Exists(Path.Combine(dir, "VCPhoneBook_127.0.0.3.xml")));
            }
        }

        [Fact]
        public void ImportPhonebook_ThenExportGivesItBack()
        {
            using (var device = new Device("127.0.0.2", "1234"))
            using (var app = new App("A 127.0.0.2 1234"))
            {
                ConnectAndSelectAll(app, 1);
                string dir = EmptyFolder("import");
                string phonebook = "<?xml version=\"1.0\"?>\n<PhoneBook>\n  <Entry Name=\"Helpdesk\" Number=\"200\" />\n</PhoneBook>\n";
                File.WriteAllText(Path.Combine(dir, "book.xml"), phonebook);
                // Called directly rather than through app.Ui, passing the phonebook path and row
                // index 0.
                app.Call("PBImportApply", Path.Combine(dir, "book.xml"), 0);
                Assert.Equal("Completed", app.Cell(0, 8));
                Assert.True(device.Saw("Phonebook imported"));
                app.Ui(() => app.Call("PBExportApply", dir));
                // The export must give back the imported text exactly, including the XML
                // declaration and the trailing newline.
                Assert.Equal(phonebook, File.ReadAllText(Path.Combine(dir, "VCPhoneBook_127.0.0.2.xml")));
            }
        }

        [Fact]
        public void ExportLog_WritesTheDevicesLogAndCompletes()
        {
            using (new Device("127.0.0.2", "1234"))
            using (var app = new App("A 127.0.0.2 1234"))
            {
                ConnectAndSelectAll(app, 1);
                string dir = EmptyFolder("logs");
                app.Ui(() =>
                {
                    app.Get<TabControl>("tabControl").SelectedIndex = 2;
                    app.Get<TextBox>("textBoxExportLogPath").Text = dir;
                });
                app.Click("buttonExportLog");
                // Log export finishes later, so this polls row 0's status cell, passing 20 as the
                // limit to WaitFor.
                App.WaitFor(() => app.Cell(0, 8) == "Completed", 20);
                // The .rar output is read as plain text and must contain the device's login line.
                Assert.Contains("Login vcuser", File.ReadAllText(Path.Combine(dir, "VCLog_127.0.0.2.rar")));
            }
        }
    }
}
