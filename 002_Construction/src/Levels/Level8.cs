/*
 * Sets up a level where the bulldozer, shifted 250 left, must reach a goal raised at (150, 150). A
 * wood piece and three crates stand at fixed points below the goal. No pieces are given to drop
 * and no crane is created, so Crane stays null. The icon handlers touch the crane only when a
 * piece remains, which never happens here. The level is complete when every goal in the list is
 * fulfilled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Construction.Objects;
using FarseerGames.FarseerPhysics.Mathematics;

namespace Construction.Levels
{
    public class Level8 : ILevel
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
            // Keeps the floor's height and moves it 1000 units left of its default position, as in
            // Level7.
            floor.Body.Position = new Vector2(floor.Body.Position.X - 1000, floor.Body.Position.Y);

            // The wood sits 40 above the crate at (150, 370), between two higher crates at X 50
            // and 250.
            Wood wood = new Wood(engine);
            wood.Body.Position = new Vector2(150, 330);

            Crate crate = new Crate(engine);
            crate.Body.Position = new Vector2(150, 370);
            // The local is reused for each crate, and the level keeps no reference to any of them.
            crate = new Crate(engine);
            crate.Body.Position = new Vector2(50, 280);
            crate = new Crate(engine);
            crate.Body.Position = new Vector2(250, 280);


            CrateGoal goal = new CrateGoal(engine);
            // The goal is 180 above the middle crate, so it is reachable only by getting the
            // bulldozer up onto the structure.
            goal.Body.Position = new Vector2(150, 150);
            Goals.Add(goal);

            // The body, both wheels and the arm all get the same offset, so the parts keep their
            // relative placement from the Bulldozer constructor.
            Vector2 offset = new Vector2(-250, 0.0f);
            Bulldozer = new Bulldozer(engine);
            Bulldozer.Body.Position += offset;
            Bulldozer.Wheel1.Body.Position += offset;
            Bulldozer.Wheel2.Body.Position += offset;
            Bulldozer.Arm.Body.Position += offset;
            // Both counts are zero, so the wood and crate icons never reach code that uses the
            // null Crane.
            RemainingWood = 0;
            RemainingCrate = 0;
            engine.Mode = ControlMode.Bulldozer;
            Goal = "Jumper";
        }

        public bool IsComplete(GameEngine engine)
        {
            int count = 0;
            for (int i = 0; i < Goals.Count; i++)
            {
                if (Goals[i].IsGoalFulfilled(engine)) count++;
            }
            if (count == Goals.Count) return true;
            return false;
        }

        #endregion
    }
}
