/*
 * Drives the ManageLicences dialog the way a user would. Each test shows a fresh dialog, fills its
 * boxes and check boxes by control name, and clicks its buttons. Meanwhile a timer closes or
 * answers every modal message box or file dialog that a click opens, and records each caption. The
 * results are then read from the licence folder shared through LicenceFolderTests, from keys
 * decoded again with CryptoLibV1, or from a written request file. Dispose closes the dialog before
 * the base class deletes the stored .lic files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Dorlario.MachineLicenceManagement.Tests;

using Xunit;

namespace Dorlario.MachineLicenceManagement.Forms.Tests
{
    /// <summary>
    /// Drives the real dialog, as the designer builds it, under Xvfb.
    /// </summary>
    public class ManageLicencesTests : LicenceFolderTests
    {
        /// <summary>
        /// xUnit creates a new instance of the test class for each test, so every test starts with
        /// untouched controls.
        /// </summary>
        private readonly ManageLicences dialog = new ManageLicences();

        public ManageLicencesTests()
        {
            // Show is non-modal and returns at once. DoEvents then handles the messages that
            // showing queued, before a test reads or sets any control.
            this.dialog.Show();
            Application.DoEvents();
        }

        public override void Dispose()
        {
            // The dialog is disposed first. Only then does the base class delete the .lic files it
            // may have written.
            this.dialog.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Searches nested containers as well. Single throws when a name is missing or occurs
        /// twice, so a renamed designer control fails the test at this call.
        /// </summary>
        private T Find<T>(string name) where T : Control => (T)this.dialog.Controls.Find(name, true).Single();

        /// <summary>
        /// A V1 key for this machine's hardware id and the customer "Acme", which the tests type
        /// into txt_Customer. Only with both does the dialog's check of the key succeed here.
        /// </summary>
        private static string KeyForThisMachine(string machineId, int permissions, DateTime validUntil) =>
            new CryptoLibV1().GenerateKey("Acme", machineId, HardwareIdOfThisMachine, DateTime.Now, validUntil, permissions);

        /// <summary>
        /// Clicks the button while a timer answers each dialog that opens: its caption is kept, then
        /// <paramref name="answer"/> fills it in, or it is closed.
        /// </summary>
        private List<string> Click(string buttonName, Action<Form> answer = null)
        {
            var captions = new List<string>();
            // A WinForms timer ticks on the UI thread. A modal box runs its own message loop, so
            // the ticks still arrive while PerformClick is blocked inside the button handler.
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (sender, e) =>
                {
                    // Only visible modal forms are taken, so the dialog itself, opened with Show,
                    // is never closed here. ToList copies the forms first, because closing them
                    // changes Application.OpenForms during enumeration.
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(x => x.Modal && x.Visible).ToList())
                    {
                        // Captions are kept in the order the boxes appear, so a click that opens
                        // two boxes in a row yields two entries.
                        captions.Add(form.Text);
                        (answer ?? (x => x.Close()))(form);
                    }
                };
                timer.Start();
                this.Find<Button>(buttonName).PerformClick();
            }
            return captions;
        }

        /// <summary>
        /// Writes the content to a file outside the licence folders, puts its path into the file-name box
        /// and enables the button, as the file picker does, then clicks Import from file.
        /// </summary>
        private List<string> ImportFromFile(string fileContent)
        {
            // The file lies in the temp folder, not in the licence folder, so any .lic found there
            // afterwards can only be the import's copy.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lic");
            File.WriteAllText(file, fileContent);
            try
            {
                this.Find<TextBox>("txt_Filename").Text = file;
                // The button stays disabled until a file has been picked, so it is enabled by hand
                // here.
                this.Find<Button>("btn_ImportFromFile").Enabled = true;
                return this.Click("btn_ImportFromFile");
            }
            finally
            {
                // Runs even when the click throws, so no temp file is left behind.
                File.Delete(file);
            }
        }

        private bool KeyPressIsRefused(string boxName, char keyChar)
        {
            var args = new KeyPressEventArgs(keyChar);
            // OnKeyPress is protected, so it is called by reflection. It raises KeyPress to the
            // dialog's handlers, and a handler that refuses the character sets Handled, which is
            // returned.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.Find<TextBox>(boxName), new object[] { args });
            return args.Handled;
        }

        [Fact]
        public void GenerateAndSaveRequest_NeedMachineIdAndAPermission()
        {
            var generate = this.Find<Button>("btn_GenerateSave");
            var saveRequest = this.Find<Button>("btn_SaveRequest");

            this.Find<TextBox>("masch_box").Text = "4711";
            // Once the machine id is typed but no permission is checked, both buttons must stay
            // disabled.
            Assert.False(generate.Enabled || saveRequest.Enabled);

            this.Find<CheckBox>("chk_HRI").Checked = true;
            // Checking one box is enough to enable both buttons, so the dialog reacts to check
            // changes as well as to text changes.
            Assert.True(generate.Enabled && saveRequest.Enabled);

            this.Find<TextBox>("masch_box").Text = "";
            Assert.False(generate.Enabled || saveRequest.Enabled);

            // Both boxes exist, found by name, but only the Codebreaker one is hidden.
            Assert.True(this.Find<CheckBox>("chk_HRI").Visible);
            Assert.False(this.Find<CheckBox>("chk_Codebreaker").Visible);
        }

        [Fact]
        public void ImportManually_NeedsCustomerMachineIdAndAFullKey()
        {
            var importManually = this.Find<Button>("btn_ImportManual");
            this.Find<TextBox>("txt_Customer").Text = "Acme";
            this.Find<TextBox>("txt_MachineID").Text = "4711";
            // Here the last group has four characters (34 in all), so the mask is not full and the
            // button stays off.
            this.Find<MaskedTextBox>("maskedTextBox1").Text = "ABCDE-ABCDE-ABCDE-ABCDE-ABCDE-ABCD";
            Assert.False(importManually.Enabled);

            // Six groups of five with dashes, 35 characters. The button is enabled although this
            // is no real key, so the enabling looks only at the box being filled.
            this.Find<MaskedTextBox>("maskedTextBox1").Text = "ABCDE-ABCDE-ABCDE-ABCDE-ABCDE-ABCDE";
            Assert.True(importManually.Enabled);

            this.Find<TextBox>("txt_Customer").Text = "";
            Assert.False(importManually.Enabled);
        }

        [Theory]
        [InlineData("masch_box")]
        [InlineData("txt_MachineID")]
        public void MachineIdBoxes_TakeDigitsOnly(string boxName)
        {
            Assert.True(this.KeyPressIsRefused(boxName, 'a'));
            Assert.True(this.KeyPressIsRefused(boxName, '-'));
            Assert.False(this.KeyPressIsRefused(boxName, '7'));
            Assert.False(this.KeyPressIsRefused(boxName, '\b'));
        }

        [Fact]
        public void ImportManually_KeyForThisMachine_IsStored_AndTheHostReadsItsOptions()
        {
            var validUntil = DateTime.Now.AddMonths(3);
            this.Find<TextBox>("txt_Customer").Text = "Acme";
            this.Find<TextBox>("txt_MachineID").Text = "4711";
            // Permissions 5 set bits 0 and 2.
            this.Find<MaskedTextBox>("maskedTextBox1").Text = KeyForThisMachine("4711", 5, validUntil);

            // A successful import shows exactly one box, captioned "Message", and writes one .lic
            // file.
            Assert.Equal(new[] { "Message" }, this.Click("btn_ImportManual"));
            Assert.Single(StoredLicenceFiles());

            Assert.Equal(5, CryptoLib.CheckLicence(out int remainingDays));
            // V1 keys run to the end of their month, so the days are counted up to MonthEnd of
            // validUntil.
            Assert.Equal((MonthEnd(validUntil) - DateTime.Now).Days, remainingDays);
        }

        [Fact]
        public void ImportManually_KeyForAnotherMachineId_ShowsTheErrorBox_AndStoresNothing()
        {
            this.Find<TextBox>("txt_Customer").Text = "Acme";
            this.Find<TextBox>("txt_MachineID").Text = "4712";
            // The key is made for machine 4711 but is typed together with machine id 4712.
            this.Find<MaskedTextBox>("maskedTextBox1").Text = KeyForThisMachine("4711", 5, DateTime.Now.AddMonths(3));

            // Last is used so the assertion holds whatever boxes come before the error box.
            Assert.Equal("Error", this.Click("btn_ImportManual").Last());
            Assert.Empty(StoredLicenceFiles());
        }

        [Fact]
        public void ImportFromFile_LicFile_IsStored()
        {
            var licence = new LicenceImport { Customer = "Acme", maschid = "4711", Key = KeyForThisMachine("4711", 4, DateTime.Now.AddMonths(2)) };

            // ToFileContent gives the .lic text, and the import must store it with the key
            // unchanged.
            Assert.Equal(new[] { "Message" }, this.ImportFromFile(licence.ToFileContent()));
            Assert.Equal(licence.Key, new LicenceRepository().GetLicences().Single().Key);
        }

        [Fact]
        public void ImportFromFile_FileThatIsNoLicence_ShowsTheErrorBox_AndStoresNothing()
        {
            // Any text that does not parse as a licence ends in the error box and leaves the
            // folder empty.
            Assert.Equal("Error", this.ImportFromFile("this is not a licence file").Last());
            Assert.Empty(StoredLicenceFiles());
        }

        [Fact]
        public void Generate_StoresATestLicenceWithTheCheckedPermissions()
        {
            this.Find<TextBox>("masch_box").Text = "4711";
            this.Find<CheckBox>("chk_VSD").Checked = true;
            this.Find<CheckBox>("chk_HRI").Checked = true;

            Assert.Equal(new[] { "Message" }, this.Click("btn_GenerateSave"));

            // The dialog's generate button stores its key as a test licence.
            var stored = new LicenceRepository().GetLicences().Single();
            Assert.True(stored.IsTestLicence);
            // The stored key is decoded with CryptoLibV1 against this machine's candidate serials.
            // VSD and HRI give 1 << 0 | 1 << 2 = 5, and the request test below shows HRI alone as
            // 1 << 2.
            var check = new CryptoLibV1().CheckKey(stored.Key, "4711", new HardwareInformation().GetPossibleSerials(), null);
            Assert.Equal(1 << 0 | 1 << 2, check.LicensedProductId);
        }

        [Fact]
        public void Help_LeavesTheModalDialogOpen()
        {
            // The help file is made as an empty file under the current directory, so the help
            // click finds it.
            Directory.CreateDirectory("Hilfe");
            File.WriteAllText("Hilfe\\Full.chm", "");
            bool helpReturned = false, openAfterHelp = false;
            try
            {
                // This test uses a second dialog shown with ShowDialog, because it needs a modal
                // one. The per-test dialog stays open beside it.
                using (var modal = new ManageLicences())
                using (var timer = new Timer { Interval = 200 })
                {
                    // Clicking in Shown runs inside the modal loop. helpReturned is set only after
                    // the click handler has returned.
                    modal.Shown += (sender, e) =>
                    {
                        ((Button)modal.Controls.Find("btn_Help", true).Single()).PerformClick();
                        helpReturned = true;
                    };
                    timer.Tick += (sender, e) =>
                    {
                        // Closes every other modal form the help click opens, and leaves the
                        // dialog under test alone.
                        Application.OpenForms.Cast<Form>().Where(x => x.Modal && x.Visible && x != modal).ToList().ForEach(x => x.Close());
                        if (helpReturned)
                        {
                            // The dialog's visibility is read once the help click is done. Closing
                            // it then ends ShowDialog, and with it the using block.
                            openAfterHelp = modal.Visible;
                            modal.Close();
                        }
                    };
                    timer.Start();
                    modal.ShowDialog();
                }
            }
            finally
            {
                // Removes the file before the folder, since Directory.Delete needs the folder to
                // be empty.
                File.Delete("Hilfe\\Full.chm");
                Directory.Delete("Hilfe");
            }
            Assert.True(helpReturned);
            Assert.True(openAfterHelp);
        }

        [Fact]
        public void SaveRequest_WritesMachineIdPermissionsAndThisMachinesHardware()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lrq");
            this.Find<TextBox>("masch_box").Text = "4711";
            this.Find<CheckBox>("chk_HRI").Checked = true;

            // The save-file dialog is recognized by its editable combo box, the file-name box. A
            // form without one, such as a message box, is just closed.
            this.Click("btn_SaveRequest", form =>
            {
                var fileNameBox = form.Controls.OfType<ComboBox>().SingleOrDefault(x => x.DropDownStyle == ComboBoxStyle.DropDown);
                if (fileNameBox == null)
                {
                    form.Close();
                    return;
                }
                fileNameBox.Text = file;
                // Pressing Save with the temp path makes the dialog write the request there.
                form.Controls.OfType<Button>().Single(x => x.Text == "Save").PerformClick();
            });

            var request = LicenceRequestModel.FromLrqFilecontent(File.ReadAllText(file));
            Assert.Equal("4711", request.Machine);
            // Only chk_HRI was checked, and the request carries 1 << 2.
            Assert.Equal(1 << 2, request.RequestedLicense);
            // SerialNo holds a V2 hardware description whose host name must be this machine's.
            Assert.Equal(System.Net.Dns.GetHostName(), HardwareInformationV2Model.Parse(request.SerialNo).Hostname);
            File.Delete(file);
        }
    }
}
