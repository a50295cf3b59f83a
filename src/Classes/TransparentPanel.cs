using System.Windows.Forms;

namespace Sync.Classes
{
    /// <summary>
    /// Panel that paints no background of its own, so what lies under it stays visible.
    /// </summary>
    public class TransparentPanel : Panel
    {
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
