using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DXScreensaver
{
	/// <summary>
	/// The settings dialog. Each drop-down list offers the text that Screensaver.LoadSettings looks
	/// for and its opposite, and its Text is stored under the value name LoadSettings reads.
	/// </summary>
	public class SettingsForm : Form
	{
		const string KeyName = "SOFTWARE\\DXHRInGameScreenSaver";

		// Value name, the text that turns the option on, its opposite, whether it is on with no key.
		static readonly string[,] Options =
		{
			{ "text", "StandardScreen", "SecondaryScreen", "on" },
			{ "text2", "Animated", "Still", "on" },
			{ "text3", "HighRez", "LowRez", "on" },
			{ "text4", "Performance", "Quality", "off" },
			{ "text5", "Gamma", "NoGamma", "on" },
		};

		ComboBox[] lists = new ComboBox[Options.GetLength(0)];

		/// <summary>
		/// The dialog's owner is the window that Program passes to ShowDialog.
		/// </summary>
		public SettingsForm(IntPtr parent)
		{
			Text = "Screensaver Settings";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(240, 40 + lists.Length * 30);

			RegistryKey rk = Registry.CurrentUser.OpenSubKey(KeyName);
			for(int i = 0; i < lists.Length; i++)
			{
				lists[i] = new ComboBox();
				lists[i].DropDownStyle = ComboBoxStyle.DropDownList;
				lists[i].Items.AddRange(new object[] { Options[i, 1], Options[i, 2] });
				lists[i].SetBounds(10, 10 + i * 30, 220, 24);
				// As LoadSettings reads them: with a key present, a missing value is off.
				bool on = rk == null ? Options[i, 3] == "on" : (string)rk.GetValue(Options[i, 0]) == Options[i, 1];
				lists[i].SelectedIndex = on ? 0 : 1;
				Controls.Add(lists[i]);
			}
			if(rk != null) rk.Close();

			Button ok = new Button();
			ok.Text = "OK";
			ok.SetBounds(70, ClientSize.Height - 32, 75, 24);
			ok.Click += new EventHandler(ok_Click);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(155, ClientSize.Height - 32, 75, 24);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		void ok_Click(object sender, EventArgs e)
		{
			RegistryKey rk = Registry.CurrentUser.CreateSubKey(KeyName);
			for(int i = 0; i < lists.Length; i++)
				rk.SetValue(Options[i, 0], lists[i].Text);
			rk.Close();
			DialogResult = DialogResult.OK;
		}
	}
}
