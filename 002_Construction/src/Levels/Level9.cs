/*
 * Sets up a stacking level: two floors, two goal markers stacked one above the other, a bulldozer
 * and a crane, plus the level's limits (crane range, two wood pieces, four crates) and its goal
 * text. Play starts in bulldozer mode. The level counts as won once every marker reports a crate
 * resting on it.
 */
using System;
using System.Collections.Generic;
using Construction.Objects;

using FarseerGames.FarseerPhysics.Factories;
using System.Windows;
using FarseerGames.FarseerPhysics.Controllers;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics;
using Construction;
using FarseerGames.FarseerPhysics.Dynamics;

namespace Construction.Levels
{
    public class Level9 : ILevel
    {
        private Crane _crane;
        public Crane Crane
        {
            get { return _crane; }
            set { _crane = value; }
        }

        private Rect _allowedCraneRange;
        public Rect AllowedCraneRange
        {
            get { return _allowedCraneRange; }
            set { _allowedCraneRange = value; }
        }


        private Bulldozer _bulldozer;
        public Bulldozer Bulldozer
        {
            get { return _bulldozer; }
            set { _bulldozer = value; }
        }

        private int _remainingWood;
        public int RemainingWood
        {
            get { return _remainingWood; }
            set { _remainingWood = value; }
        }

        private int _remainingCrate;
        public int RemainingCrate
        {
            get { return _remainingCrate; }
            set { _remainingCrate = value; }
        }

        private string _goal;
        public string Goal
        {
            get { return _goal; }
            set { _goal = value; }
        }

        /// <summary>
        /// Filled by Start and polled by IsComplete; the markers themselves also sit in the
        /// engine's entity list.
        /// </summary>
        public List<CrateGoal> Goals = new List<CrateGoal>();

        public void Start(GameEngine engine)
        {
            Floor f = new Floor(engine);
            // Two floors shifted 1200 units left and right of centre; each is 2520 wide, so they
            // overlap by 120 in the middle.
            f.Body.Position = new Vector2(f.Body.Position.X - 1200, f.Body.Position.Y);
            // Reusing f is harmless: each Floor constructor has already added itself to the
            // engine's canvas and entity list.
            f = new Floor(engine);
            f.Body.Position = new Vector2(f.Body.Position.X + 1200, f.Body.Position.Y);

            // Add goals
            CrateGoal c = new CrateGoal(engine);
            c.Body.Position = new Vector2(350, 240);
            Goals.Add(c);
            c = new CrateGoal(engine);
            // Same x as the first marker and 60 units higher, so the two goals ask for one crate
            // stacked on another.
            c.Body.Position = new Vector2(350, 180);
            Goals.Add(c);

            Bulldozer = new Bulldozer(engine);
            Crane = new Crane(engine);
            
            // Rect takes x, y, width and height, so this spans x 30 to 630 and y -30 to 220.
            AllowedCraneRange = new Rect(30, -30, 600, 250);
            RemainingWood = 2;
            RemainingCrate = 4;
            engine.Mode = ControlMode.Bulldozer;
            Goal = "Leaning Tower of Pisa";
        }

        /// <summary>
        /// Checks every goal without stopping at the first miss, because each IsGoalFulfilled call
        /// also recolours its marker. With an empty Goals list, 0 == 0 and the level counts as
        /// complete.
        /// </summary>
        public bool IsComplete(GameEngine engine)
        {
            int won = 0;
            for (int i = 0; i < Goals.Count; i++)
            {
                if (Goals[i].IsGoalFulfilled(engine))
                    won++;
            }
            if (won == Goals.Count)
                return true;
            return false;
        }
    }
}
