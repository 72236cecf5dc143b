/*
 * Raises TextChangedTimeout once typing in a TextBox or ComboBox has paused for a set time, which
 * defaults to one second. Every text change, or every key release in a ComboBox, restarts a single
 * DispatcherTimer. Losing focus stops the timer without raising the event. For example, with a
 * one-second timeout, edits at 0.0 s and 0.6 s raise the event once, at 1.6 s.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;

using CtxLog;

namespace JalvaRex.Helpers
{
	public class TypingAssistant
	{
		private readonly DispatcherTimer timer = new DispatcherTimer();

		public TypingAssistant(TextBox textBox, TimeSpan timeout)
		{
			// On null, the timer is left unconfigured and no handlers are attached, so the event
			// never fires.
			if (textBox == null)
			{
				Log.WriteLine(Log.Level.Error, "textBox == null");
				return;
			}

			timer.Interval = timeout;
			timer.Tick += Timer_Tick;

			textBox.TextChanged += (_, __) => OnTextChanged();
			textBox.LostFocus += (_, __) => OnLostFocus();
		}

		public TypingAssistant(ComboBox comboBox, TimeSpan timeout)
		{
			if (comboBox == null)
			{
				Log.WriteLine(Log.Level.Error, "comboBox == null");
				return;
			}

			timer.Interval = timeout;
			timer.Tick += Timer_Tick;

			comboBox.KeyUp += (_, __) => OnTextChanged();
			comboBox.LostFocus += (_, __) => OnLostFocus();
		}

		public TypingAssistant(TextBox textBox) : this(textBox, TimeSpan.FromSeconds(1)) { }
		public TypingAssistant(ComboBox comboBox) : this(comboBox, TimeSpan.FromSeconds(1)) { }

		public event EventHandler TextChangedTimeout;

		private void OnTextChanged()
		{
			// Stopping first makes Start count the full interval again from now.
			timer.Stop();
			timer.Start();
		}

		private void OnLostFocus()
		{
			timer.Stop();
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			// Stopping before raising makes each pause raise the event only once.
			timer.Stop();
			TextChangedTimeout?.Invoke(sender, e);
		}
	}
}
