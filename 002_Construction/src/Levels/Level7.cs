/*
 * Sets up a level with a single crate goal at (500, 315) that the player reaches by driving the
 * bulldozer. The floor sits 1000 left of where Floor places it. The player starts in bulldozer
 * control with four wood pieces and five crates to drop from a crane. IsComplete reports success
 * once each goal in the list is fulfilled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Construction.Objects;

namespace Construction.Levels
{
    public class Level7 : ILevel
    {
        public List<CrateGoal> Goals = new List<CrateGoal>();
        #region ILevel Members

        public Crane Crane { get; set; }

        public Rect AllowedCraneRange { get; set; }

        public Bulldozer Bulldozer { get; set; }

        public int RemainingWood { get; set; }

        public int RemainingCrate { get; set; }

        public string Goal { get; set; }

        public void Start(GameEngine engine)
        {
            Floor floor = new Floor(engine);
            // Keeps the floor's height and moves it 1000 units left of its default position.
            floor.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(floor.Body.Position.X - 1000, floor.Body.Position.Y);
            CrateGoal goal = new CrateGoal(engine);
            goal.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(500, 315);
            Goals.Add(goal);
            Bulldozer = new Bulldozer(engine);
            Crane = new Crane(engine);
            // The crane works over X from -100 to 250 and Y from 0 to 250, so pieces are dropped
            // well left of the goal at X 500.
            AllowedCraneRange = new Rect(-100, 0, 350, 250);
            RemainingWood = 4;
            RemainingCrate = 5;
            engine.Mode = ControlMode.Bulldozer;
            Goal = "Can you get there?";
        }

        public bool IsComplete(GameEngine engine)
        {
            int count = 0;
            for (int i = 0; i < Goals.Count; i++)
            {
                if (Goals[i].IsGoalFulfilled(engine)) count++;
            }
            // Comparing with Goals.Count rather than a fixed number makes this hold for any goal
            // count; Start here adds exactly one.
            if (count == Goals.Count) return true;
            return false;
        }

        #endregion
    }
}
