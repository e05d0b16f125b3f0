using System.Windows;
using System.Windows.Controls;
using Microsoft.Surface.Presentation;
using Microsoft.Surface.Presentation.Controls;

namespace Cell_Explorer
{
    /// <summary>
    /// A part of the cell on the scatter view. Tapping it opens a DocumentReader about it in the
    /// same scatter view, where the part stands and turned as the part is.
    /// </summary>
    public partial class CellPart : ScatterViewItem
    {
        /// <summary>
        /// A contact that moves less than this many pixels between down and up is a tap, not a drag.
        /// </summary>
        private const double TAP_DISTANCE = 10;
        private Point contactDownPoint;

        public CellPart()
        {
            InitializeComponent();
            PreviewContactDown += new ContactEventHandler(CellPart_PreviewContactDown);
            PreviewContactUp += new ContactEventHandler(CellPart_PreviewContactUp);
        }

        /// <summary>
        /// The part's name, shown on it and as the title of its document
        /// </summary>
        public string Title
        {
            get { return (string)PartTitle.Content; }
            set { PartTitle.Content = value; }
        }

        /// <summary>
        /// The path to the RTF file about this part
        /// </summary>
        public string RTFPath { get; set; }

        private void CellPart_PreviewContactDown(object sender, ContactEventArgs e)
        {
            contactDownPoint = e.GetPosition(ParentView);
        }

        private void CellPart_PreviewContactUp(object sender, ContactEventArgs e)
        {
            Vector moved = e.GetPosition(ParentView) - contactDownPoint;
            if (moved.Length < TAP_DISTANCE)
            {
                OpenDocument();
            }
        }

        private ScatterView ParentView
        {
            get { return (ScatterView)ItemsControl.ItemsControlFromItemContainer(this); }
        }

        /// <summary>
        /// Opens this part's document in a new reader on the scatter view
        /// </summary>
        private void OpenDocument()
        {
            DocumentReader reader = new DocumentReader(Title, Center, Orientation);
            reader.Width = 360;
            reader.Height = 300;
            reader.RTFPath = RTFPath;
            ParentView.Items.Add(reader);
            reader.LoadRTF();
        }
    }
}
