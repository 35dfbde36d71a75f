using System.Threading;

namespace PelbeNex
{
    public class SplashScreen
    {
        static frmSplash splashForm;
        static bool started;

        /// <summary>
        /// The form is built on whichever thread first touches this class, before Show runs.
        /// </summary>
        static SplashScreen()
        {
            started = false;
            splashForm = new frmSplash();
        }

        // A static method to create the thread and 
        // launch the SplashScreen.
        static public void Show()
        {
            // Modal loop on a background thread, so it never keeps the process alive.
            Thread thread = new Thread(new ThreadStart(ShowForm));
            thread.IsBackground = true;
            thread.Start();
            started = true;
        }

        // A static method to close the SplashScreen
        static public void Close()
        {
            // Without Show there is no window to close; after Show, Close waits for the window
            // as SetStatus does, because Invoke needs its handle.
            if (!started)
            {
                return;
            }
            do { }
            while (!splashForm.Created);
            splashForm.Invoke(new ThreadStart(splashForm.Close));
        }

        static public void SetStatus( string status )
        {
            // Status calls made before Show are dropped.
            if (!started)
            {
                return;
            }

            // Spins until the handle exists, because Status invokes onto it.
            do { }
            while (!splashForm.Created);
            splashForm.Status = status;
        }

        static void ShowForm()
        {
            splashForm.ShowDialog();
        }
    }
}
