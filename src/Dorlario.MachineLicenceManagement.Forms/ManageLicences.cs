using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Dorlario.MachineLicenceManagement;

namespace Dorlario.MachineLicenceManagement
{
    public partial class ManageLicences : Form
    {
        public ManageLicences(bool noTestLicAvailable = false)
        {
            this.InitializeComponent();

            // Relative paths resolve against the current working directory. The help button shows
            // only if Full.chm or Basic.chm is found there.
            if (System.IO.Directory.Exists("Hilfe"))
            {
                if (System.IO.File.Exists("Hilfe\\Full.chm") || System.IO.File.Exists("Hilfe\\Basic.chm"))
                {
                    this.btn_Help.Visible = true;
                }
                else
                {
                    this.btn_Help.Visible = false;
                }
            }
            else
            {
                this.btn_Help.Visible = false;
            }

            // This must run after InitializeComponent, because only controls that already exist
            // get the drag handlers. The form has no control box, so dragging any control is the
            // way to move it.
            this.ScanChildren(this);
            if(noTestLicAvailable)
            {
                // noMacCheck is passed to CheckKey on both imports; test generation always passes
                // false.
                this.noMacCheck = true;
            }
        }

        /// <summary>
        /// Rekursive Methode zur verarbeitung von benutzerdefinierten Controls
        /// EventHandler für das Verschieben des Fensters an diese Controls zuweisen
        /// </summary>
        /// <param name="c">Übergebendes Control</param>
        private void ScanChildren(Control c)
        {
            foreach (Control x in c.Controls)
            {
                x.MouseDown += new MouseEventHandler(this.panel_MouseDown);
                x.MouseMove += new MouseEventHandler(this.panel_MouseMove);
                if (x.HasChildren == true)
                {
                    this.ScanChildren(x);
                }
            }
        }

        /// <summary>
        /// Öffnet einen Dateidialogfenster
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_OpenFileDialog_Click(object sender, EventArgs e)
        {
            // Only a confirmed dialog enables the file import; typing a path by hand does not.
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.txt_Filename.Text = this.openFileDialog1.FileName;
                this.btn_ImportFromFile.Enabled = true;
            }
        }

