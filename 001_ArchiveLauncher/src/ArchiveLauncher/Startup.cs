/*
 * Sets up Windows Forms rendering, starts a one-second timer that calls Application.DoEvents, then
 * blocks running the archiving form's message loop.
 */
using System;
using System.Windows.Forms;
using ArchiveLauncher;

namespace ArchiveLauncher {
	static class Startup {

	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
	    NoInlining)]
	    [STAThread]	    
		static void Main() {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// This is the Windows Forms timer, so its ticks are raised on the UI thread and only
			// once Application.Run below is pumping messages.
			Timer doEventsTimer = new Timer();
			doEventsTimer.Tick += new System.EventHandler(OnTimerTick);
			doEventsTimer.Interval = 1000;
			doEventsTimer.Enabled = true;

			Application.Run(new ArchivingSystemTray.ArchivingFrm());
		}

	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
	    NoInlining)]
	    static void OnTimerTick(object s, System.EventArgs t){
			Application.DoEvents();	
		}
	}
}
