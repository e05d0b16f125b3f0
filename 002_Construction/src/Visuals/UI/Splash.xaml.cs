/*
 * Builds the level-select grid. Each level gets a row with a clickable LevelName in column 0 and a
 * best-time TextBlock in column 1, and clicks are passed on through LevelClicked. DisplayBestTimes
 * unlocks every level that has a recorded time plus the first one that lacks one, and fills in the
 * times. The whole panel ignores input until MoveAway_Completed turns hit testing back on.
 */
using System.Windows;
using System.Windows.Controls;
namespace Construction.Visuals.UI
{
    public partial class Splash : UserControl
    {
        /// <summary>
        /// Sets both the number of rows built here and the 1-based level range scanned by
        /// DisplayBestTimes.
        /// </summary>
        public const int MaxLevels = 10;

        public Splash()
        {
            InitializeComponent();

            for (int i = 0; i < MaxLevels; i++)
            {
                // The grid begins with one header row in XAML, so each level adds its own row.
                RowDefinition r = new RowDefinition();
                r.Height = new GridLength(20, GridUnitType.Pixel);
                pnlLevels.RowDefinitions.Add(r);

                LevelName n = new LevelName();
                n.Text = "Level " + (i + 1);
                // The 1-based level number is both the label and the row, so DisplayBestTimes can
                // find a level's cells by row alone.
                Grid.SetRow(n, i + 1);
                Grid.SetColumn(n, 0);
                n.Enabled = true;
                n.LevelClicked += new System.EventHandler(l_LevelClicked);                
                pnlLevels.Children.Add(n);

                TextBlock s = new TextBlock();
                s.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                s.Margin = new Thickness(4, 2, 4, 2);
                s.TextAlignment = TextAlignment.Center;
                Grid.SetRow(s, i + 1);
                Grid.SetColumn(s, 1);
                pnlLevels.Children.Add(s);
            }

            //Do not let clickable inputs
            pnlLevels.IsHitTestVisible = false;

        }

        public event System.EventHandler LevelClicked;

        /// <summary>
        /// Passes on the clicked LevelName as sender so listeners can tell which level was chosen;
        /// the event args are replaced with null.
        /// </summary>
        public void l_LevelClicked(object sender, System.EventArgs e)
        {
            if (LevelClicked != null)
                LevelClicked(sender, null);
        }

        public void DisplayBestTimes(GameEngine engine)
        {
            // Only the first level without a best time stays enabled. For example, with times for
            // levels 1 and 3, levels 1 to 3 are enabled and levels 4 to 10 are disabled.
            bool firstLevelUnbeaten = true;
            for (int i = 1; i <= Splash.MaxLevels; i++)
            {
                // Scans all children for each level and picks them out by row and column.
                foreach (UIElement u in pnlLevels.Children)
                {
                    FrameworkElement fe = u as FrameworkElement;

                    if (Grid.GetRow(fe) == i)
                    {
                        if (Grid.GetColumn(fe) == 0)
                        {
                            LevelName ln = fe as LevelName;

                            if (engine.BestTimes.ContainsKey(i))
                            {
                                ln.Enabled = true;
                            }
                            else
                            {
                                ln.Enabled = firstLevelUnbeaten;
                                firstLevelUnbeaten = false;
                            }
                        }

                        if (Grid.GetColumn(fe) == 1)
                        {
                            TextBlock tb = u as TextBlock;
                            if (engine.BestTimes.ContainsKey(i))
                            {
                                System.TimeSpan ts = engine.BestTimes[i];
                                // Formats the time as hh:mm:ss, so 65 seconds shows as "00:01:05".
                                // Levels without a time keep whatever text they had.
                                tb.Text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-enables clicks on the level list, which the constructor had turned off.
        /// </summary>
        private void MoveAway_Completed(object sender, System.EventArgs e)
        {
            pnlLevels.IsHitTestVisible = true;
        }
    }
}
