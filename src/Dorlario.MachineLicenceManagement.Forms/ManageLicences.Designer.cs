namespace Dorlario.MachineLicenceManagement
{
    partial class ManageLicences
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_GenerateSave = new System.Windows.Forms.Button();
            this.masch_box = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.grp_ImportFromFile = new System.Windows.Forms.GroupBox();
            this.btn_ImportFromFile = new System.Windows.Forms.Button();
            this.btn_OpenFileDialog = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_Filename = new System.Windows.Forms.TextBox();
            this.grp_EnterManually = new System.Windows.Forms.GroupBox();
            this.maskedTextBox1 = new System.Windows.Forms.MaskedTextBox();
            this.btn_ImportManual = new System.Windows.Forms.Button();
            this.lbl_Key = new System.Windows.Forms.Label();
            this.lbl_MachineID = new System.Windows.Forms.Label();
            this.lbl_Customer = new System.Windows.Forms.Label();
            this.txt_MachineID = new System.Windows.Forms.TextBox();
            this.txt_Customer = new System.Windows.Forms.TextBox();
            this.grp_GenerateTest = new System.Windows.Forms.GroupBox();
            this.groupBoxPermissions1 = new Dorlario.MachineLicenceManagement.GroupBoxPermissions();
            this.btn_SaveRequest = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btn_Help = new System.Windows.Forms.Button();
            this.lbl_Product = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btn_Close = new System.Windows.Forms.Button();
            this.grp_ImportFromFile.SuspendLayout();
            this.grp_EnterManually.SuspendLayout();
            this.grp_GenerateTest.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_GenerateSave
            // 
            this.btn_GenerateSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_GenerateSave.Enabled = false;
            this.btn_GenerateSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_GenerateSave.Location = new System.Drawing.Point(545, 204);
            this.btn_GenerateSave.Name = "btn_GenerateSave";
            this.btn_GenerateSave.Size = new System.Drawing.Size(111, 23);
            this.btn_GenerateSave.TabIndex = 22;
            this.btn_GenerateSave.Text = "Generate";
            this.btn_GenerateSave.UseVisualStyleBackColor = true;
            this.btn_GenerateSave.Click += new System.EventHandler(this.btn_GenerateSave_Click);
            // 
            // masch_box
            // 
            this.masch_box.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.masch_box.Location = new System.Drawing.Point(166, 19);
            this.masch_box.Name = "masch_box";
            this.masch_box.Size = new System.Drawing.Size(215, 20);
            this.masch_box.TabIndex = 24;
            this.masch_box.TextChanged += new System.EventHandler(this.masch_box_TextChanged);
            this.masch_box.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_MaschiId_KeyPress);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 13);
            this.label2.TabIndex = 23;
            this.label2.Text = "MachineID";
            // 
            // grp_ImportFromFile
            // 
            this.grp_ImportFromFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grp_ImportFromFile.Controls.Add(this.btn_ImportFromFile);
            this.grp_ImportFromFile.Controls.Add(this.btn_OpenFileDialog);
            this.grp_ImportFromFile.Controls.Add(this.label1);
            this.grp_ImportFromFile.Controls.Add(this.txt_Filename);
            this.grp_ImportFromFile.ForeColor = System.Drawing.Color.White;
            this.grp_ImportFromFile.Location = new System.Drawing.Point(12, 47);
            this.grp_ImportFromFile.Margin = new System.Windows.Forms.Padding(12, 3, 12, 3);
            this.grp_ImportFromFile.Name = "grp_ImportFromFile";
            this.grp_ImportFromFile.Size = new System.Drawing.Size(662, 101);
            this.grp_ImportFromFile.TabIndex = 25;
            this.grp_ImportFromFile.TabStop = false;
            this.grp_ImportFromFile.Text = "Import from File";
            // 
            // btn_ImportFromFile
            // 
            this.btn_ImportFromFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_ImportFromFile.Enabled = false;
            this.btn_ImportFromFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_ImportFromFile.Location = new System.Drawing.Point(545, 72);
            this.btn_ImportFromFile.Name = "btn_ImportFromFile";
            this.btn_ImportFromFile.Size = new System.Drawing.Size(111, 23);
            this.btn_ImportFromFile.TabIndex = 24;
            this.btn_ImportFromFile.Text = "Import from file";
            this.btn_ImportFromFile.UseVisualStyleBackColor = true;
            this.btn_ImportFromFile.Click += new System.EventHandler(this.btn_ImportFromFile_Click);
            // 
            // btn_OpenFileDialog
            // 
            this.btn_OpenFileDialog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_OpenFileDialog.Location = new System.Drawing.Point(387, 17);
            this.btn_OpenFileDialog.Name = "btn_OpenFileDialog";
            this.btn_OpenFileDialog.Size = new System.Drawing.Size(75, 23);
            this.btn_OpenFileDialog.TabIndex = 5;
            this.btn_OpenFileDialog.Text = "...";
            this.btn_OpenFileDialog.UseVisualStyleBackColor = true;
            this.btn_OpenFileDialog.Click += new System.EventHandler(this.btn_OpenFileDialog_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(26, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(105, 17);
            this.label1.TabIndex = 4;
            this.label1.Text = "Filename";
            // 
            // txt_Filename
            // 
            this.txt_Filename.Location = new System.Drawing.Point(166, 19);
            this.txt_Filename.Name = "txt_Filename";
            this.txt_Filename.Size = new System.Drawing.Size(215, 20);
            this.txt_Filename.TabIndex = 1;
            // 
            // grp_EnterManually
            // 
            this.grp_EnterManually.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grp_EnterManually.Controls.Add(this.maskedTextBox1);
            this.grp_EnterManually.Controls.Add(this.btn_ImportManual);
            this.grp_EnterManually.Controls.Add(this.lbl_Key);
            this.grp_EnterManually.Controls.Add(this.lbl_MachineID);
            this.grp_EnterManually.Controls.Add(this.lbl_Customer);
            this.grp_EnterManually.Controls.Add(this.txt_MachineID);
            this.grp_EnterManually.Controls.Add(this.txt_Customer);
            this.grp_EnterManually.ForeColor = System.Drawing.Color.White;
            this.grp_EnterManually.Location = new System.Drawing.Point(12, 154);
            this.grp_EnterManually.Margin = new System.Windows.Forms.Padding(12, 3, 12, 3);
            this.grp_EnterManually.Name = "grp_EnterManually";
            this.grp_EnterManually.Size = new System.Drawing.Size(662, 131);
            this.grp_EnterManually.TabIndex = 26;
            this.grp_EnterManually.TabStop = false;
            this.grp_EnterManually.Text = "Enter Manually";
            // 
            // maskedTextBox1
            // 
            this.maskedTextBox1.Location = new System.Drawing.Point(166, 71);
            this.maskedTextBox1.Mask = "aaaaa-aaaaa-aaaaa-aaaaa-aaaaa-aaaaa";
            this.maskedTextBox1.Name = "maskedTextBox1";
            this.maskedTextBox1.Size = new System.Drawing.Size(215, 20);
            this.maskedTextBox1.TabIndex = 24;
            this.maskedTextBox1.ValidatingType = typeof(System.DateTime);
            this.maskedTextBox1.TextChanged += new System.EventHandler(this.txt_ImportManual_TextChanged);
            // 
            // btn_ImportManual
            // 
            this.btn_ImportManual.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_ImportManual.Enabled = false;
            this.btn_ImportManual.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_ImportManual.Location = new System.Drawing.Point(545, 102);
            this.btn_ImportManual.Name = "btn_ImportManual";
            this.btn_ImportManual.Size = new System.Drawing.Size(111, 23);
            this.btn_ImportManual.TabIndex = 23;
            this.btn_ImportManual.Text = "Import Manually";
            this.btn_ImportManual.UseVisualStyleBackColor = true;
            this.btn_ImportManual.Click += new System.EventHandler(this.btn_ImportManual_Click);
            // 
            // lbl_Key
            // 
            this.lbl_Key.Location = new System.Drawing.Point(26, 74);
            this.lbl_Key.Name = "lbl_Key";
            this.lbl_Key.Size = new System.Drawing.Size(105, 17);
            this.lbl_Key.TabIndex = 5;
            this.lbl_Key.Text = "Licence-Key";
            // 
            // lbl_MachineID
            // 
            this.lbl_MachineID.Location = new System.Drawing.Point(26, 48);
            this.lbl_MachineID.Name = "lbl_MachineID";
            this.lbl_MachineID.Size = new System.Drawing.Size(105, 17);
            this.lbl_MachineID.TabIndex = 4;
            this.lbl_MachineID.Text = "MachineID";
            // 
            // lbl_Customer
            // 
            this.lbl_Customer.Location = new System.Drawing.Point(26, 22);
            this.lbl_Customer.Name = "lbl_Customer";
            this.lbl_Customer.Size = new System.Drawing.Size(105, 17);
            this.lbl_Customer.TabIndex = 3;
            this.lbl_Customer.Text = "Customer";
            // 
            // txt_MachineID
            // 
            this.txt_MachineID.Location = new System.Drawing.Point(166, 45);
            this.txt_MachineID.Name = "txt_MachineID";
            this.txt_MachineID.Size = new System.Drawing.Size(215, 20);
            this.txt_MachineID.TabIndex = 1;
            this.txt_MachineID.TextChanged += new System.EventHandler(this.txt_ImportManual_TextChanged);
            this.txt_MachineID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_MaschiId_KeyPress);
            // 
            // txt_Customer
            // 
            this.txt_Customer.Location = new System.Drawing.Point(166, 19);
            this.txt_Customer.Name = "txt_Customer";
            this.txt_Customer.Size = new System.Drawing.Size(215, 20);
            this.txt_Customer.TabIndex = 0;
            this.txt_Customer.TextChanged += new System.EventHandler(this.txt_ImportManual_TextChanged);
            // 
            // grp_GenerateTest
            // 
            this.grp_GenerateTest.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grp_GenerateTest.Controls.Add(this.groupBoxPermissions1);
            this.grp_GenerateTest.Controls.Add(this.btn_SaveRequest);
            this.grp_GenerateTest.Controls.Add(this.btn_GenerateSave);
            this.grp_GenerateTest.Controls.Add(this.label2);
            this.grp_GenerateTest.Controls.Add(this.masch_box);
            this.grp_GenerateTest.ForeColor = System.Drawing.Color.White;
            this.grp_GenerateTest.Location = new System.Drawing.Point(12, 291);
            this.grp_GenerateTest.Margin = new System.Windows.Forms.Padding(12, 3, 12, 12);
            this.grp_GenerateTest.Name = "grp_GenerateTest";
            this.grp_GenerateTest.Size = new System.Drawing.Size(662, 233);
            this.grp_GenerateTest.TabIndex = 27;
            this.grp_GenerateTest.TabStop = false;
            this.grp_GenerateTest.Text = "Generate Test Licence";
            // 
            // groupBoxPermissions1
            // 
            this.groupBoxPermissions1.CodebreakerVisible = false;
            this.groupBoxPermissions1.ForeColor = System.Drawing.Color.White;
            this.groupBoxPermissions1.Location = new System.Drawing.Point(27, 45);
            this.groupBoxPermissions1.Name = "groupBoxPermissions1";
            this.groupBoxPermissions1.Size = new System.Drawing.Size(601, 139);
            this.groupBoxPermissions1.TabIndex = 26;
            this.groupBoxPermissions1.TabStop = false;
            this.groupBoxPermissions1.Text = "Permissions";
            this.groupBoxPermissions1.CheckedChanged += new System.EventHandler(this.chk_Permissions_CheckedChanged);
            // 
            // btn_SaveRequest
            // 
            this.btn_SaveRequest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_SaveRequest.Enabled = false;
            this.btn_SaveRequest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_SaveRequest.Location = new System.Drawing.Point(428, 204);
            this.btn_SaveRequest.Name = "btn_SaveRequest";
            this.btn_SaveRequest.Size = new System.Drawing.Size(111, 23);
            this.btn_SaveRequest.TabIndex = 25;
            this.btn_SaveRequest.Text = "Save Request";
            this.btn_SaveRequest.UseVisualStyleBackColor = true;
            this.btn_SaveRequest.Click += new System.EventHandler(this.btn_SaveRequest_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "Licence-Files|*.lic";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(58)))), ((int)(((byte)(144)))));
            this.panel1.Controls.Add(this.btn_Help);
            this.panel1.Controls.Add(this.lbl_Product);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.grp_ImportFromFile);
            this.panel1.Controls.Add(this.grp_EnterManually);
            this.panel1.Controls.Add(this.grp_GenerateTest);
            this.panel1.Controls.Add(this.btn_Close);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(1, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(686, 536);
            this.panel1.TabIndex = 28;
            // 
            // btn_Help
            // 
            this.btn_Help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Help.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btn_Help.FlatAppearance.BorderSize = 0;
            this.btn_Help.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Help.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_Help.ForeColor = System.Drawing.Color.White;
            this.btn_Help.Location = new System.Drawing.Point(635, 4);
            this.btn_Help.Name = "btn_Help";
            this.btn_Help.Size = new System.Drawing.Size(21, 23);
            this.btn_Help.TabIndex = 29;
            this.btn_Help.Text = "?";
            this.btn_Help.UseVisualStyleBackColor = true;
            this.btn_Help.Click += new System.EventHandler(this.btn_Help_Click);
            // 
            // lbl_Product
            // 
            this.lbl_Product.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Product.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Product.Location = new System.Drawing.Point(9, 16);
            this.lbl_Product.Name = "lbl_Product";
            this.lbl_Product.Size = new System.Drawing.Size(160, 18);
            this.lbl_Product.TabIndex = 28;
            this.lbl_Product.Text = "Manage Licences";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackgroundImage = global::Dorlario.MachineLicenceManagement.Properties.Resources.QLogo_weiss_DORLARIO_RGB;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Location = new System.Drawing.Point(486, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 100);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // btn_Close
            // 
            this.btn_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Close.FlatAppearance.BorderSize = 0;
            this.btn_Close.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Close.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_Close.ForeColor = System.Drawing.Color.White;
            this.btn_Close.Location = new System.Drawing.Point(662, 4);
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.Size = new System.Drawing.Size(21, 23);
            this.btn_Close.TabIndex = 0;
            this.btn_Close.Text = "X";
            this.btn_Close.UseVisualStyleBackColor = true;
            // 
            // ManageLicences
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btn_Close;
            this.ClientSize = new System.Drawing.Size(688, 538);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "ManageLicences";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.grp_ImportFromFile.ResumeLayout(false);
            this.grp_ImportFromFile.PerformLayout();
            this.grp_EnterManually.ResumeLayout(false);
            this.grp_EnterManually.PerformLayout();
            this.grp_GenerateTest.ResumeLayout(false);
            this.grp_GenerateTest.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btn_GenerateSave;
        private System.Windows.Forms.TextBox masch_box;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox grp_ImportFromFile;
        private System.Windows.Forms.GroupBox grp_EnterManually;
        private System.Windows.Forms.GroupBox grp_GenerateTest;
        private System.Windows.Forms.TextBox txt_Customer;
        private System.Windows.Forms.Label lbl_Key;
        private System.Windows.Forms.Label lbl_MachineID;
        private System.Windows.Forms.Label lbl_Customer;
        private System.Windows.Forms.TextBox txt_MachineID;
        private System.Windows.Forms.Button btn_OpenFileDialog;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txt_Filename;
        private System.Windows.Forms.Button btn_ImportManual;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button btn_ImportFromFile;
        private System.Windows.Forms.MaskedTextBox maskedTextBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btn_Close;
        private System.Windows.Forms.Label lbl_Product;
        private System.Windows.Forms.Button btn_SaveRequest;
        private System.Windows.Forms.Button btn_Help;

        private bool noMacCheck;

        private System.Drawing.Point _ClickPos;
        private System.Drawing.Point _WindowPos;

        private GroupBoxPermissions groupBoxPermissions1;
    }
}
