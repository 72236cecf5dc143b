using System.Windows.Controls;

namespace JalvaRex.Controls
{
    /// <summary>
    /// The slider the settings panels and dialogs use; it behaves as a plain Slider.
    /// </summary>
    public class AdvancedSlider : Slider
    {
    }
}
