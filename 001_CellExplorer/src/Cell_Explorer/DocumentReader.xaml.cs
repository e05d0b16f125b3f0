using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows;
using System.IO;
using System.Windows.Media.Animation;
using Microsoft.Surface.Presentation.Controls;
using System.ComponentModel;

namespace Cell_Explorer
{
    /// <summary>
    /// Interaction logic for DocumentReader.xaml
    /// </summary>
    public partial class DocumentReader : ScatterViewItem
    {
        private string _RTFsource = "";
        private Stream rtfStream;
        private TextRange range;
        private BackgroundWorker _rtfBGLoader = new BackgroundWorker();
        private bool _loadedRTF = false;

        SurfaceWindow1 SW1;

        /// <summary>
        /// Provide the path to the RTF file that will be shown
        /// </summary>
        public string RTFPath
        {
            set
            {
                _RTFsource = value;
            }
        }

        /// <summary>
        /// Constructor for our reader- pass the title, launch node and angle that we launched at,
        /// so that we can animate it as it appears.
        /// </summary>
        public DocumentReader(string title, Point launchPoint, double angle)
        {
            InitializeComponent();

            _rtfBGLoader.DoWork += new DoWorkEventHandler(_rtfBGLoader_DoWork);
            _rtfBGLoader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_rtfBGLoader_RunWorkerCompleted);

            PreviewContactDown += new Microsoft.Surface.Presentation.ContactEventHandler(DocumentReader_PreviewContactDown);
            PreviewContactUp += new Microsoft.Surface.Presentation.ContactEventHandler(DocumentReader_PreviewContactUp);

            Loaded += new RoutedEventHandler(DocumentReader_Loaded);

            Title.Content = title;
            Center = launchPoint;
            Orientation = angle;
            // The panel stays invisible until the RTF has loaded and FadeIn runs.
            Opacity = 0;
        }

        /// <summary>
        /// Once this visual has been loaded, find the surfacewindow we're running in and store it
        /// </summary>
        private void DocumentReader_Loaded(object sender, RoutedEventArgs e)
        {
            // The main window can only be searched once this item is loaded; the as-cast leaves
            // SW1 null if no SurfaceWindow1 is named SW1.
            SW1 = System.Windows.Application.Current.MainWindow.FindName("SW1") as SurfaceWindow1;
        }

        /// <summary>
        /// Load the RTF file given by RTFPath using our
        /// RTF to FlowDocument loader, in a background thread
        /// </summary>
        public void LoadRTF()
        {
            // _loadedRTF is set only when a load completes, so only a finished load stops later
            // calls from starting the worker.
            if (!_loadedRTF)
            {
                _rtfBGLoader.RunWorkerAsync(_RTFsource);
            }
        }

        /// <summary>
        /// Run when we've loaded the RTF file
        /// </summary>
        private void _rtfBGLoader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A file that could not be opened leaves nothing to show, so the unseen reader is
            // removed from its scatter view.
            if (e.Error != null)
            {
                da_Completed(sender, e);
                return;
            }

            // The completion handler runs on the thread that started the worker and owns the
            // FlowDocument, so the range is made and filled here; the stream is closed only
            // after Load has read it.
            range = new TextRange(RTFContent.ContentStart, RTFContent.ContentEnd);
            range.Load(rtfStream, DataFormats.Rtf);
            rtfStream.Close();
            _loadedRTF = true;

            FadeIn();
        }

        /// <summary>
        /// Open the RTF file that will be loaded into the flowdocument
        /// </summary>
        private void _rtfBGLoader_DoWork(object sender, DoWorkEventArgs e)
        {
            // The path is the argument given to RunWorkerAsync; FileMode.Open throws if the file
            // does not exist. It is opened for reading only, so read-only files load too.
            rtfStream = new FileStream((string)e.Argument, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Close the document reader, fading it out as it closes
        /// </summary>
        private void SurfaceButton_Click(object sender, RoutedEventArgs e)
        {
            FadeOutAndClose();
        }

        #region Animation

        /// <summary>
        /// Fades us in nicely while we appear
        /// </summary>
        private void FadeIn()
        {
            DoubleAnimation newAnim = new DoubleAnimation();
            newAnim.From = 0;
            newAnim.To = 1;
            newAnim.Duration = TimeSpan.FromSeconds(.3);
            // With a ratio of 1 the whole 0.3 s is spent slowing down, so opacity rises fast and
            // eases into its end value.
            newAnim.DecelerationRatio = 1;
            this.BeginAnimation(ScatterViewItem.OpacityProperty, newAnim);
        }

        /// <summary>
        /// Fades us out, and removes us as we disappear
        /// </summary>
        private void FadeOutAndClose()
        {
            DoubleAnimation newAnim = new DoubleAnimation();
            newAnim.From = 1;
            newAnim.To = 0;
            newAnim.Duration = TimeSpan.FromSeconds(.3);
            newAnim.DecelerationRatio = 1;
            // Removal waits for the fade to end so the panel is seen disappearing.
            newAnim.Completed += new EventHandler(da_Completed);
            this.BeginAnimation(ScatterViewItem.OpacityProperty, newAnim);
        }

        /// <summary>
        /// Our animation is done- get our surfacescatterview parent and remove us from it
        /// </summary>
        void da_Completed(object sender, EventArgs e)
        {
            // This relies on the reader being a direct item of a ScatterView.
            ScatterView parent = this.Parent as ScatterView;
            parent.Items.Remove(this);
        }

        #endregion

        #region Touch Handling

        /// <summary>
        /// Catch touch down events on ourself, so that we can lock any
        /// events that would go on our scrollviewer.
        /// </summary>
        void DocumentReader_PreviewContactDown(object sender, Microsoft.Surface.Presentation.ContactEventArgs e)
        {
            // A new contact that lands on the panel while a finger is on the text moves the text's
            // contacts to the panel, so the panel is dragged instead of the text scrolled.
            if (this.scrollViewer.ContactsOver.Count >= 1)
            {
                if (e.Contact.DirectlyOver is ScatterViewItem)
                {
                    foreach (Microsoft.Surface.Presentation.Contact ct in this.scrollViewer.ContactsOver)
                    {
                        this.CaptureContact(ct);
                        this.scrollViewer.ReleaseAllContactCaptures();
                        this.scrollViewer.IsHitTestVisible = false;
                    }
                }
            }

            // With two or more fingers on the text, all of them and the new one go to the panel,
            // so a pinch resizes or turns it; hit testing is switched off so the viewer cannot
            // take them back.
            if (this.scrollViewer.ContactsOver.Count >= 2)
            {
                foreach (Microsoft.Surface.Presentation.Contact ct in this.scrollViewer.ContactsOver)
                {
                    this.CaptureContact(ct);
                }
                this.CaptureContact(e.Contact);
                this.scrollViewer.ReleaseAllContactCaptures();
                this.scrollViewer.IsHitTestVisible = false;
            }
        }

        /// <summary>
        /// Release anything that has been locked from this element
        /// </summary>
        void DocumentReader_PreviewContactUp(object sender, Microsoft.Surface.Presentation.ContactEventArgs e)
        {
            // Any lifted contact turns hit testing back on, even while other contacts are still
            // down.
            this.scrollViewer.IsHitTestVisible = true;
        }

        #endregion
    }
}
