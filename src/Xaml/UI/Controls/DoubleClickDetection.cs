using System;

namespace CALNOREN.Xaml.UI.Controls
{
	/// <summary>
	/// A helper class to detect double click events.
	/// </summary>
	public class DoubleClickDetection
	{
		private object previousSender;
		private DateTime previousClickTime;
		private TimeSpan timeDifference;

		public DoubleClickDetection()
		{
			this.previousClickTime = DateTime.Now;
			this.timeDifference = TimeSpan.Zero;
		}

		/// <summary>
		/// Processes a mouse click and returns whether it was a double click.
		/// </summary>
		public bool ProcessClick(object sender)
		{
			var currentClickTime = DateTime.Now;

			// Clicks are compared by reference, so two clicks on different but equal objects never
			// count as a double click.
			if (!Object.ReferenceEquals(sender, previousSender))
			{
				// This is a click on a different object. This is NOT a double-click.
				previousSender = sender;
				previousClickTime = currentClickTime;
				return false;
			}
			else
			{
				this.timeDifference = currentClickTime - this.previousClickTime;

				this.previousClickTime = currentClickTime;

				// Two clicks on the same sender at most 300 ms apart count as a double click.
				// Clearing the sender makes a third quick click start a new pair.
				if (this.timeDifference.TotalMilliseconds <= 300)
				{
					// This is a double-click.
					// We reset the object earlier clicked to null here because a subsequent double-click
					// requires two new clicks.
					previousSender = null;
					return true;
				}
			}

			return false;
		}
	}
}
