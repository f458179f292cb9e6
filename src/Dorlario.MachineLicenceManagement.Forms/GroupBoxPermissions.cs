using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Dorlario.MachineLicenceManagement
{
    /// <summary>
    /// GroupBox mit je einer CheckBox pro Berechtigungsbit aus <see cref="CryptoLib.LicenceBits.Bits"/>
    /// </summary>
    public class GroupBoxPermissions : GroupBox
    {
        private readonly CheckBox chk_Codebreaker;

        /// <summary>
        /// Wird ausgelöst, sobald eine CheckBox ihren Zustand ändert
        /// </summary>
        public event EventHandler CheckedChanged;

        public GroupBoxPermissions()
        {
            var bits = (CryptoLib.LicenceBits.Bits[])Enum.GetValues(typeof(CryptoLib.LicenceBits.Bits));
            for (int i = 0; i < bits.Length; i++)
            {
                var checkBox = new CheckBox
                {
                    Name = "chk_" + bits[i],
                    Tag = (int)bits[i],
                    Text = CryptoLib.OptionsTexte((int)bits[i]),
                    Location = new Point(15 + i / 5 * 195, 19 + i % 5 * 22),
                    Size = new Size(190, 20),
                };
                // The event is passed on with the group box as sender, so handlers cannot tell
                // which box changed and must read GetPermission.
                checkBox.CheckedChanged += (sender, e) => this.CheckedChanged?.Invoke(this, e);
                this.Controls.Add(checkBox);

                // Codebreaker is the only box kept in a field, so that CodebreakerVisible can
                // reach it.
                if (bits[i] == CryptoLib.LicenceBits.Bits.Codebreaker)
                {
                    this.chk_Codebreaker = checkBox;
                }
            }
        }

        /// <summary>
        /// Zeigt oder verbirgt die CheckBox für Codebreaker
        /// </summary>
        public bool CodebreakerVisible
        {
            get => this.chk_Codebreaker.Visible;
            set => this.chk_Codebreaker.Visible = value;
        }

        /// <summary>
        /// Liefert die Berechtigungen: Bit n gesetzt für jede gewählte CheckBox n
        /// </summary>
        public int GetPermission()
        {
            // Tag holds the enum value as a bit position, so boxes 0 and 3 checked give 1 + 8 = 9.
            // C# masks the shift count to 0–31, and value 31 gives a negative sum.
            return this.Controls.OfType<CheckBox>().Where(x => x.Checked).Sum(x => 1 << (int)x.Tag);
        }
    }
}
