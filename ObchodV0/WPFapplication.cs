using System;
using System.Windows;
using System.Windows.Threading;

namespace Gartevia.Windows
{
	public class WpfApplication : Application
	{
		private static DispatcherOperationCallback exitFrameCallback = new DispatcherOperationCallback(ExitFrame);
		public static void DoEvents()
		{
			// Walk through all pending events in the Dispatcher queue.
			// This will execute all queued BeginInvoked and Binded events and
			// controls like ProgressBar will have chance to update their UI 
			DispatcherFrame f = new DispatcherFrame();
			// Background priority sits below rendering and input, so those run before ExitFrame
			// ends the pushed frame.
			DispatcherOperation op = Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, exitFrameCallback, f);
			Dispatcher.PushFrame(f);
			// If the frame ended otherwise, abort the callback so it never fires later.
			if (op.Status != DispatcherOperationStatus.Completed)
				op.Abort();
		}
		private static Object ExitFrame(Object state)
		{
			DispatcherFrame f = state as DispatcherFrame;
			f.Continue = false;
			return null;
		}
	}
}
