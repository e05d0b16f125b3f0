using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Surface.Presentation;
using DNAProto1;

namespace Cell_Explorer
{
    /// <summary>
    /// The DNA level: the DNA control, and the receptors shown as its triplets are read. A contact
    /// on the reader's drop-off bar while the strand waits there reads the next triplet.
    /// </summary>
    public partial class Nucleus : UserControl
    {
        /// <summary>
        /// Half the size of the drop-off bar, which SetupDNAReader makes 348 by 20.
        /// </summary>
        private const double DROPOFF_HALF_WIDTH = 174;
        private const double DROPOFF_HALF_HEIGHT = 10;
        /// <summary>
        /// GetCenterOfDNADropoff gives the top-left corner of a receptor this size centred on the
        /// bar.
        /// </summary>
        private const double RECEPTOR_WIDTH = 36;
        private const double RECEPTOR_HEIGHT = 20;
        /// <summary>
        /// The chain link images, Resources\Images\amino_1.png to amino_6.png
        /// </summary>
        private const int CHAIN_LINK_IMAGES = 6;

        public Nucleus()
        {
            InitializeComponent();

            // Handled contacts count too: the DNA control's picker handles contacts on its geoms.
            DNAControl.AddHandler(Contacts.ContactDownEvent, new ContactEventHandler(DNAControl_ContactDown), true);
        }

        private void DNAControl_ContactDown(object sender, ContactEventArgs e)
        {
            if (DNAControl.Mode != DNACopyControl.Modes.DNAReplication)
            {
                return;
            }

            Point dropoff = DNAControl.GetCenterOfDNADropoff();
            Point contact = e.GetPosition(DNAControl);
            if (Math.Abs(contact.X - (dropoff.X + RECEPTOR_WIDTH / 2)) <= DROPOFF_HALF_WIDTH
                && Math.Abs(contact.Y - (dropoff.Y + RECEPTOR_HEIGHT / 2)) <= DROPOFF_HALF_HEIGHT)
            {
                DNAControl.PairDNA();
            }
        }

        /// <summary>
        /// Shows the receptor that pairs with the triplet just read at the drop-off bar, and hands
        /// the DNA control the image of the chain link that the triplet adds. The same triplet
        /// always adds the same link.
        /// </summary>
        public void CreateSingleDNAReceptor(List<DNAPair.DNABaseType> bases)
        {
            string pairedBases = "";
            int triplet = 0;
            foreach (DNAPair.DNABaseType baseType in bases)
            {
                pairedBases += PairedBase(baseType);
                triplet = triplet * 4 + (int)baseType;
            }

            TextBlock text = new TextBlock();
            text.Text = pairedBases;
            text.HorizontalAlignment = HorizontalAlignment.Center;
            text.VerticalAlignment = VerticalAlignment.Center;
            Border receptor = new Border();
            receptor.Width = RECEPTOR_WIDTH;
            receptor.Height = RECEPTOR_HEIGHT;
            receptor.Background = Brushes.LightGreen;
            receptor.Child = text;

            Point dropoff = DNAControl.GetCenterOfDNADropoff();
            Canvas.SetLeft(receptor, dropoff.X);
            Canvas.SetTop(receptor, dropoff.Y);
            ReceptorCanvas.Children.Clear();
            ReceptorCanvas.Children.Add(receptor);

            DNAControl.polyPeptideStack.Push(@".\Resources\Images\amino_" + (triplet % CHAIN_LINK_IMAGES + 1) + ".png");
        }

        /// <summary>
        /// Starts the DNA level again from its beginning
        /// </summary>
        public void Reset()
        {
            ReceptorCanvas.Children.Clear();
            DNAControl.polyPeptideStack.Clear();
            DNAControl.ResetExperience();
        }

        /// <summary>
        /// The RNA base that pairs with a base: A with U, G with C
        /// </summary>
        private static string PairedBase(DNAPair.DNABaseType baseType)
        {
            switch (baseType)
            {
                case DNAPair.DNABaseType.A: return "U";
                case DNAPair.DNABaseType.G: return "C";
                case DNAPair.DNABaseType.C: return "G";
                default: return "A";
            }
        }
    }
}
