using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading;
using Sync.Classes;

namespace Sync {
	public class FrmMessagebox : Form {
		/// <summary>
		/// Used with ReleaseCapture by the MouseDown handlers to hand a mouse press to Windows as
		/// if it were on a title bar.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		[DllImport("user32.dll")]
		public static extern bool ReleaseCapture();

		[DllImport("Gdi32.dll")]
		private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);

		[DllImport("gdi32.dll")]
		private static extern int CombineRgn(IntPtr hrgnDest, IntPtr hrgnSrc1, IntPtr hrgnSrc2, int fnCombineMode);

		[DllImport("user32.dll")]
		private static extern ushort SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool bRedraw);

		/// <summary>
		/// WM_NCLBUTTONDOWN is the Win32 non-client left-button-down message and HT_CAPTION the
		/// hit-test code for a caption; sent together, they make Windows start its own window-move
		/// loop.
		/// </summary>
		public const int WM_NCLBUTTONDOWN = 0x00A1;
		public const int HT_CAPTION = 0x0002;

		/// <summary>
		/// variable to hold the dialogResult of the ShowMessageBoxInThread method
		/// </summary>
		DialogResult dgResultForThreadedMsgBoxOnly;

		#region Windows Form Designer

		/// <summary>
		/// ResizeRedraw makes the whole form repaint on resize, so OnPaintBackground can redraw the
		/// border at the new size. The TransparentPanel is added after the designer controls.
		/// </summary>
		public FrmMessagebox() {
			InitializeComponent();

			SetStyle(ControlStyles.ResizeRedraw, true);
			Controls.Add(new TransparentPanel());
		}

		#endregion

		/// <summary>
		/// Show the customized MessageBox
		/// </summary>
		/// <param name="text"></param>
		/// <param name="caption"></param>
		/// <param name="buttons"></param>
		/// <param name="icon"></param>
		/// <returns></returns>
		static public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			// Each call builds its own form, so no state carries over between message boxes.
			// Controls are found by their Name string, which WinForms matches without regard to
			// case, so "buttonOkOnly" finds buttonOKOnly.
			FrmMessagebox frmMsgBox = new FrmMessagebox();

			// Load the text and the caption
			((Label)frmMsgBox.Controls["labelMessagesText"]).Text = text;
			((Label)frmMsgBox.Controls["labelCaption"]).Text = caption;

			// OK hides every picture button and shows only the localized btnOk. YesNo does the
			// same with btnYes and btnNo. Any other value, such as OKCancel or YesNoCancel, shows
			// the picture OK and Cancel buttons, so the result can only be OK or Cancel. pbClose
			// also gives Cancel, and Enter gives OK.
			switch(buttons) {
				case MessageBoxButtons.OK:
					((PictureBox)frmMsgBox.Controls["buttonOk"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonCancel"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonOkOnly"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonYes"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonNo"]).Visible = false;

					//Add the OK button to the flowlayout
					frmMsgBox.btnOk.Location = new Point(455, 19);
					// layoutPnlButtons is a plain Panel, not a flow layout, so the Location set
					// above is what places the button inside it.
					frmMsgBox.layoutPnlButtons.Controls.Add(frmMsgBox.btnOk);
					frmMsgBox.btnOk.Text = LocalizationResourceManager.Instance.GetLocalizedString("BTN_OK");
					frmMsgBox.btnOk.Visible = true;
					break;

				case MessageBoxButtons.YesNo:
					((PictureBox)frmMsgBox.Controls["buttonOk"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonCancel"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonOkOnly"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonYes"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonNo"]).Visible = false;

					frmMsgBox.btnYes.Text = LocalizationResourceManager.Instance.GetLocalizedString("BTN_YES");
					frmMsgBox.btnNo.Text = LocalizationResourceManager.Instance.GetLocalizedString("BTN_NO");

					//Add the Yes & NO buttons to the flowlayout
					frmMsgBox.btnNo.Location = new Point(460, 19);
					// At their minimum width of 100, Yes spans x=340 to 440 and No starts at 460,
					// which leaves a 20 px gap with Yes on the left.
					frmMsgBox.btnYes.Location = new Point(340, 19);
					frmMsgBox.layoutPnlButtons.Controls.Add(frmMsgBox.btnNo);
					frmMsgBox.layoutPnlButtons.Controls.Add(frmMsgBox.btnYes);
					frmMsgBox.btnYes.Visible = true;
					frmMsgBox.btnNo.Visible = true;
					break;

				default:
					((PictureBox)frmMsgBox.Controls["buttonOk"]).Visible = true;
					((PictureBox)frmMsgBox.Controls["buttonCancel"]).Visible = true;
					((PictureBox)frmMsgBox.Controls["buttonYes"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonNo"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonOkOnly"]).Visible = false;
					break;
			};

			// The enum gives Hand and Stop the same value as Error, Information the same as
			// Asterisk, and Warning the same as Exclamation, so those match too. None leaves the
			// icon box empty.
			switch(icon) {
				case MessageBoxIcon.Asterisk:
					((PictureBox)frmMsgBox.Controls["pictureBoxMessagebox"]).Image = SystemIcons.Asterisk.ToBitmap();
					break;

				case MessageBoxIcon.Error:
					((PictureBox)frmMsgBox.Controls["pictureBoxMessagebox"]).Image = SystemIcons.Error.ToBitmap();
					break;

				case MessageBoxIcon.Exclamation:
					((PictureBox)frmMsgBox.Controls["pictureBoxMessagebox"]).Image = SystemIcons.Exclamation.ToBitmap();
					break;

				case MessageBoxIcon.Question:
					((PictureBox)frmMsgBox.Controls["pictureBoxMessagebox"]).Image = SystemIcons.Question.ToBitmap();
					break;
			};

			// Blocks until one of the click, close or Enter handlers sets DialogResult.
			DialogResult dr = frmMsgBox.ShowDialog();
			frmMsgBox.Close();

			// Only the first form in Application.OpenForms is brought to the front; the loop
			// breaks after one pass.
			FormCollection fc = Application.OpenForms;
			foreach(Form frm in fc) {
				frm.BringToFront();
				break;
			};
			return dr;
		}
		
		/// <summary>
		/// Shows the messagebox in a thread
		/// </summary>
		/// <param name="text"></param>
		/// <param name="caption"></param>
		/// <param name="buttons"></param>
		/// <param name="icon"></param>
		/// <returns></returns>
		public  DialogResult ShowMessageBoxInThread(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) {
			// The form is set up here on the calling thread and handed to a worker. The result
			// lands in this instance's field, not in the new form's field, because the DoWork
			// handler belongs to this instance.
			FrmMessagebox frmMsgBox = new FrmMessagebox();

			// Load the text and the caption
			((Label)frmMsgBox.Controls["labelMessagesText"]).Text = text;
			((Label)frmMsgBox.Controls["labelCaption"]).Text = caption;

			switch (buttons) {
				case MessageBoxButtons.OK:
					((PictureBox)frmMsgBox.Controls["buttonOk"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonCancel"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonYes"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonNo"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonOkOnly"]).Visible = true;
					break;

				case MessageBoxButtons.YesNo:
					((PictureBox)frmMsgBox.Controls["buttonOk"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonCancel"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonOkOnly"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonYes"]).Visible = true;
					((PictureBox)frmMsgBox.Controls["buttonNo"]).Visible = true;
					break;

				default:
					((PictureBox)frmMsgBox.Controls["buttonOk"]).Visible = true;
					((PictureBox)frmMsgBox.Controls["buttonCancel"]).Visible = true;
					((PictureBox)frmMsgBox.Controls["buttonYes"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonNo"]).Visible = false;
					((PictureBox)frmMsgBox.Controls["buttonOkOnly"]).Visible = false;
					break;
			};

			switch (icon) {
				case MessageBoxIcon.Asterisk:
					((PictureBox)frmMsgBox.Controls["pictureBoxMessagebox"]).Image = SystemIcons.Asterisk.ToBitmap();
					break;

				case MessageBoxIcon.Error:
					((PictureBox)frmMsgBox.Controls["pictureBoxMessagebox"]).Image = SystemIcons.Error.ToBitmap();
					break;

				case MessageBoxIcon.Exclamation:
					((PictureBox)frmMsgBox.Controls["pictureBoxMessagebox"]).Image = SystemIcons.Exclamation.ToBitmap();
					break;

				case MessageBoxIcon.Question:
					((PictureBox)frmMsgBox.Controls["pictureBoxMessagebox"]).Image = SystemIcons.Question.ToBitmap();
					break;
			};

			// Polls every 10 ms. DoEvents keeps the calling thread's own windows processing
			// messages while the dialog runs on the worker thread.
			BackgroundWorker bgForThreadedMsgBox = new BackgroundWorker();
			bgForThreadedMsgBox.DoWork += bgForThreadedMsgBox_DoWork;
			bgForThreadedMsgBox.RunWorkerAsync(frmMsgBox);
			while(bgForThreadedMsgBox.IsBusy)
			{
				Thread.Sleep(10);
				Application.DoEvents();
			};

			FormCollection fc = Application.OpenForms;
			foreach (Form frm in fc) {
				// The form found may belong to another thread, so BringToFront is marshalled
				// through Invoke in that case.
				if (frm.InvokeRequired)
				{ frm.Invoke(new ThreadStart(delegate { frm.BringToFront(); })); }
				else
				{ frm.BringToFront(); };
				break;
			};

			// Written by bgForThreadedMsgBox_DoWork. It is read only after IsBusy turns false, so
			// the worker has already stored the value.
			return dgResultForThreadedMsgBoxOnly;
		}

		/// <summary>
		/// Routine to run the messagebox in a thread
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void bgForThreadedMsgBox_DoWork(object sender, DoWorkEventArgs e) {

			// The argument is the form passed to RunWorkerAsync. TopMost and BringToFront try to
			// keep the dialog above the caller's windows, since it runs on a different thread.
			FrmMessagebox frmMsgBox = e.Argument as FrmMessagebox;
			frmMsgBox.TopMost = true;
			frmMsgBox.BringToFront();
			dgResultForThreadedMsgBoxOnly = frmMsgBox.ShowDialog();

			frmMsgBox.Close();
		}

		private void FrmMessagebox_Paint(object sender, PaintEventArgs e)
		{
		}

		///<summary>
		/// Draw a rounded rectangle.
		///</summary>
		///
		private void DrawRoundedRectangle(Graphics gfx,
			Rectangle Bounds, int CornerRadius, Pen DrawPen,
			Color FillColor) {
			// Shrinks Bounds inward by the pen width rounded up, so the outline stays inside the
			// rectangle. With a 1 px pen, a rectangle (-1,-1,583,241) becomes (0,0,581,239). It
			// then builds a path of four corner arcs, clockwise from the top-left. CornerRadius is
			// used as each arc's width and height. CloseAllFigures joins the arcs with straight
			// edges, and the path is filled before it is outlined. The end caps of the caller's
			// pen are changed.
			try {
				// Round up to account for antialising
				int strokeOffset = Convert.ToInt32(
				Math.Ceiling(DrawPen.Width));

				Bounds = Rectangle.Inflate(Bounds,
				-strokeOffset, -strokeOffset);

				// Modify for aliasing.
				DrawPen.EndCap = DrawPen.StartCap =
						System.Drawing.Drawing2D.LineCap.Round;

				// Draw/fill the path
				System.Drawing.Drawing2D.GraphicsPath gfxPath =
								new System.Drawing.Drawing2D.GraphicsPath();

				// Arcs start at 180, 270, 0 and 90 degrees, each sweeping 90, which gives the
				// top-left, top-right, bottom-right and bottom-left corners in turn.
				gfxPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius, 180, 90);
				gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius,
			Bounds.Y, CornerRadius, CornerRadius, 270, 90);
				gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius,
			Bounds.Y + Bounds.Height - CornerRadius,
			CornerRadius, CornerRadius, 0, 90);
				gfxPath.AddArc(Bounds.X,
			Bounds.Y + Bounds.Height - CornerRadius,
			CornerRadius, CornerRadius, 90, 90);
				gfxPath.CloseAllFigures();

				using(SolidBrush fillBrush = new SolidBrush(FillColor)) {
					gfx.FillPath(fillBrush, gfxPath);
				}
				gfx.DrawPath(DrawPen, gfxPath);
				gfxPath.Dispose();
			} catch(Exception) {
				throw;
			};
		}

		/// <summary>
		/// Paints in three layers: a near-white fill over the client area, a dark outline around
		/// the whole form, and a white header box with a lighter gray outline. The header is drawn
		/// last so it sits on top.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
			Rectangle rectFormLogo = new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);

			Rectangle rectBottomLine = new Rectangle(0, this.Height - 1, this.Width, 1);
			Rectangle rectLeftLine = new Rectangle(0, 0, 1, this.Height);
			Rectangle rectTopLine = new Rectangle(0, 0, this.Width, 1);
			Rectangle rectRightLine = new Rectangle(this.Width - 1, 0, 1, this.Height);

			if(rectFormLogo.Width > 0 && rectFormLogo.Height > 0) {
				SolidBrush brush = new SolidBrush(Color.FromArgb(251, 253, 254));
				e.Graphics.FillRectangle(brush, rectFormLogo);
				brush.Dispose();
			}


			Graphics g = e.Graphics;
			// Starting one pixel outside the form offsets the one-pixel inward shrink in
			// DrawRoundedRectangle. For Width 582 the outline runs from x=0 to x=581, which is the
			// last pixel column.
			Rectangle focusRect = new Rectangle(-1, -1, this.Width + 1, this.Height + 1);
			Pen focusPen = new Pen(Color.FromArgb(87, 87, 87));

			DrawRoundedRectangle(g, focusRect, 1, focusPen, Color.White);
			focusPen.Dispose();


			// The header height follows the message label's position. With the label at Y=95 the
			// box is 55 tall before the shrink, and (1,1,Width-3,53) after it.
			focusRect = new Rectangle(0, 0, this.Width - 1, this.labelMessagesText.Location.Y - 40);
			focusPen = new Pen(Color.FromArgb(194, 194, 194));
			DrawRoundedRectangle(g, focusRect, 1, focusPen, Color.White);

			focusPen.Dispose();
		}

		/// <summary>
		/// SendMessage does not return until Windows ends the move loop, so the cursor goes back to
		/// Default only after the drag. The same pattern is repeated for the caption, message and
		/// icon.
		/// </summary>
		private void FrmMessagebox_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.Cursor = Cursors.SizeAll;
				ReleaseCapture();
				SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Forces a full repaint so the border drawn in OnPaintBackground follows the new size.
		/// </summary>
		private void FrmMessagebox_Resize(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		private void labelMessagesText_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.Cursor = Cursors.SizeAll;
				ReleaseCapture();
				SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
				this.Cursor = Cursors.Default;
			}
		}

		private void labelCaption_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.Cursor = Cursors.SizeAll;
				ReleaseCapture();
				SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
				this.Cursor = Cursors.Default;
			}
		}

		private void pictureBoxMessagebox_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.Cursor = Cursors.SizeAll;
				ReleaseCapture();
				SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Hide is followed by setting DialogResult, which ends the modal ShowDialog and makes it
		/// return Yes.
		/// </summary>
		private void buttonYes_Click(object sender, EventArgs e) {
			buttonYes.Image = Sync.Properties.Resources.ide_btn_small3;
			this.Hide();
			this.DialogResult = DialogResult.Yes;
		}

		private void buttonNo_Click(object sender, EventArgs e) {
			buttonNo.Image = Sync.Properties.Resources.ide_btn_small2;
			this.Hide();
			this.DialogResult = DialogResult.No;
		}

		/// <summary>
		/// Shared by buttonOk, buttonOKOnly and btnOk, so all three give OK.
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e) {
			buttonOk.Image = Sync.Properties.Resources.ide_btn_small2;
			this.Hide();
			this.DialogResult = DialogResult.OK;
		}

		private void buttonCancel_Click(object sender, EventArgs e) {
			buttonCancel.Image = Sync.Properties.Resources.ide_btn_small2;
			this.Hide();
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// The picture buttons switch between three images: ide_btn_small1 at rest, ide_btn_small2
		/// on hover, and ide_btn_small3 while pressed.
		/// </summary>
		private void buttonYes_MouseEnter(object sender, EventArgs e) {
			buttonYes.Image = Sync.Properties.Resources.ide_btn_small2;
		}

		private void buttonYes_MouseLeave(object sender, EventArgs e) {
			buttonYes.Image = Sync.Properties.Resources.ide_btn_small1;
		}

		private void buttonYes_MouseDown(object sender, MouseEventArgs e) {
			buttonYes.Image = Sync.Properties.Resources.ide_btn_small3;
		}

		private void buttonOk_MouseEnter(object sender, EventArgs e) {
			buttonOk.Image = Sync.Properties.Resources.ide_btn_small2;
		}

		private void buttonOk_MouseLeave(object sender, EventArgs e) {
			buttonOk.Image = Sync.Properties.Resources.ide_btn_small1;
		}

		private void buttonOk_MouseDown(object sender, MouseEventArgs e) {
			buttonOk.Image = Sync.Properties.Resources.ide_btn_small3;
		}

		private void buttonNo_MouseEnter(object sender, EventArgs e) {
			buttonNo.Image = Sync.Properties.Resources.ide_btn_small2;
		}

		private void buttonNo_MouseLeave(object sender, EventArgs e) {
			buttonNo.Image = Sync.Properties.Resources.ide_btn_small1;
		}

		/// <summary>
		/// Cancel sets its hover image on MouseMove rather than MouseEnter, so the image is set
		/// again on every mouse move over it.
		/// </summary>
		private void buttonCancel_MouseMove(object sender, MouseEventArgs e) {
			buttonCancel.Image = Sync.Properties.Resources.ide_btn_small2;
		}

		private void buttonCancel_MouseLeave(object sender, EventArgs e) {
			buttonCancel.Image = Sync.Properties.Resources.ide_btn_small1;
		}

		private void buttonCancel_MouseDown(object sender, MouseEventArgs e) {
			buttonCancel.Image = Sync.Properties.Resources.ide_btn_small3;
		}

		private void buttonOKOnly_MouseEnter(object sender, EventArgs e)
		{
			buttonOKOnly.Image = Sync.Properties.Resources.ide_btn_small2;
		}

		private void buttonOKOnly_MouseLeave(object sender, EventArgs e)
		{
			buttonOKOnly.Image = Sync.Properties.Resources.ide_btn_small1;
		}

		private void buttonOKOnly_MouseDown(object sender, MouseEventArgs e)
		{
			buttonOKOnly.Image = Sync.Properties.Resources.ide_btn_small3;
		}

		/// <summary>
		/// The close glyph ends the dialog with Cancel, whatever buttons are shown.
		/// </summary>
		private void pbClose_Click(object sender, EventArgs e)
		{
			pbClose.Image = Sync.Properties.Resources.ide_ico_close3;
			this.Hide();
			this.DialogResult = DialogResult.Cancel;
		}

		private void pbClose_MouseEnter(object sender, EventArgs e)
		{
			pbClose.Image = Sync.Properties.Resources.ide_ico_close2;
		}

		private void pbClose_MouseDown(object sender, MouseEventArgs e)
		{
			pbClose.Image = Sync.Properties.Resources.ide_ico_close3;
		}

		private void pbClose_MouseLeave(object sender, EventArgs e)
		{
			pbClose.Image = Sync.Properties.Resources.ide_ico_close1;
		}

		/// <summary>
		/// To paint the text in OK
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonOk_Paint(object sender, PaintEventArgs e)
		{
			// The picture buttons carry no text, so each Paint handler draws a fixed English label
			// in white over the image. The DPI is read from the form. If creating the Arial font
			// throws, Times New Roman is used instead. Its size is 7 above 96 DPI and 10
			// otherwise.
			int dpi = 0;
			using (Graphics graph = this.CreateGraphics())
			{
				dpi = (int)graph.DpiX;
			}
			if (dpi > 96)
			{
				try
				{
					using (Font myFont = new Font("Arial", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("OK", myFont, Brushes.White, new Point(32, 4));
					}

				}
				catch
				{
					using (Font myFont = new Font("Times New Roman", 7, FontStyle.Bold))
					{
						e.Graphics.DrawString("OK", myFont, Brushes.White, new Point(32, 4));
					}
				}
			}
			else
			{
				try
				{
					using (Font myFont = new Font("Arial", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("OK", myFont, Brushes.White, new Point(32, 4));
					}
				}
				catch
				{
					using (Font myFont = new Font("Times New Roman", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("OK", myFont, Brushes.White, new Point(32, 4));
					}
				}
			}
		}

		/// <summary>
		/// To paint the text in Cancel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonCancel_Paint(object sender, PaintEventArgs e)
		{
			int dpi = 0;
			using (Graphics graph = this.CreateGraphics())
			{
				dpi = (int)graph.DpiX;
			}
			if (dpi > 96)
			{
				try
				{
					using (Font myFont = new Font("Arial", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("Cancel", myFont, Brushes.White, new Point(17, 4));
					}

				}
				catch
				{
					using (Font myFont = new Font("Times New Roman", 7, FontStyle.Bold))
					{
						e.Graphics.DrawString("Cancel", myFont, Brushes.White, new Point(17, 4));
					}
				}
			}
			else
			{
				try
				{
					using (Font myFont = new Font("Arial", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("Cancel", myFont, Brushes.White, new Point(17, 4));
					}
				}
				catch
				{
					using (Font myFont = new Font("Times New Roman", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("Cancel", myFont, Brushes.White, new Point(17, 4));
					}
				}
			}
		}

		/// <summary>
		/// To paint the text in Yes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonYes_Paint(object sender, PaintEventArgs e)
		{
			int dpi = 0;
			using (Graphics graph = this.CreateGraphics())
			{
				dpi = (int)graph.DpiX;
			}
			if (dpi > 96)
			{
				try
				{
					using (Font myFont = new Font("Arial", 10, FontStyle.Bold))
					{
						// Unlike OK and Cancel, Yes moves its text from x=28 to x=13 above 96 DPI.
						// No and OKOnly move theirs from 32 to 13.
						e.Graphics.DrawString("Yes", myFont, Brushes.White, new Point(13, 4));
					}

				}
				catch
				{
					using (Font myFont = new Font("Times New Roman", 7, FontStyle.Bold))
					{
						e.Graphics.DrawString("Yes", myFont, Brushes.White, new Point(13, 4));
					}
				}
			}
			else
			{
				try
				{
					using (Font myFont = new Font("Arial", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("Yes", myFont, Brushes.White, new Point(28, 4));
					}
				}
				catch
				{
					using (Font myFont = new Font("Times New Roman", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("Yes", myFont, Brushes.White, new Point(28, 4));
					}
				}
			}
		}

		/// <summary>
		/// To paint the text in OKOnly
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonOKOnly_Paint(object sender, PaintEventArgs e)
		{
			int dpi = 0;
			using (Graphics graph = this.CreateGraphics())
			{
				dpi = (int)graph.DpiX;
			}
			if (dpi > 96)
			{
				try
				{
					using (Font myFont = new Font("Arial", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("OK", myFont, Brushes.White, new Point(13, 4));
					}

				}
				catch
				{
					using (Font myFont = new Font("Times New Roman", 7, FontStyle.Bold))
					{
						e.Graphics.DrawString("OK", myFont, Brushes.White, new Point(13, 4));
					}
				}
			}
			else
			{
				try
				{
					using (Font myFont = new Font("Arial", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("OK", myFont, Brushes.White, new Point(32, 4));
					}
				}
				catch
				{
					using (Font myFont = new Font("Times New Roman", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("OK", myFont, Brushes.White, new Point(32, 4));
					}
				}
			}
		}

		/// <summary>
		/// To paint the text in No
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonNo_Paint(object sender, PaintEventArgs e)
		{
			int dpi = 0;
			using (Graphics graph = this.CreateGraphics())
			{
				dpi = (int)graph.DpiX;
			}
			if (dpi > 96)
			{
				try
				{
					using (Font myFont = new Font("Arial", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("No", myFont, Brushes.White, new Point(13, 4));
					}

				}
				catch
				{
					using (Font myFont = new Font("Times New Roman", 7, FontStyle.Bold))
					{
						e.Graphics.DrawString("No", myFont, Brushes.White, new Point(13, 4));
					}
				}
			}
			else
			{
				try
				{
					using (Font myFont = new Font("Arial", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("No", myFont, Brushes.White, new Point(32, 4));
					}
				}
				catch
				{
					using (Font myFont = new Font("Times New Roman", 10, FontStyle.Bold))
					{
						e.Graphics.DrawString("No", myFont, Brushes.White, new Point(32, 4));
					}
				}
			}
		}

		/// <summary>
		/// Only above 96 DPI are the fonts replaced. At 96 or below, the designer's pixel-sized
		/// fonts are kept.
		/// </summary>
		private void FrmMessagebox_Load(object sender, EventArgs e)
		{
			int dpi = 0;
			using (Graphics graph = this.CreateGraphics())
			{
				dpi = (int)graph.DpiX;
			}
			if (dpi > 96)
			{
				List<Control> list = new List<Control>();
				ChangeFontForAllControls(this, list);
			}
		}

		/// <summary>
		/// Recurses through every child control and gives each a 12 point font. At 120 DPI that is
		/// 12 × 120 / 72 = 20 px, against the 12 px set by the designer. The caption is then set to
		/// bold 12, once per call, nested calls included, so its final font is always the bold one.
		/// </summary>
		private void ChangeFontForAllControls(Control c, List<Control> list)
		{
			foreach (Control ctrl in c.Controls)
			{
				try
				{
					ctrl.Font = new Font("Arial", 12, FontStyle.Regular);

				}
				catch
				{
					ctrl.Font = new Font("Times New Roman", 7, FontStyle.Regular);
				}
				if (ctrl.Controls.Count > 0)
				{
					ChangeFontForAllControls(ctrl, list);
				};
			};

			try { labelCaption.Font = new Font("Arial", 12, FontStyle.Bold); }
			catch { labelCaption.Font = new Font("Times New Roman", 11, FontStyle.Bold); };
		}

		/// <summary>
		/// Setting TopMost and then clearing it raises the window above others once, without
		/// leaving it always on top.
		/// </summary>
		private void FrmMessagebox_Shown(object sender, EventArgs e)
		{
			this.TopMost = true;
			this.TopMost = false;
		}

		private void buttonNo_MouseDown(object sender, MouseEventArgs e)
		{
			buttonNo.Image = Sync.Properties.Resources.ide_btn_small3;
		}
		/// <summary>
		/// Enter always ends the dialog with OK, even when a Yes/No layout is shown.
		/// </summary>
		private void FrmMessagebox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Return)
			{
				buttonOk.Image = Sync.Properties.Resources.ide_btn_small2;
				this.Hide();
				this.DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// components stays null unless the designer creates it, hence the null check.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// buttonYes and buttonOk share the location (181,121). buttonNo, buttonCancel and
		/// buttonOKOnly share (280,121). Visibility therefore decides which button is seen at each
		/// spot. The three CustomButtons are created here but not added to the form; only Show
		/// places them in layoutPnlButtons.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMessagebox));
			this.pictureBoxMessagebox = new System.Windows.Forms.PictureBox();
			this.pnlLine = new System.Windows.Forms.Panel();
			this.labelMessagesText = new System.Windows.Forms.Label();
			this.labelCaption = new System.Windows.Forms.Label();
			this.buttonYes = new System.Windows.Forms.PictureBox();
			this.buttonOk = new System.Windows.Forms.PictureBox();
			this.buttonNo = new System.Windows.Forms.PictureBox();
			this.buttonCancel = new System.Windows.Forms.PictureBox();
			this.buttonOKOnly = new System.Windows.Forms.PictureBox();
			this.pbClose = new System.Windows.Forms.PictureBox();
			this.layoutPnlButtons = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.btnOk = new CustomButton();
			this.btnNo = new CustomButton();
			this.btnYes = new CustomButton();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessagebox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonYes)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonOk)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonNo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonOKOnly)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbClose)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBoxMessagebox
			// 
			this.pictureBoxMessagebox.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxMessagebox.Location = new System.Drawing.Point(17, 58);
			this.pictureBoxMessagebox.Name = "pictureBoxMessagebox";
			this.pictureBoxMessagebox.Size = new System.Drawing.Size(62, 30);
			this.pictureBoxMessagebox.TabIndex = 0;
			this.pictureBoxMessagebox.TabStop = false;
			this.pictureBoxMessagebox.Visible = true;
			this.pictureBoxMessagebox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxMessagebox_MouseDown);
			// 
			// labelMessagesText
			// 
			this.labelMessagesText.BackColor = System.Drawing.Color.Transparent;
			this.labelMessagesText.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.labelMessagesText.ForeColor = System.Drawing.Color.Black;
			this.labelMessagesText.Location = new System.Drawing.Point(14, 95);
			this.labelMessagesText.Name = "labelMessagesText";
			this.labelMessagesText.Size = new System.Drawing.Size(600, 60);
			this.labelMessagesText.TabIndex = 1;
			this.labelMessagesText.Text = "Message Text";
			this.labelMessagesText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelMessagesText_MouseDown);
			// 
			// labelCaption
			// 
			this.labelCaption.AutoSize = true;
			this.labelCaption.BackColor = System.Drawing.Color.Transparent;
			this.labelCaption.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.labelCaption.ForeColor = System.Drawing.Color.FromArgb(0, 113, 188);
			this.labelCaption.Location = new System.Drawing.Point(48, 18);
			this.labelCaption.Name = "labelCaption";
			this.labelCaption.Size = new System.Drawing.Size(69, 19);
			this.labelCaption.TabIndex = 5;
			this.labelCaption.Text = "Caption";
			this.labelCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelCaption_MouseDown);
			// 
			// buttonYes
			// 
			this.buttonYes.BackColor = System.Drawing.Color.Transparent;
			this.buttonYes.Image = Sync.Properties.Resources.ide_btn_small1;
			this.buttonYes.Location = new System.Drawing.Point(181, 121);
			this.buttonYes.Name = "buttonYes";
			this.buttonYes.Size = new System.Drawing.Size(87, 27);
			this.buttonYes.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.buttonYes.TabIndex = 7;
			this.buttonYes.TabStop = false;
			this.buttonYes.Click += new System.EventHandler(this.buttonYes_Click);
			this.buttonYes.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonYes_Paint);
			this.buttonYes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonYes_MouseDown);
			this.buttonYes.MouseEnter += new System.EventHandler(this.buttonYes_MouseEnter);
			this.buttonYes.MouseLeave += new System.EventHandler(this.buttonYes_MouseLeave);
			// 
			// buttonOk
			// 
			this.buttonOk.BackColor = System.Drawing.Color.Transparent;
			this.buttonOk.Image = Sync.Properties.Resources.ide_btn_small1;
			this.buttonOk.Location = new System.Drawing.Point(181, 121);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(87, 27);
			this.buttonOk.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.buttonOk.TabIndex = 8;
			this.buttonOk.TabStop = false;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			this.buttonOk.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonOk_Paint);
			this.buttonOk.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonOk_MouseDown);
			this.buttonOk.MouseEnter += new System.EventHandler(this.buttonOk_MouseEnter);
			this.buttonOk.MouseLeave += new System.EventHandler(this.buttonOk_MouseLeave);
			// 
			// buttonNo
			// 
			this.buttonNo.BackColor = System.Drawing.Color.Transparent;
			this.buttonNo.Image = Sync.Properties.Resources.ide_btn_small1;
			this.buttonNo.Location = new System.Drawing.Point(280, 121);
			this.buttonNo.Name = "buttonNo";
			this.buttonNo.Size = new System.Drawing.Size(87, 27);
			this.buttonNo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.buttonNo.TabIndex = 9;
			this.buttonNo.TabStop = false;
			this.buttonNo.Click += new System.EventHandler(this.buttonNo_Click);
			this.buttonNo.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonNo_Paint);
			this.buttonNo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonNo_MouseDown);
			this.buttonNo.MouseEnter += new System.EventHandler(this.buttonNo_MouseEnter);
			this.buttonNo.MouseLeave += new System.EventHandler(this.buttonNo_MouseLeave);
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.Color.Transparent;
			this.buttonCancel.Image = Sync.Properties.Resources.ide_btn_small1;
			this.buttonCancel.Location = new System.Drawing.Point(280, 121);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(87, 27);
			this.buttonCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.buttonCancel.TabIndex = 10;
			this.buttonCancel.TabStop = false;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			this.buttonCancel.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonCancel_Paint);
			this.buttonCancel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonCancel_MouseDown);
			this.buttonCancel.MouseLeave += new System.EventHandler(this.buttonCancel_MouseLeave);
			this.buttonCancel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonCancel_MouseMove);
			// 
			// buttonOKOnly
			// 
			this.buttonOKOnly.BackColor = System.Drawing.Color.Transparent;
			this.buttonOKOnly.Image = Sync.Properties.Resources.ide_btn_small1;
			this.buttonOKOnly.Location = new System.Drawing.Point(280, 121);
			this.buttonOKOnly.Name = "buttonOKOnly";
			this.buttonOKOnly.Size = new System.Drawing.Size(87, 27);
			this.buttonOKOnly.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.buttonOKOnly.TabIndex = 12;
			this.buttonOKOnly.TabStop = false;
			this.buttonOKOnly.Visible = false;
			this.buttonOKOnly.Click += new System.EventHandler(this.buttonOk_Click);
			this.buttonOKOnly.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonOKOnly_Paint);
			this.buttonOKOnly.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonOKOnly_MouseDown);
			this.buttonOKOnly.MouseEnter += new System.EventHandler(this.buttonOKOnly_MouseEnter);
			this.buttonOKOnly.MouseLeave += new System.EventHandler(this.buttonOKOnly_MouseLeave);
			// 
			// pbClose
			// 
			this.pbClose.BackColor = System.Drawing.Color.Transparent;
			this.pbClose.Image = Sync.Properties.Resources.ide_ico_close1;
			this.pbClose.Location = new System.Drawing.Point(561, 11);
			this.pbClose.Name = "pbClose";
			this.pbClose.Size = new System.Drawing.Size(11, 12);
			this.pbClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbClose.TabIndex = 13;
			this.pbClose.TabStop = false;
			this.pbClose.Click += new System.EventHandler(this.pbClose_Click);
			this.pbClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbClose_MouseDown);
			this.pbClose.MouseEnter += new System.EventHandler(this.pbClose_MouseEnter);
			this.pbClose.MouseLeave += new System.EventHandler(this.pbClose_MouseLeave);
			// 
			// layoutPnlButtons
			// 
			this.layoutPnlButtons.AutoSize = true;
			this.layoutPnlButtons.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
			this.layoutPnlButtons.Location = new System.Drawing.Point(2, 170);
			this.layoutPnlButtons.Name = "layoutPnlButtons";
			this.layoutPnlButtons.Size = new System.Drawing.Size(578, 69);
			this.layoutPnlButtons.TabIndex = 14;
			// 
			// pnlLine
			// 
			this.pnlLine.AutoSize = true;
			this.pnlLine.BackColor = System.Drawing.Color.FromArgb(194, 194, 194);
			this.pnlLine.Location = new System.Drawing.Point(2, 168);
			this.pnlLine.Name = "pnlLine";
			this.pnlLine.Size = new System.Drawing.Size(578, 2);
			this.pnlLine.TabIndex = 24;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Image = Sync.Properties.Resources.popup_screen_logo1__3_;
			this.pictureBox1.Location = new System.Drawing.Point(14, 12);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(29, 37);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 15;
			this.pictureBox1.TabStop = false;
			// 
			// btnOk
			// 
			this.btnOk.AutoSize = true;
			this.btnOk.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnOk.BackColor = System.Drawing.Color.Transparent;
			this.btnOk.CustomStyle.Border = System.Drawing.Color.White;
			this.btnOk.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(0, 73, 122);
			this.btnOk.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(0, 113, 188);
			this.btnOk.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(38, 134, 198);
			this.btnOk.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(0, 113, 188);
			this.btnOk.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(0, 113, 188);
			this.btnOk.FlatAppearance.BorderSize = 0;
			this.btnOk.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.btnOk.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOk.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.btnOk.ForeColor = System.Drawing.Color.White;
			this.btnOk.MinimumSize = new System.Drawing.Size(100, 24);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(100, 24);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = false;
			this.btnOk.Visible = true;
			this.btnOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// btnNo
			// 
			this.btnNo.AutoSize = true;
			this.btnNo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnNo.BackColor = System.Drawing.Color.Transparent;
			this.btnNo.CustomStyle.Border = System.Drawing.Color.FromArgb(0, 113, 188);
			this.btnNo.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(169, 214, 244);
			this.btnNo.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(0, 113, 188);
			this.btnNo.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(220, 241, 244);
			this.btnNo.CustomStyle.NormalColor = System.Drawing.Color.White;
			this.btnNo.CustomStyle.SelectionColor = System.Drawing.Color.White;
			this.btnNo.FlatAppearance.BorderSize = 0;
			this.btnNo.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.btnNo.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.btnNo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnNo.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.btnNo.ForeColor = System.Drawing.Color.FromArgb(0, 113, 188);
			this.btnNo.MinimumSize = new System.Drawing.Size(100, 24);
			this.btnNo.Name = "btnNo";
			this.btnNo.Size = new System.Drawing.Size(100, 24);
			this.btnNo.TabIndex = 1;
			this.btnNo.Text = "No";
			this.btnNo.UseVisualStyleBackColor = false;
			this.btnNo.Visible = false;
			this.btnNo.Click += new System.EventHandler(this.buttonNo_Click);
			// 
			// btnYes
			// 
			this.btnYes.AutoSize = true;
			this.btnYes.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnYes.BackColor = System.Drawing.Color.Transparent;
			this.btnYes.CustomStyle.Border = System.Drawing.Color.White;
			this.btnYes.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(0, 73, 122);
			this.btnYes.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(0, 113, 188);
			this.btnYes.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(38, 134, 198);
			this.btnYes.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(0, 113, 188);
			this.btnYes.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(0, 113, 188);
			this.btnYes.FlatAppearance.BorderSize = 0;
			this.btnYes.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.btnYes.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.btnYes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnYes.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.btnYes.ForeColor = System.Drawing.Color.White;
			this.btnYes.Margin = new System.Windows.Forms.Padding(3, 3, 20, 3);
			this.btnYes.MinimumSize = new System.Drawing.Size(100, 24);
			this.btnYes.Name = "btnYes";
			this.btnYes.Size = new System.Drawing.Size(100, 24);
			this.btnYes.TabIndex = 0;
			this.btnYes.Text = "Yes";
			this.btnYes.UseVisualStyleBackColor = false;
			this.btnYes.Visible = false;
			this.btnYes.Click += new System.EventHandler(this.buttonYes_Click);
			// 
			// FrmMessagebox
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(251, 253, 254);
			this.ClientSize = new System.Drawing.Size(582, 240);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.layoutPnlButtons);
			this.Controls.Add(this.pnlLine);
			this.Controls.Add(this.pbClose);
			this.Controls.Add(this.labelCaption);
			this.Controls.Add(this.pictureBoxMessagebox);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOKOnly);
			this.Controls.Add(this.buttonNo);
			this.Controls.Add(this.buttonYes);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.labelMessagesText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FrmMessagebox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.FrmMessagebox_Load);
			this.Shown += new System.EventHandler(this.FrmMessagebox_Shown);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FrmMessagebox_Paint);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmMessagebox_KeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FrmMessagebox_MouseDown);
			this.Resize += new System.EventHandler(this.FrmMessagebox_Resize);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessagebox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonYes)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonOk)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonNo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonOKOnly)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbClose)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.PictureBox pictureBoxMessagebox;
		private System.Windows.Forms.Label labelMessagesText;
		private System.Windows.Forms.Label labelCaption;
		/// <summary>
		/// These PictureBoxes act as buttons through their Click, hover and Paint handlers. They
		/// are the buttons that ShowMessageBoxInThread and the non-OK/YesNo cases of Show rely on.
		/// </summary>
		private System.Windows.Forms.PictureBox buttonYes;
		private System.Windows.Forms.PictureBox buttonOk;
		private System.Windows.Forms.PictureBox buttonNo;
		private System.Windows.Forms.PictureBox buttonCancel;
		private System.Windows.Forms.PictureBox buttonOKOnly;
		private System.Windows.Forms.PictureBox pbClose;
		private System.Windows.Forms.Panel layoutPnlButtons;
		private System.Windows.Forms.Panel pnlLine;
		/// <summary>
		/// Styled buttons used only by Show for the OK and YesNo layouts.
		/// </summary>
		private CustomButton btnYes;
		private CustomButton btnNo;
		private CustomButton btnOk;
		private System.Windows.Forms.PictureBox pictureBox1;
		
	}
}
