/*
 * Sets up a level with a widened ground, two crate goals, a crane and a supply of 3 wood and 6
 * crates, and reports completion once every goal is fulfilled. Start fills Goals and IsComplete
 * reads it, so Start must run before completion is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Construction.Objects;
using Construction.Visuals.Keyboard;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Mathematics;

namespace Construction.Levels
{
    public class Level10 : ILevel
    {
        #region ILevel Members

        public Crane Crane { get; set; }
        public Rect AllowedCraneRange { get; set; }
        public Construction.Objects.Bulldozer Bulldozer { get; set; }
        public int RemainingWood { get; set; }
        public int RemainingCrate { get; set; }
        public string Goal { get; set; }

        public void Start(GameEngine engine)
        {
            //Add lots of floors
            Floor floor;
            floor = new Floor(engine);
            // Two floors moved 1260 to each side of their default spot, which makes a wider
            // ground with no gap as each floor is 2520 wide and they meet there.
            floor.Body.Position = new Vector2(floor.Body.Position.X - 1260, floor.Body.Position.Y);
            floor = new Floor(engine);
            floor.Body.Position = new Vector2(floor.Body.Position.X + 1260, floor.Body.Position.Y);

            //Add goals
            CrateGoal cGoal = new CrateGoal(engine);
            // Both goals share X 350 and sit 60 apart in Y, so the second one (Y 160) lies
            // directly above the first (Y 220).
            cGoal.Body.Position = new Vector2(350, 220);
            Goals.Add(cGoal);

            cGoal = new CrateGoal(engine);
            cGoal.Body.Position = new Vector2(350, 160);
            Goals.Add(cGoal);

            //Create a crane
            Crane = new Crane(engine);
            // Rect takes left, top, width and height, so this covers X 0 to 700 and Y -60 to 290.
            AllowedCraneRange = new Rect(0, -60, 700, 350);
            RemainingWood = 3;
            RemainingCrate = 6;

            // Start never assigns Bulldozer, which matches the goal text shown to the player.
            engine.Mode = ControlMode.Nothing;

            Goal = "Without bulldozer!";
        }

        public bool IsComplete(GameEngine engine)
        {
            int fulfilled = 0;
            // Every goal is checked, with no early exit, and the fulfilled ones are counted.
            for (int g = 0; g < Goals.Count; g++)
                if (Goals[g].IsGoalFulfilled(engine)) fulfilled++;
            
            // With an empty Goals list this returns true, since 0 equals 0.
            if (fulfilled == Goals.Count) return true;

            return false;
        }

        #endregion

        public List<CrateGoal> Goals = new List<CrateGoal>();
    }
}
