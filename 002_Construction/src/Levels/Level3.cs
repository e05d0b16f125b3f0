/*
 * Builds the third level: a floor, three crate goals, three crates and a bulldozer, with nothing
 * left to place and the control mode set to Bulldozer. The goals and the crates each form a group
 * of two side by side with one on top. The crate group sits 100 units left of the goal group. The
 * level is complete only when all three goals are fulfilled in the same check.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Construction.Objects;
using FarseerGames.FarseerPhysics.Mathematics;


namespace Construction.Levels
{
    /// <summary>
    /// Third level, 3 crates and a bulldozer, no crane/nails
    /// </summary>
    public class Level3:ILevel
    {
        public CrateGoal Goal1
        {
            get;
            set;
        }
        public CrateGoal Goal2
        {
            get;
            set;
        }
        public CrateGoal Goal3
        {
            get;
            set;
        }
        public Crane Crane
        {
            get;
            set;
        }
        public Rect AllowedCraneRange
        {
            get;
            set;
        }
        public Bulldozer Bulldozer
        {
            get;
            set;
        }

       
        public int RemainingWood
        {
            get;
            set;
        }

        public int RemainingCrate
        {
            get;
            set;
        }
        public string Goal
        {
            get;
            set;
        }

        #region ILevel Members

        public void Start(GameEngine engine)
        {
            Floor f = new Floor(engine);
            Goal1 = new CrateGoal(engine);
            Goal1.Body.Position = new Vector2(500,370);

            Goal2 = new CrateGoal(engine);
            Goal2.Body.Position = new Vector2(500 + 60, 370);

            Goal3 = new CrateGoal(engine);
            // Goal3 sits 60 above the lower two goals and halfway between them, at (530,310).
            Goal3.Body.Position = new Vector2(500 + 30, 370 - 60);



            Crate c = new Crate(engine);
            // The crates share one local variable. Each crate mirrors a goal shifted 100 to the
            // left: (400,370), (460,370) and (430,310).
            c.Body.Position = new Vector2(400, 370);

            c = new Crate(engine);
            c.Body.Position = new Vector2(400 + 60, 370);

            c = new Crate(engine);
            c.Body.Position = new Vector2(400 +30, 370 - 60);

            Bulldozer = new Bulldozer(engine);

            RemainingWood = 0;
            RemainingCrate = 0;

            engine.Mode = ControlMode.Bulldozer;
            Goal = "Get the 3 crates to their correct location using the bulldozer";
        }

        public bool IsComplete(GameEngine engine)
        {

            // Every goal is checked on each call, with no early exit. If two of three are
            // fulfilled, count is 2 and the method returns false.
            int count = 0;
            if (Goal1.IsGoalFulfilled(engine)) 
                count++;
            if (Goal2.IsGoalFulfilled(engine))
                count++;
            if (Goal3.IsGoalFulfilled(engine))
                count++;
            if (count == 3)
                return true;
            else
                return false;


         
        }

        #endregion
    }
}
