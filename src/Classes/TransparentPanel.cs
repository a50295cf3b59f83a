using System.Drawing;
using System.Windows.Forms;

namespace Sync.Classes
{
    /// <summary>
    /// Panel that paints no background of its own: what lies under it shows through.
    /// </summary>
    public class TransparentPanel : Panel
    {
        public TransparentPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }
    }
}
