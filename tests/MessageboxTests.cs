/*
 * Tests FrmMessagebox by opening the real dialog and answering it from a Windows Forms timer on
 * the test thread. The modal dialog pumps messages, so the timer ticks while Show is blocked. The
 * first tick that finds a visible dialog stops the timer and runs the test's action on that
 * dialog. That action either clicks a control, raises a protected event through reflection, or
 * records what is shown; the test then checks the DialogResult that Show returned.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Sync.Tests
{
    /// <summary>
    /// Opens the real dialog and answers it from a timer of the calling thread, as a user would.
    /// </summary>
    public class MessageboxTests
    {
        /// <summary>
        /// If no visible dialog ever appears, open never returns and the test hangs.
        /// </summary>
        private static DialogResult Answer(Func<DialogResult> open, Action<FrmMessagebox> user)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Only a visible FrmMessagebox counts, so a dialog that is being created or
                // already hidden is skipped until a later tick.
                FrmMessagebox dialog = Application.OpenForms.OfType<FrmMessagebox>().FirstOrDefault(form => form.Visible);
                if (dialog != null)
                {
                    // Stopping before acting makes sure the dialog is answered only once.
                    timer.Stop();
                    // Invoke runs the action on the dialog's own thread, which matters when
                    // ShowMessageBoxInThread created the dialog on another thread.
                    dialog.Invoke((Action)(() => user(dialog)));
                }
            };
            timer.Start();
            // Blocks until the dialog closes; the timer keeps ticking meanwhile.
            DialogResult result = open();
            timer.Dispose();
            return result;
        }

        private static T Find<T>(Form dialog, string name) where T : Control
        {
            // The search includes nested controls; Single throws when the name matches no control
            // or more than one.
            return (T)dialog.Controls.Find(name, true).Single();
        }

        /// <summary>Raises an event as the mouse or keyboard would (a picture box has no PerformClick).</summary>
        private static void Raise(Control control, string onEvent, EventArgs e)
        {
            // The OnXxx methods are protected instance members of Control, so they are found with
            // NonPublic binding and called with the event arguments.
            typeof(Control).GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        private static void Click(Control control)
        {
            Raise(control, "OnClick", EventArgs.Empty);
        }

        [Fact]
        public void OkReturnsOkFromTheLocalizedButton()
        {
            string text = null;
            DialogResult result = Answer(() => FrmMessagebox.Show("Saved.", "Sync", MessageBoxButtons.OK, MessageBoxIcon.None), dialog =>
            {
                Button ok = Find<Button>(dialog, "btnOk");
                // Text stays null when the button is hidden, so a hidden OK button fails the text
                // assertion.
                text = ok.Visible ? ok.Text : null;
                ok.PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            // The expected caption is the localized text of the button.
            Assert.Equal("OK", text);
        }

        [Fact]
        public void YesNoReturnsNoFromTheNoButton()
        {
            string texts = null;
            DialogResult result = Answer(() => FrmMessagebox.Show("Delete?", "Sync", MessageBoxButtons.YesNo, MessageBoxIcon.Question), dialog =>
            {
                texts = Find<Button>(dialog, "btnYes").Text + "/" + Find<Button>(dialog, "btnNo").Text;
                Find<Button>(dialog, "btnNo").PerformClick();
            });
            Assert.Equal(DialogResult.No, result);
            Assert.Equal("Yes/No", texts);
        }

        [Fact]
        public void OtherButtonsReturnCancelFromThePictureButtonAndShowTheIcon()
        {
            bool iconShown = false;
            Control onTop = null;
            DialogResult result = Answer(() => FrmMessagebox.Show("Retry?", "Sync", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error), dialog =>
            {
                // With MessageBoxIcon.Error the icon picture box must hold an image.
                iconShown = Find<PictureBox>(dialog, "pictureBoxMessagebox").Image != null;
                PictureBox cancel = Find<PictureBox>(dialog, "buttonCancel");
                // The point lies 5 pixels inside the cancel picture's top-left corner; the control
                // found there must be that picture itself, so it is not covered by another
                // control.
                onTop = dialog.GetChildAtPoint(new System.Drawing.Point(cancel.Left + 5, cancel.Top + 5));
                Click(cancel);
            });
            Assert.Equal(DialogResult.Cancel, result);
            Assert.True(iconShown);
            Assert.Equal("buttonCancel", onTop.Name);
        }

        [Fact]
        public void EnterReturnsOk()
        {
            DialogResult result = Answer(() => FrmMessagebox.Show("Continue?", "Sync", MessageBoxButtons.OKCancel, MessageBoxIcon.None),
                dialog => Raise(dialog, "OnKeyDown", new KeyEventArgs(Keys.Return)));
            Assert.Equal(DialogResult.OK, result);
        }

        [Fact]
        public void DragPressThenCloseGlyphReturnsCancel()
        {
            Exception pressFailure = null;
            DialogResult result = Answer(() => FrmMessagebox.Show("Continue?", "Sync", MessageBoxButtons.YesNo, MessageBoxIcon.None), dialog =>
            {
                try
                {
                    // A press on the caption is caught here so the close click still runs and Show
                    // returns; a failure is then reported by the assertion instead of leaving the
                    // dialog open.
                    Raise(Find<Label>(dialog, "labelCaption"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                }
                catch (Exception ex)
                {
                    pressFailure = ex;
                }
                // The close glyph must give Cancel even though the buttons were YesNo.
                Click(Find<PictureBox>(dialog, "pbClose"));
            });
            Assert.Equal(DialogResult.Cancel, result);
            Assert.Null(pressFailure);
        }

        [Fact]
        public void ThreadedYesNoReturnsYes()
        {
            // The threaded variant is an instance method; its buttons are picture boxes, so the
            // click is raised rather than performed.
            DialogResult result = Answer(() => new FrmMessagebox().ShowMessageBoxInThread("Upload?", "Sync", MessageBoxButtons.YesNo, MessageBoxIcon.None),
                dialog => Click(Find<PictureBox>(dialog, "buttonYes")));
            Assert.Equal(DialogResult.Yes, result);
        }

        [Fact]
        public void ThreadedOkReturnsOk()
        {
            // With OK buttons only, the picture named buttonOKOnly must return OK.
            DialogResult result = Answer(() => new FrmMessagebox().ShowMessageBoxInThread("Done.", "Sync", MessageBoxButtons.OK, MessageBoxIcon.None),
                dialog => Click(Find<PictureBox>(dialog, "buttonOKOnly")));
            Assert.Equal(DialogResult.OK, result);
        }
    }
}
