using System.Windows.Controls;

namespace JalvaRex.Controls
{
    /// <summary>
    /// The text box shown next to a slider; it is a plain TextBox, so TypingAssistant and
    /// FormattingHelper take it as one.
    /// </summary>
    public class SliderTextbox : TextBox
    {
    }
}
