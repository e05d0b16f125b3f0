/*
 * Builds a level whose crate goals form a five-row pyramid and reports it complete once all of
 * them are fulfilled. Start places the floor, goals and crane on the given engine and sets the
 * player's stock of pieces. It leaves the engine in ControlMode.Nothing, so play begins from the
 * crate icon. No bulldozer is created, so Bulldozer stays null for the page to check.
 */
using System.Collections.Generic;
using System.Windows;
using Construction.Objects;

namespace Construction.Levels
{
    public class Level6 : ILevel
    {
        /// <summary>
        /// Goals in build order, bottom row first; IsComplete walks this list.
        /// </summary>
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
            float x = 200;
            float y = 370;
            // Row i holds i goals, so rows of 5, 4, 3, 2 and 1 give 15. Each row rises 60 and
            // shifts right 30, half the 60 spacing, so row two starts at (230, 310) over the gaps
            // of row one.
            for (int i = 5; i >=1; i--)
            {
                for (int j = 0; j < i; j++)
                {
                    CrateGoal goal = new CrateGoal(engine);
                    goal.Body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(x + j * 60, y );
                    Goals.Add(goal);
                }
                y -= 60;
                x += 30;
            }

            Crane = new Crane(engine);
            AllowedCraneRange = new Rect(50, 0, 500, 250);
            RemainingWood = 0;
            // Fifteen crates for fifteen goals leaves no spare.
            RemainingCrate = 15;
            engine.Mode = ControlMode.Nothing;
            Goal = "Lets build the pyramid";
        }

        public bool IsComplete(GameEngine engine)
        {
            int count = 0;
            for (int i = 0; i < Goals.Count; i++)
            {
                if (Goals[i].IsGoalFulfilled(engine)) count++;
            }
            // 15 is the number of goals Start creates, so this is true only when every one of them
            // is fulfilled.
            if (count == 15) return true;
            return false;
        }

        #endregion
    }
}
