/*
 * Declares StackPanel and Grid subclasses with no added members, plus an empty Tilts class.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace HangzhouBus.Tilt
{
    public class Tilts
    {
    }

    #region Tilt Controls

    public class TiltStackPanel : StackPanel
    {
    }

    public class TiltGrid : Grid
    {
    }
    #endregion
}
