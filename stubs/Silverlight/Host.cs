// Stand-in for the Silverlight 2 plug-in host: the members of it that 002_Construction's App uses
// and WPF lacks. The game runs as a WPF program, so the host's part is played by a WPF window.
using System;
using System.Windows.Threading;

namespace Construction
{
    /// <summary>
    /// The Silverlight application base. Setting RootVisual shows it in the program's main window;
    /// an unhandled exception on the dispatcher raises UnhandledException, and stays handled when
    /// a handler says so.
    /// </summary>
    public class Application : System.Windows.Application
    {
        System.Windows.UIElement rootVisual;

        public event EventHandler<System.Windows.ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            DispatcherUnhandledException += OnDispatcherUnhandledException;
        }

        public System.Windows.UIElement RootVisual
        {
            get { return rootVisual; }
            set
            {
                rootVisual = value;
                System.Windows.Window window = MainWindow ?? new System.Windows.Window();
                window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                window.ResizeMode = System.Windows.ResizeMode.CanMinimize;
                window.Content = value;
                MainWindow = window;
                // The plug-in hands the keyboard to its root visual.
                value.Focusable = true;
                window.ContentRendered += delegate { value.Focus(); };
                window.Show();
            }
        }

        void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (UnhandledException == null) return;
            var args = new System.Windows.ApplicationUnhandledExceptionEventArgs(e.Exception, false);
            UnhandledException(this, args);
            e.Handled = args.Handled;
        }
    }
}

namespace System.Windows
{
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject, bool handled)
        {
            ExceptionObject = exceptionObject;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>The running deployment, and the dispatcher of its user interface thread.</summary>
    public class Deployment
    {
        static readonly Deployment current = new Deployment();

        public static Deployment Current { get { return current; } }

        public DeploymentDispatcher Dispatcher { get { return new DeploymentDispatcher(); } }
    }

    public class DeploymentDispatcher
    {
        /// <summary>Runs the action later on the application's user interface thread.</summary>
        public void BeginInvoke(Action action)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
        }
    }
}

namespace System.Windows.Browser
{
    /// <summary>The page that holds the plug-in. There is no page here.</summary>
    public static class HtmlPage
    {
        static readonly HtmlWindow window = new HtmlWindow();

        public static HtmlWindow Window { get { return window; } }
    }

    public class HtmlWindow
    {
        /// <summary>With no page to run it, the script is written to standard error.</summary>
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}