        /// <summary>
        /// Beim Drücken des Buttons "Import from file" wird versucht eine Datei
        /// zu laden und in eine Instanz der Klasse "LicenceImport" zu schreiben
        /// 
        /// Überprüfung des Lizenzschlüssel mit Hilfe einer Instanz in "CryptoLibV1.cs"
        /// 
        /// Lizenz wird in der Datenbank gespeichert
        /// 
        /// Meldung wird angezeigt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ImportFromFile_Click(object sender, EventArgs e)
        {
            int result = -1;
            ICryptoLib c = new CryptoLibV1();
            LicenceRepository lr = new LicenceRepository();

            LicenceImport licence = null;

            // If the file is missing or ImportFromFile returns null, result stays -1 and the error
            // box shows "(-1)".
            if (System.IO.File.Exists(this.txt_Filename.Text))
            {
                licence = lr.ImportFromFile(this.txt_Filename.Text);
            }

            // "0-0" is what is passed in; the identifier actually stored comes back in
            // check.Identifier.
            string identifier = "0-0";
            if (licence != null)
            {
                var check = c.CheckKey(licence.Key, licence.maschid, new HardwareInformation().GetPossibleSerials(), identifier, this.noMacCheck);
                if (check.IsValid) //Lizenz gültig
                {
                    licence.Identifier = check.Identifier;
                    licence.validDate = check.ValidUntil;
                    // SaveLicence returning 0 means success. Any other value, or a failed check,
                    // shows the error box, and after a failed check it follows the error-code box.
                    result = (int)lr.SaveLicence(licence);
                }
                else
                {
                    MessageBox.Show("Fehlernr " + check.ErrorCode.ToString());
                }
            }

            if (result == 0)
            {
                MessageBox.Show("Licence imported successful", "Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
            }
            else
            {
                MessageBox.Show($"Licence cannot be imported ({result})!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Beim drücken des Buttons "Import Manually" wird versucht den angegebenen
        /// Lizenzschlüssel in eine Instanz der Klasse "LicenceImport" zu schreiben
        /// 
        /// Überprüfung des Lizenzschlüssel mit Hilfe einer Instanz in "CryptoLibV1.cs"
        /// 
        /// Lizenz wird in der Datenbank gespeichert
        /// 
        /// Meldung wird angezeigt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ImportManual_Click(object sender, EventArgs e)
        {
            int result = -1;
            ICryptoLib c = new CryptoLibV1();
            LicenceRepository lr = new LicenceRepository();

            LicenceImport licence = new LicenceImport();
            // The mask accepts letters in either case, so the key is upper-cased before it is
            // checked.
            licence.Key = this.maskedTextBox1.Text.ToUpper();
            licence.maschid = this.txt_MachineID.Text;
            licence.Customer = this.txt_Customer.Text;

            string identifier = "0-0";
            if (licence != null)
            {
                var check = c.CheckKey(licence.Key, licence.maschid, new HardwareInformation().GetPossibleSerials(), identifier, this.noMacCheck);
                if (check.IsValid) //Lizenz gültig
                {
                    licence.Identifier = check.Identifier;
                    licence.validDate = check.ValidUntil;
                    result = (int)lr.SaveLicence(licence);
                }
                else
                {
                    MessageBox.Show("Fehlernr " + check.ErrorCode.ToString());
                }
            }

            if (result == 0)
            {
                MessageBox.Show("Licence imported successful", "Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
            }
            else
            {
                MessageBox.Show($"Licence cannot be important!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Buttons "Save Request" und "Generate" nur aktivieren,
        /// wenn eine Maschinen-ID eingegeben und mindestens eine Berechtigung gewählt ist
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void masch_box_TextChanged(object sender, EventArgs e)
        {
            this.btn_SaveRequest.Enabled = this.btn_GenerateSave.Enabled = this.masch_box.Text != "" && this.groupBoxPermissions1.GetPermission() > 0;
        }

        /// <summary>
        /// Activate Button : save request only when masch_box is filled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_Permissions_CheckedChanged(object sender, EventArgs e)
        {
            this.btn_SaveRequest.Enabled = this.btn_GenerateSave.Enabled = this.masch_box.Text != "" && this.groupBoxPermissions1.GetPermission() > 0;
        }

        /// <summary>
        /// Schreibt in die Datenbank eine Testlizenz, gültig bis zum Monatsende in 30 Tagen
        /// Erzeugt einen Lizenzschlüssel
        /// 
        /// Quell-Code i.O.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_GenerateSave_Click(object sender, EventArgs e)
        {
            int result = -1;
            ICryptoLib c = new CryptoLibV1();

            int permissions = this.groupBoxPermissions1.GetPermission();

            // The test licence runs to the last day of the month that falls 30 days ahead, at
            // midnight. Jan 15 gives Feb 14, which becomes Feb 28 (29 in a leap year).
            DateTime valid = DateTime.Now + new TimeSpan(30, 0, 0, 0, 0);
            valid = new DateTime(valid.Date.Year, valid.Date.Month, DateTime.DaysInMonth(valid.Date.Year, valid.Date.Month));

            string kunde = "Testcustomer";
            string maschineID = string.IsNullOrEmpty(this.masch_box.Text) ? "123" : this.masch_box.Text;
            // Generation binds the key to GetHardwareInfoV1(false), while a saved request carries
            // GetHardwareInfoV2.
            string cpuserial = (new HardwareInformation()).GetHardwareInfoV1(false);

            string lic = c.GenerateKey(kunde, maschineID, cpuserial, DateTime.Now, valid, permissions);

            string indentifyer = "0-0";

            LicenceImport licence = new LicenceImport();
            licence.Key = lic;
            licence.maschid = maschineID;
            licence.Customer = kunde;
            licence.IsTestLicence = true;

            // The new key is checked at once, and the stored identifier and expiry come from that
            // check rather than from the value computed above.
            var test = c.CheckKey(lic, maschineID, new HardwareInformation().GetPossibleSerials(), indentifyer, false);
            if (test.IsValid) //Lizenz gültig
            {
                licence.Identifier = test.Identifier;
                licence.validDate = test.ValidUntil;
                LicenceRepository lr = new LicenceRepository();
                result = (int)lr.SaveLicence(licence);
            }
            else
            {
                MessageBox.Show("Fehlernr " + test.ErrorCode.ToString());
            }

            if (result == 0)
            {
                MessageBox.Show("Test-licence saved successful", "Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // This text is shown for every nonzero result, including a failed check.
                MessageBox.Show($"Test-licence cannot be saved!\r\nMaximum test licence generations exceeded.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The form closes whether or not saving succeeded.
            this.Close();
        }

        /// <summary>
        /// KeyPress-Ereignis (Zahlen only)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_MaschiId_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Char 8 is backspace, allowed so that digits can be deleted; every other non-digit
            // key is swallowed.
            string allowedChar = "1234567890" + (char)(8);
            if (allowedChar.IndexOf(e.KeyChar.ToString()) < 0)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Methodenname : panel_MouseDown
        /// Mausklick Ereignis (Mausposition speichern beim drücken der Maustaste)
        /// 
        /// Quell-Code i.O.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panel_MouseDown(object sender, MouseEventArgs e)
        {
            // e.Location is relative to whichever control was pressed, not to the form. Because
            // that offset is the same for down and move on the same control, only the difference
            // matters.
            this._ClickPos = this.PointToScreen(e.Location);
            this._WindowPos = new Point(this.Location.X, this.Location.Y);
        }

        /// <summary>
        /// Methodenname : panel_MouseMove
        /// Mausbewegung (Mausposition verschieben beim halten einer Maustaste)
        /// 
        /// Quell-Code i.O.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panel_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point ptCurrentPos = this.PointToScreen(e.Location);
                // Pressed at screen (100,100) with the window at (50,50), then moved to (130,90):
                // the delta is (-30,10), and the window moves to (80,40).
                ptCurrentPos = new Point(this._ClickPos.X - ptCurrentPos.X, this._ClickPos.Y - ptCurrentPos.Y);
                this.Location = new Point(this._WindowPos.X - ptCurrentPos.X, this._WindowPos.Y - ptCurrentPos.Y);
            }
        }

        /// <summary>
        /// Open SaveFileDialog and fill it with request-data in a file
        /// This file can then be read by another program and license can be created from it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_SaveRequest_Click(object sender, EventArgs e)
        {
            var fileDialog = new SaveFileDialog();
            // Format: a header line, then one tab-separated name and value per line.
            string fileContent = "LicenceRequestFile - " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + Environment.NewLine;
            fileContent += "MachineID\t" + this.masch_box.Text + Environment.NewLine;
            fileContent += "Permissions\t" + this.groupBoxPermissions1.GetPermission().ToString() + Environment.NewLine;
            fileContent += "CPUSerial\t" + (new HardwareInformation()).GetHardwareInfoV2().ToBase64String() + Environment.NewLine;

            fileDialog.OverwritePrompt = true;
            fileDialog.Filter = "License Request File|*.lrq";

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                System.IO.File.WriteAllText(fileDialog.FileName, fileContent);
                MessageBox.Show("Licence request saved to file\r\n" + fileDialog.FileName);
            }
        }

        /// <summary>
        /// Hilfefunktion
        /// Versucht die .chm-Datei zu öffnen 
        /// und im Browser die Seite mit den Lizenzinformationen anzuzeigen
        /// 
        /// Quell-Code i.O.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Help_Click(object sender, EventArgs e)
        {
            string filenameFull = "Hilfe\\Full.chm";
            if (System.IO.File.Exists(filenameFull))
            {
                // Full.chm takes precedence over Basic.chm; both open the same topic.
                System.Windows.Forms.Help.ShowHelp(null, filenameFull, "licInfomation.html");
                return;
            }
            string filenameBasic = "Hilfe\\Basic.chm";
            if (System.IO.File.Exists(filenameBasic))
            {
                System.Windows.Forms.Help.ShowHelp(null, filenameBasic, "licInfomation.html");
                return;
            }

            // Reached only if both help files vanished after the form opened.
            this.btn_Help.Visible = false;
        }

        // Makes sure the masked textbox is filled in properly
        private void txt_ImportManual_TextChanged(object sender, EventArgs e)
        {
            // MaskFull needs all 30 key characters; the customer and machine ID only need to be
            // non-empty.
            this.btn_ImportManual.Enabled = this.txt_Customer.Text != "" && this.txt_MachineID.Text != "" && this.maskedTextBox1.MaskFull;
        }
    }
}
