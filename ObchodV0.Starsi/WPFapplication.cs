/*
 * DoEvents lets queued dispatcher work run by pushing a nested frame. ExitFrame ends that frame
 * once its Background-priority callback runs, which happens after higher-priority items in the
 * queue.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Automation.Peers;

namespace Gartevia.Windows
{
  public class WpfApplication : System.Windows.Application
  {
    /// <summary>
    /// One static delegate is shared by every DoEvents call.
    /// </summary>
    static DispatcherOperationCallback exitFrameCallback = new DispatcherOperationCallback(ExitFrame);

    public static void DoEvents()
    {
      DispatcherFrame frame = new DispatcherFrame();
      DispatcherOperation dispatcherOperation = Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, exitFrameCallback, frame);
      Dispatcher.PushFrame(frame);
      // If the frame ended before the callback ran, the still-queued callback is aborted.
      if (dispatcherOperation.Status != DispatcherOperationStatus.Completed)
        dispatcherOperation.Abort();
    }

    private static Object ExitFrame(Object state)
    {
      DispatcherFrame frame = state as DispatcherFrame;
      frame.Continue = false;

      return null;
    }
  }
}
