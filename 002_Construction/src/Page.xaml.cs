/*
 * Hosts the game. On load it wires keyboard input, builds a physics engine on the drawing canvas,
 * shows saved best times and starts level 1 behind a splash. A 15 ms storyboard, restarted from
 * its own Completed handler, acts as the game loop: each tick steps the engine, checks the level
 * for completion, refreshes the labels and adjusts the camera zoom. Key state is read in the
 * engine's HandleKeyboard event and becomes torque and forces on the bulldozer or crane, depending
 * on engine.Mode. Levels are created by reflection from class names of the form LevelN, which the
 * restart, level-list and score-close paths all rely on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using FarseerGames.FarseerPhysics.Mathematics;
using Construction.Visuals;
using Construction.Visuals.UI;
using Construction.Visuals.Keyboard;
using Construction.Levels;
using Construction.Objects;
using Key = System.Windows.Input.Key;
using System.Windows.Browser;
using _3XH;

namespace Construction
{
    public partial class Page : UserControl
    {        
        public Page()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(Page_Loaded);
        }

        protected void Page_Loaded(Object sender, RoutedEventArgs e)
        {
            keyHandler = new KeyHandler();
            keyHandler.Attach(this);

            engine = new GameEngine(DrawingCanvas);

            // Best times must be loaded before the splash displays them.
            engine.LoadBestTimes();
            splash.DisplayBestTimes(engine);

            //engine and gameloop
            engine.HandleKeyboard += new EventHandler(engine_HandleKeyboard);
            gameLoop = new Storyboard();
            gameLoop.Completed += new EventHandler(gameLoop_Completed);
            // One tick per storyboard run; since the next run starts only after this one
            // completes, the loop runs at most about 66 times a second.
            gameLoop.Duration = TimeSpan.FromMilliseconds(15);
            // WPF holds a running storyboard's clock only through the properties it animates; with
            // none, a garbage collection could drop the clock, Completed would never come and the
            // game would freeze. Animating the page's opacity from 1 to 1 keeps the clock held.
            DoubleAnimation keepClock = new DoubleAnimation(1, 1, gameLoop.Duration);
            Storyboard.SetTarget(keepClock, this);
            Storyboard.SetTargetProperty(keepClock, new PropertyPath(OpacityProperty));
            gameLoop.Children.Add(keepClock);
            Resources.Add("gameloop", gameLoop);

            //load first level
            level = new Level1();
            // The level is started before the loop begins, so the first tick already has a level
            // to check.
            level.Start(engine);
            splash.Start.Begin();
            gameLoop.Begin();
            startTime = DateTime.Now;
        }

        public const float forceAmount = 150000;
        /// <summary>
        /// Torque given to each wheel while Left or Right is held.
        /// </summary>
        public const float torqueAmount = 3500000;
        public void engine_HandleKeyboard(object sender, EventArgs e)
        {
            switch (engine.Mode)
            {
                case ControlMode.Nothing:
                    break;
                case ControlMode.Bulldozer:
                    {
                        // Left and Right add opposite torques, so holding both gives zero. Up and
                        // Down work the same way on the arm.
                        float torqueWheel = 0;
                        if (keyHandler.IsKeyPressed(Key.Left))
                        {
                            torqueWheel -= torqueAmount;
                        }
                        if (keyHandler.IsKeyPressed(Key.Right))
                        {
                            torqueWheel += torqueAmount;
                        }

                        level.Bulldozer.Wheel1.Body.ApplyTorque(torqueWheel);
                        level.Bulldozer.Wheel2.Body.ApplyTorque(torqueWheel);

                        float forceArm = 0;
                        if (keyHandler.IsKeyPressed(Key.Up))
                        {
                            // Negative Y lifts the arm, since screen Y grows downward.
                            forceArm -= 120000;
                        }
                        if (keyHandler.IsKeyPressed(Key.Down))
                        {
                            forceArm += 120000;
                        }

                        level.Bulldozer.Arm.Body.ApplyForce(new Vector2(0, forceArm));
                    }
                    break;
                case ControlMode.Crane:
                    {
                        Vector2 craneForce = Vector2.Zero;

                        craneForce.Y = -craneForce.Y;
                        // Each push is allowed only while the crane is inside AllowedCraneRange on
                        // that side. Momentum can carry it past the edge, but no key then pushes
                        // it further out. Because Rect Y grows downward, Down is checked against
                        // Bottom and Up against Top.
                        if (level.Crane.Body.Position.X > level.AllowedCraneRange.Left)
                            if (keyHandler.IsKeyPressed(Key.Left))
                            {
                                craneForce += new Vector2(-1.5E6f, 0);
                            }
                        if (level.Crane.Body.Position.Y < level.AllowedCraneRange.Bottom)
                            if (keyHandler.IsKeyPressed(Key.Down))
                            {
                                craneForce += new Vector2(0, 1.5E6f);
                            }
                        if (level.Crane.Body.Position.X < level.AllowedCraneRange.Right)
                            if (keyHandler.IsKeyPressed(Key.Right))
                            {
                                craneForce += new Vector2(1.5E6f, 0);
                            }
                        if (level.Crane.Body.Position.Y > level.AllowedCraneRange.Top)
                            if (keyHandler.IsKeyPressed(Key.Up))
                            {
                                craneForce += new Vector2(0, -1.5E6f);
                            }

                        level.Crane.Body.ApplyForce(craneForce);
                        // Space drops the carried piece through RemoveCrane.
                        if (keyHandler.IsKeyPressed(Key.Space))
                        {
                            RemoveCrane();
                        }
                    }
                    break;
            }
        }

        private void LayoutRoot_KeyDown(object sender, KeyEventArgs e)
        {
            // A and Q are shortcuts for the crate and wood icons. Those handlers never read their
            // event args, so null is passed.
            if (e.Key == Key.A)
            {
                CrateIcon1_MouseLeftButtonDown(this, null);
            }
            if (e.Key == Key.Q)
            {
                WoodIcon_MouseLeftButtonDown(this, null);
            }
        }

        /// <summary>
        /// Set when the current level is finished, so the completion block runs once and the clock
        /// stops. Every path that starts a level clears it again.
        /// </summary>
        bool isCompleted = false;
        protected void gameLoop_Completed(Object sender, EventArgs e)
        {
            engine.GameLoop();

            if (!isCompleted)
                if (level.IsComplete(engine))
                {
                    isCompleted = true;
                    // The number is taken from the class name after "Level", so Level6 gives 6;
                    // every level class must follow that naming.
                    int levelNumber = int.Parse(level.GetType().Name.Substring(5));
                    TimeSpan time = DateTime.Now - startTime;
                    // A stored best time is replaced only by a shorter one; the first finish of a
                    // level is always recorded.
                    if (engine.BestTimes.ContainsKey(levelNumber))
                    {
                        if (time < engine.BestTimes[levelNumber])
                        {
                            engine.BestTimes[levelNumber] = time;
                        }
                    }
                    else
                    {
                        engine.BestTimes[levelNumber] = time;
                    }
                    engine.SaveBestTimes();

                    // The score sent is the elapsed time in ticks of 100 ns each, under the class
                    // name, such as "Level6".
                    submitAndShowHighScoreCtrlDemo(HighScore,level.GetType().Name,time.Ticks);

                    LevelCompleted.Begin();
                }

            // Labels are rewritten every tick, so changes to the remaining counts or Goal show
            // within one tick.
            lblGoal.Text = level.Goal;
            WoodIcon1.lblRemaining.Text = "x" + level.RemainingWood;
            CrateIcon1.lblRemaining.Text = "x" + level.RemainingCrate;
            lblLevel.Text = "Level " + level.GetType().Name.Substring(5);
            lblScore.Text = "Score: 0000000";
            // After completion the time label keeps showing the finishing time.
            if (!isCompleted)
            {
                TimeSpan time = DateTime.Now - startTime;
                lblTime.Text = "Time: " + time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
            }
            switch (engine.Mode)
            {
                case ControlMode.Nothing:
                    keysBulldozer.Visibility = System.Windows.Visibility.Collapsed;
                    keysCrane.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case ControlMode.Bulldozer:
                    keysBulldozer.Visibility = System.Windows.Visibility.Visible;
                    keysCrane.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case ControlMode.Crane:
                    keysBulldozer.Visibility = System.Windows.Visibility.Collapsed;
                    keysCrane.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
            if (level.Bulldozer != null)
            {
                double zoom = 1;
                // The view zooms out as the bulldozer nears the left edge. For example, X = -150
                // with Width 800 gives 1 - 250/800 = 0.6875, and the result is clamped between 0.5
                // and 1.
                if (level.Bulldozer.Body.Position.X - (100 * drawingScale.ScaleX) < 0)
                {
                    zoom = 1 - (0 - (level.Bulldozer.Body.Position.X - 100)) / Width;
                }
                if (zoom > 1) zoom = 1;
                else if (zoom < 0.5) zoom = 0.5f;
                drawingScale.ScaleX = zoom;
                drawingScale.ScaleY = zoom;

                // The drawing is shifted by (1 - zoom) times half the page size, so zoom 0.6875
                // with width 800 gives 125.
                drawingTranslate.X = (1 - drawingScale.ScaleX) * (this.Width / 2);
                drawingTranslate.Y = (1 - drawingScale.ScaleY) * (this.Height / 2);
            }
            // Restarting here makes each tick schedule the next one; if anything above throws, no
            // further tick is scheduled.
            gameLoop.Begin();
        }

        /// <summary>
        /// Does nothing outside crane mode. In crane mode it unlinks the carried piece and sends
        /// the crane upward with a large impulse. Control then goes to the bulldozer if the level
        /// has one, otherwise to nothing.
        /// </summary>
        public void RemoveCrane()
        {
            if (engine.Mode == ControlMode.Crane)
            {
                level.Crane.Unlink(engine);
                level.Crane.Body.ApplyImpulse(new Vector2(0, -2.5E8f));
                if (level.Bulldozer != null)
                    engine.Mode = ControlMode.Bulldozer;
                else
                    engine.Mode = ControlMode.Nothing;
            }
        }

        private void WoodIcon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking an icon while a piece is held drops that piece instead of spawning another.
            if (engine.Mode == ControlMode.Crane)
            {
                RemoveCrane();
            }
            else
            {
                if (level.RemainingWood > 0)
                {
                    level.RemainingWood -= 1;

                    // The crane is placed 60 above the middle of the allowed range; Level7's range
                    // (-100, 0, 350, 250) gives (75, -60). The wood spawns under it at Y -10 and
                    // is linked at offset (150, -7), then a downward impulse lowers both.
                    level.Crane.Body.Position = new Vector2((float)(level.AllowedCraneRange.X + (level.AllowedCraneRange.Width / 2)), (float)(level.AllowedCraneRange.Y - 60));
                    Wood wood = new Wood(engine);
                    wood.Body.Position = new Vector2(level.Crane.Body.Position.X, -10);
                    level.Crane.Link(engine, wood.Body, new Vector2(150, -7));
                    level.Crane.Body.ApplyImpulse(new Vector2(0, 5E6f));
                    engine.Mode = ControlMode.Crane;
                }
            }
        }

        private void CrateIcon1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (engine.Mode == ControlMode.Crane)
            {
                RemoveCrane();
            }
            else
            {
                if (level.RemainingCrate > 0)
                {
                    level.RemainingCrate -= 1;

                    // Crates start the crane 100 above the range and the crate at Y 20, with link
                    // offset (30, -30) and a stronger downward impulse than wood.
                    level.Crane.Body.Position = new Vector2((float)(level.AllowedCraneRange.X + (level.AllowedCraneRange.Width / 2)), (float)(level.AllowedCraneRange.Y - 100));
                    Crate crate = new Crate(engine);
                    crate.Body.Position = new Vector2(level.Crane.Body.Position.X, 20);
                    level.Crane.Link(engine, crate.Body, new Vector2(30, -30));
                    level.Crane.Body.ApplyImpulse(new Vector2(0, 6E7f));
                    engine.Mode = ControlMode.Crane;
                }
            }
        }

        /// <summary>
        /// ClearLevel runs first. A new instance from the first constructor of the current level's
        /// type then starts with a fresh Goals list and fresh piece counts.
        /// </summary>
        private void btnRestartLevel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            engine.ClearLevel();
            isCompleted = false;
            level = (ILevel)level.GetType().GetConstructors()[0].Invoke(null);
            level.Start(engine);
            startTime = DateTime.Now;
        }

        KeyHandler keyHandler;

        GameEngine engine;
        Storyboard gameLoop;
        ILevel level;
        DateTime startTime;

        DateTime lastSand = DateTime.Now;

        private void LevelCompleted_Completed(object sender, EventArgs e)
        {

        }

        private void Splash_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            splash.MoveAway.Begin();
        }

        private void splash_LevelClicked(object sender, EventArgs e)
        {
            splash.Finish.Begin();
            splash.IsHitTestVisible = false;
            engine.ClearLevel();
            isCompleted = false;
            // The clicked entry's text is parsed past its first six characters as the level
            // number. If no class with that number exists, no level is started.
            string type = ((LevelName)sender).Text;
            type = "Construction.Levels.Level" + int.Parse(type.Substring(6)).ToString();
            if (Type.GetType(type) != null)
            {
                level = (ILevel)Type.GetType(type).GetConstructors()[0].Invoke(null);
                level.Start(engine);
                startTime = DateTime.Now;
            }
            startTime = DateTime.Now;
        }

        private void btnMenu_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The splash takes clicks again while it is shown.
            splash.IsHitTestVisible = true;
            // The level list fades out with the title shown again, so it is shut until it shows.
            splash.pnlLevels.IsHitTestVisible = false;

            splash.DisplayBestTimes(engine);

            splash.Start.Begin();
        }

        // This method is used to submit a score to the 3XH backend and display a high score control.
        // Parameters:
        // parentPanel - control container where the high score control should be added as a child
        // eventType - arbitrary dimension for scores, e.g. level number
        // highScoreValue - the score that was achieved
        private void submitAndShowHighScoreCtrlDemo(Panel parentPanel, String eventType, double highScoreValue)
        {
            // Each completion creates and shows a new control.
            var highScoreCtrl = API.Instance.createHighScoreCtrl();
            highScoreCtrl.init("YOUR_3XH_GAME_ID", "YOUR_3XH_GAME_SECRET");
            highScoreCtrl.show(parentPanel);

            // define an event handler that will be notified when the close-button on the score control is pressed
            highScoreCtrl.setOnCloseHandler( (sender, e) => {
                highScoreCtrl.hide();

                engine.ClearLevel();
                isCompleted = false;
                string type = level.GetType().Name;
                // Type.GetType with a namespace-qualified name searches only the calling assembly
                // and mscorlib, so level classes must live in this assembly.
                type = "Construction.Levels.Level" + (int.Parse(type.Substring(5))+1).ToString();
                if (Type.GetType(type) != null)
                {
                    level = (ILevel)Type.GetType(type).GetConstructors()[0].Invoke(null);
                    level.Start(engine);
                    startTime = DateTime.Now;
                }
                else
                {
                    btnMenu_MouseLeftButtonDown(this, null);
                }
            });

            // The close handler is registered before the score is submitted.
            highScoreCtrl.submitScore(highScoreValue, eventType);

        }
    }
}
