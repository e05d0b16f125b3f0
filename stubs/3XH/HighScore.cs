// Stand-in for the 3XH high-score service, a game's server: no network. Scores submitted in this
// run are kept in memory for their event type and listed in the control.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _3XH
{
    public class API
    {
        static readonly API instance = new API();

        readonly Dictionary<string, List<double>> scores = new Dictionary<string, List<double>>();

        public static API Instance { get { return instance; } }

        public HighScoreCtrl createHighScoreCtrl()
        {
            return new HighScoreCtrl(scores);
        }
    }

    public class HighScoreCtrl : UserControl
    {
        readonly Dictionary<string, List<double>> scores;
        readonly TextBlock title = new TextBlock();
        readonly StackPanel list = new StackPanel();
        readonly Button close = new Button();
        Panel parent;

        internal HighScoreCtrl(Dictionary<string, List<double>> scores)
        {
            this.scores = scores;
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
            close.Content = "Close";
            // The game keeps the keyboard; the button is clicked with the mouse.
            close.Focusable = false;
            StackPanel panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(title);
            panel.Children.Add(list);
            panel.Children.Add(close);
            Content = new Border
            {
                Background = Brushes.White,
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(2),
                Child = panel
            };
        }

        /// <summary>The service would check the game's id and secret; the stand-in has no server to ask.</summary>
        public void init(string gameId, string gameSecret)
        {
        }

        public void show(Panel parentPanel)
        {
            parent = parentPanel;
            parentPanel.Children.Add(this);
        }

        public void hide()
        {
            if (parent != null) parent.Children.Remove(this);
            parent = null;
        }

        public void setOnCloseHandler(RoutedEventHandler handler)
        {
            close.Click += handler;
        }

        /// <summary>Keeps the score with the others of its event type and lists them all.</summary>
        public void submitScore(double value, string eventType)
        {
            List<double> kept;
            if (!scores.TryGetValue(eventType, out kept))
                scores[eventType] = kept = new List<double>();
            kept.Add(value);
            title.Text = "Scores for " + eventType;
            list.Children.Clear();
            foreach (double score in kept)
                list.Children.Add(new TextBlock { Text = score.ToString() });
        }
    }
}
